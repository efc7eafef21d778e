/*
 * Shows one stamp of an event login bonus. Setup writes the date, places an item thumbnail and a
 * stamp effect under their containers, and starts the effect's animation according to whether the
 * bonus was received. OnFinish destroys both created objects, so it depends on Setup having run
 * first.
 */
using Penguin.Extends;
using Penguin.View.Common.Item;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View {
    public class EventLoginBonusItem : ViewBase {
        #region SerializeField
        [SerializeField]
        private LocalizedText date;

        [SerializeField]
        private Transform stampEffectContainer;

        [SerializeField]
        private Transform itemContainer;
        #endregion


        #region PRIVATE
        private ItemElement item;
        private LoginBonusDM.EventLoginBonusStamp loginBonus;
        private UnityEngine.Animator stampAnimator;
        #endregion

        /// <summary>
        /// World position of the stamp effect container, for placing anything aligned with the
        /// stamp.
        /// </summary>
        public Vector3 StampEffectPosition {
            get {
                return this.stampEffectContainer.position;
            }
        }

        public void Setup(LoginBonusDM.EventLoginBonusStamp loginBonus, GameObject itemThumbnailPrefab, GameObject stampEffectPrefab) {
            this.loginBonus = loginBonus;
            this.date.text = loginBonus.Date;
            var item = GameObject.Instantiate<GameObject>(itemThumbnailPrefab);
            // Passing false keeps the prefab's local layout inside the container instead of its
            // world position.
            item.transform.SetParent(this.itemContainer, false);
            this.item = item.GetComponent<ItemElement>();
            this.item.ApplyItem(loginBonus.Item);
            this.item.SetSimpleVisual();

            var effect = GameObject.Instantiate<GameObject>(stampEffectPrefab);
            effect.transform.SetParent(this.stampEffectContainer, false);
            this.stampAnimator = effect.GetComponent<Animator>();
            // Any status other than Received shows the "off" state.
            if (LoginBonusStatus.Received == loginBonus.Status) {
                this.stampAnimator.Play("loop");    // 受領済み
            } else {
                this.stampAnimator.Play("off");     // 未受領
            }
        }

        protected override void OnFinish() {
            // Removes the objects Setup created and clears the references.
            GameObject.Destroy(this.item.gameObject);
            this.item = null;
            GameObject.Destroy(this.stampAnimator.gameObject);
            this.stampAnimator = null;
        }
    }
}
