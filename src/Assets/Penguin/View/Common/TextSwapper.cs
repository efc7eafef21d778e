/*
 * Shows one entry of a text list at a time in a text view and swaps to the next with a fade out
 * and fade in. SetText stores the list and, on the first call or when told to, shows the current
 * entry at once. It then arranges a single scheduler that, after FadeSpeed * 2 + AnimationInterval
 * seconds, starts the IncrementText coroutine. IncrementText fades the graphic group out, moves to
 * the next entry with wrap-around, updates the text and background and fades back in, or hides the
 * object when an empty list asked it to exit. Disabling or finishing cancels the scheduler and
 * coroutine, and enabling re-applies the stored list.
 */
using Jackpot;
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common
{
    public class TextSwapper : ViewBase
    {
        public float FadeSpeed
        {
            get { return fadeSpeed; }
            set { fadeSpeed = value; }
        }

        public float AnimationInterval
        {
            get { return animationInterval; }
            set { animationInterval = value; }
        }

        public Vector2 MultiLineVerticalOffset
        {
            get { return multiLineVerticalOffset; }
            set { multiLineVerticalOffset = value; }
        }

        [SerializeField]
        HorizontalLayoutGroup layoutGroup;

        [SerializeField]
        Jigbox.Components.TextView textView;

        [SerializeField]
        Jigbox.Components.GraphicGroup graphicGroup;

        [SerializeField]
        Image backgroundImage;

        [SerializeField]
        Image multiLineBackgroundImage;

        /// <summary>
        /// The defaults give a scheduler delay of 0.5 * 2 + 2 = 3 seconds.
        /// </summary>
        float fadeSpeed = 0.5f;
        float animationInterval = 2f;
        Vector2 multiLineVerticalOffset = new Vector2(2, 2);

        string[] textList;
        IScheduler scheduler;
        int currentIndex;
        bool exit;
        Coroutine coroutine;

        /// <summary>
        /// Only the first non-empty SetText, or one with immediately set, shows an entry at once;
        /// later lists wait for the next swap.
        /// </summary>
        bool isFirst = true;

        public void SetText(string text, bool immediately = false)
        {
            SetText(new string[] { text }, immediately);
        }

        public void SetText(string[] textList, bool immediately = false)
        {
            this.textList = textList;

            // Null, empty or a blank first entry marks exit: an inactive object stays hidden,
            // while an active one fades its current text out on the next swap and then hides
            // itself.
            if (textList == null || textList.Length == 0 || string.IsNullOrEmpty(textList[0]))
            {
                exit = true;
                if (!gameObject.activeSelf)
                {
                    return;
                }
            }
            else
            {
                exit = false;
                if (isFirst || immediately)
                {
                    // The modulo keeps the kept index inside a shorter new list: index 3 with a
                    // new list of 2 becomes 1.
                    currentIndex %= textList.Length;
                    UpdateText();
                    // Resetting the colour and stopping a running fade keeps a half-faded state
                    // from being left on the new text.
                    graphicGroup.ResetColor();
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                        coroutine = null;
                    }
                }

                isFirst = false;
            }

            // Activating an inactive object runs OnEnable, which calls SetText again and creates
            // the scheduler; the check below then keeps a second one from being made.
            gameObject.SetActive(true);
            if (scheduler != null)
            {
                return;
            }
            // The callback skips the swap while the object is inactive in the hierarchy and
            // replaces any running swap with a new IncrementText.
            scheduler = Scheduler.Schedule(FadeSpeed * 2f + AnimationInterval, () =>
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(IncrementText());
            });
        }

        protected override void OnAwake()
        {
            // Starts hidden until SetText supplies text.
            gameObject.SetActive(false);
        }

        protected override void OnFinish()
        {
            if (scheduler != null)
            {
                scheduler.Finish();
                scheduler = null;
            }

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        void OnEnable()
        {
            // Re-applies the stored list, which recreates the schedule that OnDisable cancelled.
            SetText(textList, false);
        }

        void OnDisable()
        {
            if (scheduler != null)
            {
                scheduler.Finish();
                scheduler = null;
            }

            // アクティブ時に走っていたfadeをリセット
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
                graphicGroup.ResetColor();
            }
        }

        void UpdateText()
        {
            if (textList[currentIndex].Contains("\n"))
            {
                // With a multi-line background the normal one is hidden and the multi-line one
                // shown; without it the normal background stays on.
                backgroundImage.gameObject.SetActive(multiLineBackgroundImage == null);
                if (multiLineBackgroundImage != null)
                {
                    multiLineBackgroundImage.gameObject.SetActive(true);
                }
                if (layoutGroup != null)
                {
                    // The offset's x becomes top padding and its y bottom padding, 2 and 2 by
                    // default; single-line text sets both back to 0.
                    layoutGroup.padding.top = (int)MultiLineVerticalOffset.x;
                    layoutGroup.padding.bottom = (int)MultiLineVerticalOffset.y;
                }
            }
            else
            {
                backgroundImage.gameObject.SetActive(true);
                if (multiLineBackgroundImage != null)
                {
                    multiLineBackgroundImage.gameObject.SetActive(false);
                }
                if (layoutGroup != null)
                {
                    layoutGroup.padding.top = 0;
                    layoutGroup.padding.bottom = 0;
                }
            }
            textView.Text = textList[currentIndex];
            textView.SetLayoutDirty();
        }

        System.Collections.IEnumerator IncrementText()
        {
            // A single entry already on screen has nothing to swap to, so no fade runs unless the
            // object is exiting.
            if (!exit && textList.Length == 1 && textView.Text == textList[0])
            {
                yield break;
            }
            // FadeSpeed divides the alpha steps below, so zero ends the swap with an error log.
            if (FadeSpeed == 0f)
            {
                PeLogger.Error("FadeSpeedに正常な値が入っていません");
                yield break;
            }
            var alpha = 1f;
            var startTime = Time.timeSinceLevelLoad;
            var endTime = startTime + FadeSpeed;
            var currentTime = startTime;

            while (currentTime < endTime)
            {
                // Alpha falls linearly from 1 toward 0: with FadeSpeed 0.5, 0.2 seconds in it is
                // (0.5 - 0.2) / 0.5 = 0.6.
                alpha = (endTime - currentTime) / FadeSpeed;

                // リセット
                graphicGroup.ResetColor();
                // 乗算
                graphicGroup.SetColorMultiply(Color.white, alpha);

                currentTime = Time.timeSinceLevelLoad;
                yield return null;
            }
            if (exit)
            {
                // An exit request stops here, after the fade-out, with the object hidden and exit
                // cleared; the index and text stay as they were.
                gameObject.SetActive(false);
                exit = false;
                yield break;
            }
            currentIndex++;
            // Wraps to the first entry: with three entries index 2 moves to 0.
            currentIndex %= textList.Length;

            UpdateText();

            alpha = 0f;
            startTime = Time.timeSinceLevelLoad;
            endTime = startTime + FadeSpeed;
            currentTime = startTime;

            while (currentTime < endTime)
            {
                // The fade-in mirrors the fade-out, rising from 0 toward 1 over FadeSpeed seconds.
                alpha = 1f - (endTime - currentTime) / FadeSpeed;

                // リセット
                graphicGroup.ResetColor();
                // 乗算
                graphicGroup.SetColorMultiply(Color.white, alpha);

                currentTime = Time.timeSinceLevelLoad;
                yield return null;
            }

            // リセット
            graphicGroup.ResetColor();

            // Cleared so later stop calls skip a finished coroutine.
            coroutine = null;
        }
    }
}
