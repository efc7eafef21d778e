/*
 * Drives a previous/next page control. SetPage writes the "current/max" label, disables prev on
 * page 1 and disables next on the last page. The handlers wired in OnAwake clamp the target page
 * and call the Setup callback only when the page actually changes.
 */
using UnityEngine;
using Penguin.Extends;
using Penguin.View;
using Jigbox.Components;

namespace Penguin.View.Common.Scroll {
  public class Pager : ViewBase {
    [SerializeField]
    private SimpleButton prevButton;
    [SerializeField]
    private SimpleButton nextButton;
    [SerializeField]
    private LocalizedText pagerLabel;

    public int CurrentPage { get; private set; }

    private int maxPage;

    private System.Action onUpdatePage;

    public void Setup(System.Action onUpdatePage, int currentPage = 1, int maxPage = 1) {
      this.onUpdatePage = onUpdatePage;
      SetPage(currentPage, maxPage);
    }

    public void SetPage(int currentPage, int maxPage) {
      CurrentPage = currentPage;
      this.maxPage = maxPage;

      pagerLabel.text = string.Format("{0}/{1}", CurrentPage, maxPage);

      if (CurrentPage == 1) {
        prevButton.Clickable = false;
      } else {
        prevButton.Clickable = true;
      }

      if (CurrentPage == maxPage) {
        nextButton.Clickable = false;
      } else {
        nextButton.Clickable = true;
      }
    }

    protected override void OnAwake() {
      prevButton.AddEvent(InputEventType.OnClick, () => PageChange(CurrentPage - 1));
      nextButton.AddEvent(InputEventType.OnClick, () => PageChange(CurrentPage + 1));
    }

    private void PageChange(int changePage) {
      // Clamping keeps the target within 1..maxPage; e.g. next on page 5 of 5 gives 5, which
      // equals CurrentPage, so the method returns without calling back.
      changePage = Mathf.Clamp(changePage, 1, maxPage);

      if (changePage == CurrentPage) {
        return;
      }

      SetPage(changePage, maxPage);

      onUpdatePage.NullSafeInvoke();
    }
  }
}
