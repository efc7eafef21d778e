/*
 * Represents one idol in the selection list: Setup makes the cell's button report its idol to the
 * callback and asynchronously loads the idol's sprite by id.
 */
namespace Penguin.View.Title
{
    using Jigbox.Components;
    using Penguin.DM;
    using Penguin.Extends;
    using Penguin.Loader;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class FavoriteIdolSelectCell : ViewBase
    {
        [SerializeField]
        private Image idolImage;

        public void Setup(TitleDM.Idol idol, Action<TitleDM.Idol> callback)
        {
            // Each Setup call adds another click listener, so a second call on the same cell would
            // fire the callback twice.
            this.GetComponent<SimpleButton>().AddEvent(
                InputEventType.OnClick,
                () => { callback(idol); });
            AssetLoader.LoadAsync<Sprite>(
                $"Textures/IdolSelect/idol_select_{idol.IdolId.ToString("00")}",
                sprite =>
                    {
                        this.idolImage.sprite = sprite;
                    });
        }
    }
}
