/*
 * Home-screen shop shortcut. Setup shows it with text and a loaded image for a shop icon entry, or
 * hides it when the entry is null. Clicking opens the shop dialog for that entry's category.
 */
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using Penguin.Extends;

namespace Penguin.View.Home
{
    public class ShopIcon : AsyncImage
    {
        [UnityEngine.SerializeField]
        private SimpleButton shopIconButton;

        private Penguin.DM.HomeDM.ShopIcon shopIcon;

        public void Setup(Penguin.DM.HomeDM.ShopIcon shopIcon)
        {
            this.shopIcon = shopIcon;

            this.gameObject.SetActive(!(shopIcon == null));

            if (shopIcon == null)
            {
                return;
            }

            shopIconButton.SetText(shopIcon.Text);
            LoadImage(shopIcon.ImagePath);
        }

        protected override void OnAwake()
        {
            shopIconButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnClickButton);
        }

        private void OnClickButton()
        {
            // The handler is registered once in OnAwake, so it checks the stored entry instead of
            // relying on the object being hidden.
            if (this.shopIcon == null)
            {
                return;
            }

            // 課金モーダル
            Penguin.View.Shop.ShopDialog.Open(shopIcon.Category);
        }
    }
}
