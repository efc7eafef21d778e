/*
 * A UI Text whose text setter turns each "<br>" marker into a newline and records that text has
 * been assigned. It also carries a serialized, inspector-hidden text id exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Extends {
    [AddComponentMenu("UI/LocalizedText", 10)]
    public class LocalizedText : Text {
        [SerializeField]
        [HideInInspector]
        private string textId;

        public string TextId {
    		get { return this.textId; }
        }

        private static readonly string TextViewNewLine = "<br>";
        private static readonly string UnityTextNewLine = "\n";

        protected override void Awake() {
            base.Awake();
            if (this.isUpdated) return;
        }

        private string ReplaceNewLines(string oldValue) {
            // Null or empty values are returned as they are, so Replace is never called on null.
            if (string.IsNullOrEmpty(oldValue)) return oldValue;
            return oldValue.Replace(TextViewNewLine, UnityTextNewLine);
        }

        /// <summary>
        /// Becomes true on the first assignment through the text setter and is never reset in this
        /// class.
        /// </summary>
        private bool isUpdated;

        public override string text {
            get { return base.text; }
            set { 
                base.text = this.ReplaceNewLines(value);
                this.isUpdated = true;
            }
        }
    }
}
