// Stands in for Jigbox.NovelKit.AdvWindowManager: the message windows (one made when the prefab gives none),
// shown and hidden together; texts go to the active one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvWindowManager : MonoBehaviour
    {
        protected List<AdvWindow> windows = new List<AdvWindow>();

        public bool IsShow { get; private set; }

        public AdvWindow ActiveWindow
        {
            get { return this.windows.Count > 0 ? this.windows[0] : null; }
        }

        public bool IsEndShowText
        {
            get { return this.ActiveWindow == null || this.ActiveWindow.TextController.IsEndShowText; }
        }

        public void Init(Func<bool> onEndShowText, string newLineTag)
        {
            if (this.windows.Count == 0)
            {
                AdvWindow window = AdvComponents.Make<AdvWindow>(this.transform, "Window");
                window.TextController = AdvComponents.Make<AdvWindowTextController>(window.transform, "TextController");
                this.windows.Add(window);
            }
            foreach (AdvWindow window in this.windows)
            {
                window.TextController.Init(onEndShowText, newLineTag);
            }
            this.Hide();
        }

        public void Uninit()
        {
            this.Hide();
        }

        public void Show()
        {
            this.IsShow = true;
            foreach (AdvWindow window in this.windows)
            {
                window.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            this.IsShow = false;
            foreach (AdvWindow window in this.windows)
            {
                window.gameObject.SetActive(false);
            }
        }

        public void SetText(AdvWindowTextController.TextInfo info)
        {
            if (this.ActiveWindow != null)
            {
                this.ActiveWindow.TextController.SetText(info);
            }
        }
    }
}
