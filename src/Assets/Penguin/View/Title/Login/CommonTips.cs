/*
 * Shows short floating messages one at a time from a single, lazily created prefab instance. Show
 * starts a 0.75-second rise-and-fade under the given parent, or queues the message while one is
 * already running. When the tween completes, CheckEnd hides the tip and starts the next queued
 * message. The queue is a stack, so waiting messages appear newest first. Clear kills the running
 * tween, hides the tip and drops everything queued. All of this state is static and shared by
 * every caller.
 */
namespace Penguin.View.Title.Login
{
    using System;
    using System.Collections.Generic;
    using Jigbox.Tween;
    using Penguin.Loader;
    using UnityEngine;
    using UnityEngine.UI;

    public class CommonTips : MonoBehaviour
    {
        [SerializeField]
        private Text textCtrl;
        private static CommonTips instance;
        private TweenSingle singleTween;
        private static Stack<PopData> popUpWordList = new Stack<PopData>();
        private static bool isShowing = false;

        private static readonly float StartPos = -100f;
        private static readonly float EndPos = 0f;

        private static CommonTips GetInstance()
        {
            // The prefab is loaded and instantiated on first use and reused afterwards; if that
            // Unity object is destroyed, this check becomes true and a new instance is created.
            if (instance == null)
            {
                GameObject origin = AssetLoader.Load<GameObject>("Default/Prefabs/2DGUI/Title/DialogItem/Login/AccountTips");
                GameObject root = GameObject.Instantiate(origin) as GameObject;
                instance = root.GetComponent<CommonTips>();
            }

            return instance;
        }

        public static void Show(string s, Transform parent)
        {
            // Messages are pushed while one is showing; for example, calling Show with A, B and C
            // quickly displays A, then C, then B.
            if (isShowing)
            {
                popUpWordList.Push(new PopData() { Word = s, Parent = parent });
            }
            else
            {
                GetInstance().StartAni(s, parent);
            }
        }

        public static void Clear()
        {
            GetInstance().ClearTween();
        }

        public void ClearTween()
        {
            if (singleTween != null)
            {
                this.singleTween.Kill();
                this.singleTween = null;
            }

            isShowing = false;
            this.gameObject.SetActive(false);
            popUpWordList.Clear();
        }

        public void StartAni(string s, Transform parent)
        {
            // With an inactive parent the message is dropped and isShowing is left unchanged; when
            // this happens from CheckEnd, the remaining queued messages wait until a later tip
            // completes.
            if (!parent.gameObject.activeInHierarchy)
            {
                return;
            }

            // Passing false keeps the local position, so the tween's y values are relative to the
            // new parent.
            this.transform.SetParent(parent, false);
            isShowing = true;
            textCtrl.text = s;
            this.gameObject.transform.localPosition = new Vector3(0f, StartPos, 0f);
            this.gameObject.SetActive(true);

            this.singleTween = new TweenSingle();
            this.singleTween.Duration = 0.75f;
            this.singleTween.Begin = StartPos;
            this.singleTween.Final = EndPos;
            this.singleTween.OnUpdate(x =>
            {
                Vector3 pos = this.gameObject.transform.localPosition;
                pos.y = x.Value;
                this.gameObject.transform.localPosition = pos;
                Color color = gameObject.GetComponent<CanvasRenderer>().GetColor();
                // Alpha follows position: x = -100 gives 1.25 and x = 0 gives 0.25, so the tip
                // fades toward a quarter as it rises.
                color.a = Math.Abs(x.Value / StartPos) + 0.25f;
                gameObject.GetComponent<CanvasRenderer>().SetColor(color);
            });
            this.singleTween.OnComplete(x => this.CheckEnd());

            this.singleTween.Start();
        }

        private void CheckEnd()
        {
            // isShowing is cleared before the next message is popped, so StartAni can set it again
            // for that message.
            isShowing = false;
            this.gameObject.SetActive(false);
            this.singleTween = null;

            if (popUpWordList.Count > 0)
            {
                PopData popDate = popUpWordList.Pop();
                StartAni(popDate.Word, popDate.Parent);
            }
        }

        private class PopData
        {
            public string Word;
            public Transform Parent;
        }
    }
}
