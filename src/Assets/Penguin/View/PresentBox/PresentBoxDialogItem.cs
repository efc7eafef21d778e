/*
 * Runs the present box dialog: a paged, filterable list of presents with a receive button on each
 * cell and a receive-all action for the current page. Every new box coming from the data layer
 * (refresh, filter, page move, receive) is assigned through the PresentBox property. Its setter
 * rebuilds the pager, the cells, the unreceived count, the empty label and the receive-all state.
 * After a receive, a returned message is shown, and the dialog closes itself once nothing is left
 * unreceived.
 */
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.View.Common.Scroll;
using Penguin.AsyncRunner;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.Extends;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.PresentBox
{
    public class PresentBoxDialogItem : CommonDialogItemBase
    {
        [UnityEngine.SerializeField]
        private SimpleButton filterButton;
        [UnityEngine.SerializeField]
        private LocalizedText filterLabel;
        [UnityEngine.SerializeField]
        private SimpleButton allReceiveButton;
        [UnityEngine.SerializeField]
        private LocalizedText unreceivedCountLabel;
        [UnityEngine.SerializeField]
        private Pager pager;
        [UnityEngine.SerializeField]
        private PenguinScrollList scrollList;
        [UnityEngine.SerializeField]
        private LocalizedText emptyLabel;

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge; }
        }

        public override string Title
        {
            get { return LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_1"); }
        }

        /// <summary>
        /// This backing field is read directly by OnClickFilterButton. Every assignment goes
        /// through the property so that the view is rebuilt.
        /// </summary>
        private PresentBoxDM.PresentBox presentBox;

        private PresentBoxDM.PresentBox PresentBox
        {
            get { return presentBox; }
            // Any assignment, even of the same box, rebuilds the whole view through UpdateItems.
            set
            {
                presentBox = value;
                UpdateItems(PresentBoxDM.IsShowAlertUnreceivedCount(presentBox));
            }
        }

        public override ICompleter LoadDM()
        {
            return new Completer(complete =>
            {
                PresentBoxDM.RefreshPresentBox(p =>
                {
                    PresentBox = p;
                    // The filter label comes from the first PresentBox filter of the saved query
                    // for this scene. First() throws if that list is empty.
                    var queryParam = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.PresentBox);
                    IEnumerable<PresentBoxFilter> filters = 
                        queryParam.Filters[FilterCondType.PresentBox].Cast<PresentBoxFilter>();
                    filterLabel.text = filters.First().Name;
                    complete.Invoke();                    
                });
            });
        }

        public override void OnClose()
        {
            scrollList.ClearAllCells();
        }

        protected override void OnAwake()
        {
            filterButton.AddEvent(InputEventType.OnClick, OnClickFilterButton);
            allReceiveButton.AddEvent(InputEventType.OnClick, OnClickAllReceiveButton);
            pager.Setup(OnPageChange, 1, 1);
        }

        private void UpdateItems(bool isShowAleartUnreceivedCount)
        {
            ((FixedAreaListViewVertical)scrollList.ListView).IsHeaderEnabled = isShowAleartUnreceivedCount;
            pager.SetPage(PresentBox.CurrentPage, PresentBox.PageCount);
            var presentCellList = CellAdaptor<PresentBoxDM.Present>.CreateAdaptorList(PresentBox.Presents, OnClickReceiveButton);
            scrollList.BindAdaptors(presentCellList);
            scrollList.JumpByIndex(0);
            unreceivedCountLabel.text = PresentBox.UnreceivedCount.ToString();

            // The unreceived check wins: an UnreceivedCount of 0 shows text _2 even when the page
            // is empty. A count of 5 with no presents on the page shows text _3. When both values
            // are nonzero, the label is hidden.
            emptyLabel.gameObject.SetActive(PresentBox.UnreceivedCount == 0 || PresentBox.Presents.Count == 0);
            if (PresentBox.UnreceivedCount == 0)
            {
                emptyLabel.text = LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_2");
            }
            else if (PresentBox.Presents.Count == 0)
            {
                emptyLabel.text = LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_3");
            }

            allReceiveButton.Clickable = PresentBox.Presents.Count > 0;
        }

        private void OnClickFilterButton()
        {
            var param = FilterDialogItem.CreateParameter(FilterSorterDM.GetFilterSorter(
                FilterSorterScene.PresentBox, presentBox.Query));
            FilterDialogItem.OpenDialog(param, FilterCallback);
        }

        /// <summary>
        /// A null query means the filter dialog returned no choice, so the current box and label
        /// are kept.
        /// </summary>
        private void FilterCallback(Jackpot.IMemory parameter)
        {
            var query = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);
            if (query == null)
            {
                return;
            }
            PresentBoxDM.FilterPresentBox(query, p =>
            {
                PresentBox = p;
                IEnumerable<PresentBoxFilter> filters = query.Filters[FilterCondType.PresentBox].Cast<PresentBoxFilter>();
                filterLabel.text = filters.First().Name;
                pager.SetPage(PresentBox.CurrentPage, PresentBox.PageCount);
            });
        }

        private void OnClickReceiveButton(IAdaptor adaptor)
        {
            PresentBoxDM.Present present = (adaptor as CellAdaptor<PresentBoxDM.Present>).ValueObject;
            // The same UpdatePresentBox handles both outcomes, so either one replaces the box and
            // shows any returned message.
            PresentBoxDM.ReceivePresent(PresentBox, present, UpdatePresentBox, UpdatePresentBox);
        }

        private void OnClickAllReceiveButton()
        {
            // Does nothing on an empty page. Otherwise it asks for confirmation, giving the number
            // of presents on this page, and receives only if Yes is pressed.
            if (PresentBox.Presents.Count == 0)
            {
                return;
            }
            var parameter = new CommonDialogItemBase.CustomDialogParameter
            {
                YesButtonText = LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_6")
            };
            MessageDialog.Open(PresentBoxDM.GetAllReceiveDialogTitle(),
                PresentBoxDM.GetAllReceiveDialogMessage(PresentBox.Presents.Count),
                parameter,
                CommonDialog.YesNoDialogAttribute, (buttonType, param) =>
                {
                    if (buttonType == CommonDialog.ButtonType.Yes)
                    {
                        ReceivePagePresents();
                    }
                });
        }

        private void OnPageChange()
        {                     
            PresentBoxDM.MovePage(PresentBox, pager.CurrentPage, newPresentBox =>
            {
                PresentBox = newPresentBox;
            });
        }

        /// <summary>
        /// The title is optional and selects which MessageDialog.Open overload is used. The
        /// callback may be null because it is invoked null-safely.
        /// </summary>
        private void OpenMessageDialog(string message, string title = null, System.Action callback = null)
        {
            if (title != null)
            {
                MessageDialog.Open(title, message, (buttonType, param) => callback.NullSafeInvoke());
            }
            else
            {
                MessageDialog.Open(message, (buttonType, param) => callback.NullSafeInvoke());
            }
        }

        private void ReceivePagePresents()
        {
            PresentBoxDM.ReceivePagePresents(PresentBox, UpdatePresentBox,
                (PresentBoxDM.PresentBox newPresentBox, string title, List<string> messages) =>
                {
                    // Joins the per-present messages with newlines, for example ["A", "B"] gives
                    // "A\nB", so they appear in one dialog.
                    UpdatePresentBox(newPresentBox, title, string.Join("\n", messages.ToArray()));
                });
        }

        private void UpdatePresentBox(PresentBoxDM.PresentBox newPresentBox, string title, string message)
        {
            // The box is assigned first, so the view is refreshed even when there is no message.
            // After the message dialog closes, the whole present dialog closes if nothing is left
            // unreceived.
            PresentBox = newPresentBox;

            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            MessageDialog.Open(title, message, CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge, (buttonType, memory) =>
            {
                if (PresentBox.UnreceivedCount == 0)
                {
                    OnCloseButton();
                }
            });
        }
    }
}
