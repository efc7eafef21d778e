/*
 * A recyclable list cell for one card suit: an owned suit shows its card image, otherwise a
 * placeholder is shown, together with a not-owned icon when a suit is present. RebindAdaptor moves
 * the cell between adaptors, switching off cell events on the old one and switching them on for
 * the new one. OnUpdateCell and OnRefreshCell then draw the selection mark and the card image from
 * the current adaptor. OnAwake creates the small card display under cardContainer and wires the
 * button to forward clicks to whichever adaptor is bound at click time.
 */
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.Common.Scroll;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Card;
using CardSuit = Penguin.DM.IdolSuitDM.CardSuit;
using UnityEngine;
using Penguin.Loader;

namespace Penguin.View.Idol
{
    public class IdolSuitCell : ViewBase, ICell, IRefreshEvent
    {
        [SerializeField]
        private GameObject cardImageObject = null;

        [SerializeField]
        private GameObject emptyImageObject = null;

        [SerializeField]
        private SimpleButton cardButton = null;

        [SerializeField]
        private GameObject selectedMark = null;

        [SerializeField]
        private Transform cardContainer = null;

        [SerializeField]
        private GameObject notOwnedIconObject = null;

        /// <summary>
        /// Created in OnAwake; OnUpdateCell relies on it, so updates depend on awake having run.
        /// </summary>
        private SmallCard card = null;
        private SelectableAdaptor<CardSuit> adaptor = null;

        public IdolSuitCell()
        {
        }

        public void RebindAdaptor(IAdaptor adaptor)
        {
            // RecycleData() -> BindAdaptor()の順でメソッドの追加を行っているため
            // adaptorにNullは入らない
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }

            this.adaptor = adaptor as SelectableAdaptor<CardSuit>;
            // The three flags give three states: an owned suit shows only the card image, a
            // not-owned suit shows the placeholder and the not-owned icon, and a null suit shows
            // only the placeholder.
            this.cardImageObject.SetActive(this.adaptor.ValueObject != null && this.adaptor.ValueObject.Owned);
            this.emptyImageObject.SetActive(this.adaptor.ValueObject == null || !this.adaptor.ValueObject.Owned);
            this.notOwnedIconObject.SetActive(this.adaptor.ValueObject != null && this.adaptor.ValueObject.Owned == false);

            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(true);
            }
        }

        public void OnUpdateCell()
        {
            this.selectedMark.SetActive(this.adaptor.SelectedMark);

            // The card image is replaced only for owned suits; otherwise the card keeps whatever
            // image it last had.
            if (this.adaptor.ValueObject != null && this.adaptor.ValueObject.Owned)
            {
                this.card.SetCardImage(this.adaptor.ValueObject.Card);
            }

            // Resizes the card to the cell's own rect size on every update so it follows the
            // cell's layout.
            this.card.SetSize(((RectTransform)this.transform).sizeDelta);
        }

        public void OnRefreshCell()
        {
            this.OnUpdateCell();
        }

        protected override void OnAwake()
        {
            // The lambda reads this.adaptor when the click happens, so after a rebind clicks go to
            // the new adaptor, and with no adaptor bound the click is dropped.
            this.cardButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                if (this.adaptor != null)
                {
                    this.adaptor.InvokeClickEvent();
                }
            });

            var smallCardPrefab = AssetLoader.Load<GameObject>(AssetPath.SmallCardPath);
            var smallCardObject = Instantiate(smallCardPrefab) as GameObject;
            this.card = smallCardObject.GetComponent<SmallCard>();
            this.card.transform.SetParent(this.cardContainer, false);
            this.card.IsFrameUiEnabled = false;
        }
    }
}
