/*
 * Shows a scene title with an optional detail line. When the detail text is wider than its parent,
 * it scrolls the text as a looping marquee in a coroutine, and each SetTitle call restarts that
 * coroutine.
 */
using UnityEngine;
using Jigbox.Components;
using Penguin;
using Penguin.Extends;

namespace Penguin.View.Common {
  public class SceneTitle : ViewBase {

    [SerializeField]
    private LocalizedText title;
    [SerializeField]
    private TextView detail;
    [SerializeField]
    private GameObject detailFrame;

    /// <summary>
    /// Width of the detail's first line, measured in SetTitle; the marquee scrolls left until the
    /// text has moved this far.
    /// </summary>
    private float detailPreferredWidth;

    private static readonly float TextAnimationWaitTime = 3f;
    private static readonly float TextAnimationScrollSpeed = 2f;
    private static readonly float TextAnimationResetSpeed = 20f;

    public void SetTitle(string title, string detail = null) {

      detailFrame.SetActive(string.IsNullOrEmpty(detail) == false);

      this.title.text = title;
      this.detail.Text = detail != null ? detail : string.Empty;
      detailPreferredWidth = this.detail.GetPreferredWidth(Jigbox.TextView.PreferredWidthType.FirstLine);
      this.detail.rectTransform.sizeDelta = new Vector2(
        detailPreferredWidth,
        this.detail.rectTransform.sizeDelta.y);

      // Stopping any running marquee and zeroing the position means a new title always starts
      // unscrolled and only one coroutine moves the text.
      StopAllCoroutines();
      this.detail.rectTransform.anchoredPosition = Vector2.zero;
      if ((this.detail.transform.parent as RectTransform).rect.width < detailPreferredWidth) {
        StartCoroutine(TextAnimation());
      }
    }

    private System.Collections.IEnumerator TextAnimation() {
      while (true) {
        yield return new WaitForSeconds(TextAnimationWaitTime);

        // Moves 2 units left per frame until the text is fully past the left edge; e.g. a 300-wide
        // line takes 150 frames.
        while (-detail.rectTransform.anchoredPosition.x < detailPreferredWidth) {
          detail.rectTransform.anchoredPosition
            = detail.rectTransform.anchoredPosition + (Vector2.left * TextAnimationScrollSpeed);
          yield return null;
        }

        // Restarts the text at the parent's right edge and slides it back 20 units per frame until
        // x is no longer above zero, then the cycle waits again.
        detail.rectTransform.anchoredPosition
          = Vector2.right * (detail.transform.parent as RectTransform).rect.width;

        while (detail.rectTransform.anchoredPosition.x > 0) {
          detail.rectTransform.anchoredPosition
            = detail.rectTransform.anchoredPosition + (Vector2.left * TextAnimationResetSpeed);
          yield return null;
        }
      }
    }
  }
}
