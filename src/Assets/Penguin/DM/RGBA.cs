namespace Penguin.DM
{
    /// <summary>
    /// マスターの "RRGGBBAA" 形式の色 (各成分 0..1)
    /// </summary>
    public class RGBA
    {
        public RGBA(string hex)
            : this(uint.Parse(hex.TrimStart('#').Length == 6 ? hex.TrimStart('#') + "FF" : hex.TrimStart('#'), System.Globalization.NumberStyles.HexNumber))
        {
        }

        public RGBA(uint rgba)
        {
            R = ((rgba >> 24) & 0xFF) / 255f;
            G = ((rgba >> 16) & 0xFF) / 255f;
            B = ((rgba >> 8) & 0xFF) / 255f;
            A = (rgba & 0xFF) / 255f;
        }

        public float R { get; private set; }
        public float G { get; private set; }
        public float B { get; private set; }
        public float A { get; private set; }
    }
}
