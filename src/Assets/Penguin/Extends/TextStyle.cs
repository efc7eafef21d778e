/*
 * Applies a preset look to the Text on the same object: font color, font size, a fixed line
 * spacing, and an optional FullOutline whose color also comes from a preset. Colors are read from
 * the enum member names, whose last six characters ToColor and ColorFromRGBA parse as hex. Each
 * public setter stores its serialized field and then reapplies that setting, and Awake reapplies
 * them all when the object loads, in the editor too. WithOutline adds or destroys the FullOutline
 * and keeps the withOutline flag matched to whether one exists.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Graphic;

namespace Penguin.Extends {
    [ExecuteInEditMode]
    [AddComponentMenu("UI/TextStyle", 11)]
    [RequireComponent(typeof(Text))]
    public class TextStyle : MonoBehaviour {
        /// <summary>
        /// Members named RGB plus six hex digits resolve to that color through ToColor(string).
        /// BoostGainExp, Player and ExpPlus are not nine characters long, so they resolve to
        /// Color.white. White shares the value of RGBFFFFFF.
        /// </summary>
        public enum FontColorType {
            RGBFFFFFF,
            RGB006699,
            RGB526C82,
            RGBFF4089,
            RGB6ACCD5,
            RGB26586B,
            RGBE64E5D,
            RGB39C250,
            RGBD19A06,
            RGBF6488B,
            RGBA934E6,
            RGB1B3648,
            RGBF56E00,
            RGB636363,
            RGB565252,
            RGB18B8DA,
            RGBFF7E00,
            RGBD65252,
            RGB5F4B9C,
            RGB7E7E7E,
            RGB1A649B,
            RGBFF6670,
            RGB0082BF,
            RGB00806E,
            RGBB3CCD9,
            RGBF36A9D,
            RGB44E02B,
            RGBE65675,
            RGB5ACCCC,
            RGBFF3333,
            RGB076290,
            RGB009999,
            RGB7CA3B7,
            RGBD7D7D7,
            RGB000000,
            BoostGainExp,
            Player,
            ExpPlus,
            White = RGBFFFFFF,
        }

        /// <summary>
        /// The numeric values are not in size order: SIZE18 is 1 and SIZE32 is last. Unity stores
        /// the number, so reordering members changes what saved objects show. A new member also
        /// needs a case in ToSize, or it falls to the default of 18.
        /// </summary>
        public enum FontSizeType {
            SIZE14 = 0,
            SIZE18,
            SIZE16,
            SIZE20,
            SIZE22,
            SIZE24,
            SIZE26,
            SIZE28,
            SIZE30,
            SIZE34,
            SIZE36,
            SIZE32,
        }

        /// <summary>
        /// Uses the same name-based color scheme as FontColorType. Because the aliases at the end
        /// share values with earlier members, ToColor(OutlineColorType) looks for the
        /// nine-character name instead of trusting ToString.
        /// </summary>
        public enum OutlineColorType {
            RGBFFFFFF,
            RGB006699,
            RGBF7F9F3,
            RGBF6F6F6,
            RGB0061AB,
            RGBFF1D6D,
            RGB3BAEC7,
            RGBE9347A,
            RGB9F6407,
            RGBE78800,
            RGBE64E5D,
            RGBE3F2FC,
            RGB62BE42,
            RGBD4A105,
            RGBFA4164,
            RGBA342F6,
            RGBFFA603,
            RGB7A656B,
            RGB3D9CB3,
            RGB1EA9D6,
            RGB66A664,
            RGBDAAE26,
            RGBD86B22,
            RGBB02546,
            RGB026B82,
            RGB00A5A6,
            RGB009999,
            RGB5BAA34,
            RGBDB770C,
            RGBD02877,
            RGB6F3195,
            RGB0B3458,
            RGB4C4F50,
            RGB925E14,
            RGB4B4B4B,
            RGBD88105,
            RGBE65675,
            RGB1B7478,
            RGBFFF4F8,
            RGB666666,
            RGB0099CC,
            RGB636363,
            RGBF689B2,
            RGB49AFAF,
            RGB22969C,
            RGB5ACCCC,
            RGB076290,
            RGB5CD7D8,
            RGB7D7D7D,
            RGBD1B223,
            RGBD6D6D6,
            RGB46BFC5,
            RGBF36A9D,
            // 名前で呼ばれる色 (アイテム数の文字): 上の同じ色の別名
            Pink = RGBF36A9D,
            Cyan = RGB5CD7D8,
        }

        /// <summary>
        /// Style state is serialized but hidden from the default inspector. While freeLineSpace is
        /// false, UpdateLineSpace overwrites the Text's line spacing.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        bool freeLineSpace = false;
        [HideInInspector]
        [SerializeField]
        FontColorType fontColor;
        [HideInInspector]
        [SerializeField]
        FontSizeType fontSize;
        [HideInInspector]
        [SerializeField]
        bool withOutline = false;
        [HideInInspector]
        [SerializeField]
        OutlineColorType outlineColor = OutlineColorType.RGBFFFFFF;

        /// <summary>
        /// text is filled lazily by the Text property or in Awake. outline is null whenever no
        /// FullOutline is attached.
        /// </summary>
        Text text;
        FullOutline outline;

        /// <summary>
        /// Caches on first use, so it works even before Awake has run. RequireComponent keeps a
        /// Text on the object.
        /// </summary>
        public Text Text {
            get {
                return text ?? (text = GetComponent<Text>());
            }
        }

        /// <summary>
        /// アウトライン不要な場合は呼んでもnullが帰ってくる
        /// </summary>
        public FullOutline Outline {
            get {
                return outline;
            }
        }

        /// <summary>
        /// Like the other setters, this reapplies the value even when it is unchanged, so assigning
        /// the current value re-syncs the Text. Setting true does not restore any earlier spacing;
        /// it only stops UpdateLineSpace from overwriting it.
        /// </summary>
        public bool FreeLineSpace {
            set {
                if (this.freeLineSpace != value) {
                    this.freeLineSpace = value;
                }
                this.UpdateLineSpace ();
            }
            get {
                return freeLineSpace;
            }
        }

        public FontColorType FontColor {
            set {
                if (this.fontColor != value) {
                    this.fontColor = value;
                }
                this.UpdateFontColor();
            }
            get {
                return this.fontColor;
            }
        }

        public FontSizeType FontSize {
            set {
                if (this.fontSize != value) {
                    this.fontSize = value;
                }
                this.UpdateFontSize();
            }
            get {
                return this.fontSize;
            }
        }

        /// <summary>
        /// The XOR skips all work when the flag already matches. The branches test the old flag.
        /// Turning on adds a FullOutline with offset (2, -2) and the stored color, but only if none
        /// is attached; turning off destroys the attached one. In every case the flag then takes
        /// the new value.
        /// </summary>
        public bool WithOutline {
            set {
                if (this.withOutline ^ value) {
                    outline = GetComponent<FullOutline>();
                    if (withOutline && outline != null) {
                        DestroyImmediate (outline);
                        outline = null;
                    } else if (!withOutline && outline == null) {
                        outline = gameObject.AddComponent<FullOutline> ();
                        outline.effectDistance = new Vector2 (2, -2);
                        this.UpdateOutlineColor ();
                    }
                    this.withOutline = value;
                }
            }
            get {
                return this.withOutline;
            }
        }


        /// <summary>
        /// This is ignored while withOutline is false, so the color is dropped rather than kept for
        /// later. Set WithOutline to true first.
        /// </summary>
        public OutlineColorType OutlineColor {
            set {
                if (!withOutline) {
                    return;
                }
                if (this.outlineColor != value) {
                    this.outlineColor = value;
                }
                this.UpdateOutlineColor ();
            }
            get {
                return this.outlineColor;
            }
        }

        static Color ToColor (FontColorType type)
        {
            // If ToString gives "White" rather than "RGBFFFFFF", the length check in
            // ToColor(string) still returns Color.white, so the result is the same.
            return ToColor (type.ToString());
        }

        static Color ToColor (OutlineColorType type)
        {
            // An alias such as Pink has the same value as RGBF36A9D, and ToString may return
            // either name. Scanning for the nine-character name with an equal value picks the one
            // that carries hex digits. If no name matches, the code falls back to ToString.
            foreach (string name in Enum.GetNames(typeof(OutlineColorType))) {
                if (name.Length == 9 && (OutlineColorType)Enum.Parse(typeof(OutlineColorType), name) == type) {
                    return ToColor (name);
                }
            }
            return ToColor (type.ToString());
        }

        /// <summary>
        /// Any name that is not exactly nine characters gives white. For nine-character names,
        /// characters 3-4, 5-6 and 7-8 are the red, green and blue pairs; for example, RGBFFFFFF
        /// gives "FF", "FF", "FF".
        /// </summary>
        static Color ToColor (string type) {
            if (type.Length != 9) {
                return Color.white;
            }
            // RGBFFFFFF -> (RR:GG:BB)
            string r = type.Substring(3, 2);
            string g = type.Substring(5, 2);
            string b = type.Substring(7, 2);
            return ColorFromRGBA(r, g, b);
        }

        static int ToSize(FontSizeType type) {
            switch (type) {
                case FontSizeType.SIZE14: 
                    return 14;
                case FontSizeType.SIZE16:
                    return 16;
                case FontSizeType.SIZE20:
                    return 20;
                case FontSizeType.SIZE22:
                    return 22;
                case FontSizeType.SIZE24:
                    return 24;
                case FontSizeType.SIZE26:
                    return 26;
                case FontSizeType.SIZE28:
                    return 28;
                case FontSizeType.SIZE30:
                    return 30;
                case FontSizeType.SIZE32:
                    return 32;
                case FontSizeType.SIZE34:
                    return 34;
                case FontSizeType.SIZE36:
                    return 36;
                // SIZE18 has no case of its own and reaches 18 here, as does any undefined value.
                default:
                    return 18;
            }
        }

        /// <summary>
        /// Alpha defaults to opaque "FF". Each pair is parsed in base 16 and divided by 255; for
        /// example, "80" gives 128 / 255 ≈ 0.502. A pair that is not hex also makes Convert.ToInt32
        /// throw a FormatException.
        /// </summary>
        static Color ColorFromRGBA(string r, string g, string b, string a = "FF")
        {
            PeLogger.Assert(Regex.IsMatch(r + g + b + a, "^[0-9a-fA-F]{8}$"), "Invalid RGB input");
            int red = System.Convert.ToInt32(r, 16);
            int green = System.Convert.ToInt32(g, 16);
            int blue = System.Convert.ToInt32(b, 16);
            int alpha = System.Convert.ToInt32(a, 16);
            return new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f);
        }

        void Awake() {
            if (text == null) {
                text = GetComponent<Text>();
            }
            PeLogger.Assert(text != null, "TextStyle should be used on the GameBbject which has a Text/LocalizedText on it");

            // Pushes the serialized styles onto the Text so a freshly loaded object shows them.
            this.UpdateLineSpace();
            this.UpdateFontColor();
            this.UpdateFontSize();

            // WithOutline is set to whether a FullOutline exists, so neither the add nor the
            // destroy branch can run. This only corrects the withOutline flag to match the
            // component. After that, an existing outline gets the standard offset and the stored
            // color.
            outline = GetComponent<FullOutline>();
            WithOutline = outline != null;
            if(WithOutline){
	            outline.effectDistance = new Vector2(2, -2);
	            this.UpdateOutlineColor();	
            }
            
        }

        void UpdateFontColor() { 
            this.Text.color = ToColor(this.FontColor);
        }

        void UpdateFontSize() {
            this.Text.fontSize = ToSize(this.FontSize);
        }

        /// <summary>
        /// Expects outline to be set. OutlineColor only calls this while withOutline is true.
        /// </summary>
        void UpdateOutlineColor() {
            this.outline.effectColor = ToColor(this.OutlineColor);
        }

        /// <summary>
        /// Forces 0.67 line spacing unless freeLineSpace is set; in that case the Text keeps
        /// whatever spacing it already has.
        /// </summary>
        void UpdateLineSpace() {
            if (freeLineSpace) return;
			this.Text.lineSpacing = 0.67f;
        }
    }
}
