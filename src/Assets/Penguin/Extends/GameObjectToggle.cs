using Jigbox.Components;
using UnityEngine;

namespace Penguin.Extends
{
    /// <summary>
    /// オン・オフでそれぞれのGameObjectを出し分けるトグル
    /// </summary>
    public class GameObjectToggle : BasicToggle
    {
        [SerializeField]
        private GameObject onObject;

        [SerializeField]
        private GameObject offObject;

        protected override void Awake()
        {
            base.Awake();
            OnValueChangedDelegates.Add(UpdateObjects);
            UpdateObjects();
        }

        private void UpdateObjects()
        {
            if (onObject != null)
            {
                onObject.SetActive(IsOn);
            }
            if (offObject != null)
            {
                offObject.SetActive(!IsOn);
            }
        }
    }
}
