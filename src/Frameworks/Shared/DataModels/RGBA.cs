using System;

namespace Penguin
{
    /// <summary>
    /// マスターの色 (16進数 "RRGGBB" または "RRGGBBAA") を 0～1 の成分で持つ
    /// </summary>
    public class RGBA
    {
        public RGBA(string hex)
        {
            hex = hex.TrimStart('#');
            this.R = Convert.ToInt32(hex.Substring(0, 2), 16) / 255.0f;
            this.G = Convert.ToInt32(hex.Substring(2, 2), 16) / 255.0f;
            this.B = Convert.ToInt32(hex.Substring(4, 2), 16) / 255.0f;
            this.A = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255.0f : 1.0f;
        }

        public float R { get; private set; }

        public float G { get; private set; }

        public float B { get; private set; }

        public float A { get; private set; }
    }
}
