/*
 * Keeps a UI Graphic's color tied to a chosen UIColor.ColorType. GetColor turns the serialized
 * colorType into a Color, which is written to the sibling Graphic on Awake and whenever ColorType
 * is assigned, in edit mode as well as play mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Extends
{
    /// <summary>
    /// グラフィック要素のスタイルを指定する
    /// </summary>
    [AddComponentMenu("UI/GraphicStyle", 11)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(Graphic))]
    public class GraphicStyle : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        private UIColor.ColorType colorType;

        private Graphic graphic;

        public UIColor.ColorType ColorType
        {
            get
            {
                return this.colorType;
            }

            set
            {
                if (this.colorType != value)
                {
                    this.colorType = value;
                }

                // Runs even when the value is unchanged, so assigning the same type re-applies its
                // color to the Graphic.
                UpdateColor();
            }
        }

        /// <summary>
        /// Graphicを取得する
        /// </summary>
        public Graphic Graphic
        {
            get
            {
                return this.graphic;
            }
        }

        private void Awake()
        {
            if (this.graphic == null)
            {
                this.graphic = GetComponent<Graphic>();
            }

            UpdateColor();
        }

        private void UpdateColor()
        {
            // Fetched lazily here too, so a ColorType assignment that arrives before Awake still
            // finds the Graphic.
            if (this.graphic == null)
            {
                this.graphic = GetComponent<Graphic>();
            }

            this.graphic.color = this.colorType.GetColor();
        }
    }
}
