// Stands in for Unity's UnityEngine.Texture2D: a pixel buffer (kept in memory; nothing is drawn).
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            this.widthValue = width;
            this.heightValue = height;
            this.pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, this.pixels, Math.Min(colors.Length, this.pixels.Length));
        }

        // Copies a block of blockWidth x blockHeight colours (row by row) to the pixels at (x, y).
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    int px = x + col;
                    int py = y + row;
                    if (px < this.widthValue && py < this.heightValue)
                    {
                        this.pixels[py * this.widthValue + px] = colors[row * blockWidth + col];
                    }
                }
            }
        }

        public void Apply()
        {
        }

        // Reads the size from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ImageSize(data, out w, out h))
            {
                return false;
            }
            this.widthValue = w;
            this.heightValue = h;
            this.pixels = new Color[w * h];
            return true;
        }

        private static bool ImageSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return w > 0 && h > 0;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
