// Stands in for Jigbox.NovelKit.AdvBacklogManager: keeps the texts shown so far; the backlog is shown over the
// scenario (each text a TextView under it) until closed.
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvBacklogManager : MonoBehaviour
    {
        private readonly List<AdvWindowTextController.TextInfo> texts = new List<AdvWindowTextController.TextInfo>();

        public bool IsShow { get; private set; }

        public List<AdvWindowTextController.TextInfo> Texts
        {
            get { return this.texts; }
        }

        public virtual void SetText(AdvWindowTextController.TextInfo info)
        {
            this.texts.Add(info);
        }

        internal void Toggle()
        {
            this.IsShow = !this.IsShow;
            foreach (Transform child in this.transform)
            {
                Destroy(child.gameObject);
            }
            if (!this.IsShow)
            {
                return;
            }
            foreach (AdvWindowTextController.TextInfo info in this.texts)
            {
                GameObject item = new GameObject("BackLogItem", typeof(RectTransform));
                item.transform.SetParent(this.transform, false);
                item.AddComponent<Components.TextView>().Text = string.IsNullOrEmpty(info.Label) ? info.Text : info.Label + "\n" + info.Text;
            }
        }
    }
}
