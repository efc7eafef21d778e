// Stands in for Jigbox.Padding: the four inner margins of a layout.
using System;

namespace Jigbox
{
    [Serializable]
    public struct Padding
    {
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;

        public Padding(int left, int right, int top, int bottom)
        {
            this.Left = left;
            this.Right = right;
            this.Top = top;
            this.Bottom = bottom;
        }

        public static Padding zero
        {
            get { return new Padding(0, 0, 0, 0); }
        }
    }
}
