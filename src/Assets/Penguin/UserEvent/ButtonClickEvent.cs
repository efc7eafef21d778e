/*
 * A logged button click holding the scene name, the button's object path, its label text and its
 * sprite name, on top of the base time and frame count.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Penguin.UserEvent
{
    public sealed class ButtonClickEvent : Event
    {
        /// <summary>
        /// ロガーでよばれる
        /// </summary>
        /// <param name="hierarchy">ヒエラルキー</param>
        /// <param name="text">ボタンラベル</param>
        /// <param name="image">ボタン画像</param>
        /// <param name="sceneName">シーン名</param>
        /// <param name="dateTime">時刻</param>
        /// <param name="frameCount">フレームカウント</param>
        public ButtonClickEvent(IList<string> hierarchy, string text, string image, string sceneName, DateTime dateTime, int frameCount)
        {
            Type = EventType.ButtonClick;
            DateTime = dateTime;
            FrameCount = frameCount;
            SceneName = sceneName;
            Hierarchy = hierarchy;
            Text = text;
            Image = image;
        }

        public string SceneName { get; private set; }
        /// <summary>
        /// Unlike the other properties, this one has a public setter, and ToString throws
        /// NullReferenceException if it is null.
        /// </summary>
        public IList<string> Hierarchy { get; set; }
        public string Text { get; private set; }
        public string Image { get; private set; }

        /// <summary>
        /// Joins the hierarchy root first with slashes, so Canvas, Menu, OkButton becomes
        /// Canvas/Menu/OkButton; an empty list leaves the field blank.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < Hierarchy.Count; i++)
            {
                if (i >= 1) sb.Append("/");
                sb.Append(Hierarchy[i]);
            }
            return $"[ButtonClickEvent: SceneName={SceneName}, Hierarchy={sb.ToString()}, Text={Text}, Image={Image}, DateTime={DateTime}, FrameCount={FrameCount}]";
        }
    }
}
