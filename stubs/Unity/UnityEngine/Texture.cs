// Stand-in for Unity's API (UnityEngine): textures and the blank renderer's pixel copies.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleToFit
    }

    public class Texture : Object
    {
        private Color[] m_pixels;

        public int width { get; protected set; }

        public int height { get; protected set; }

        // Row 0 is the bottom row, as in the engine.
        internal Color[] pixels => m_pixels ??= new Color[width * height];
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and the mip chain flag are ignored, and pixels are held as float colours
        /// whatever format is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// The body is empty because pixels are read straight from the array, while Unity's Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var active = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = active.pixels[((int)source.y + y) * active.width + (int)source.x + x];
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[(height - 1 - i / width) * width + i % width];
                data[i * 4] = ToByte(c.r);
                data[i * 4 + 1] = ToByte(c.g);
                data[i * 4 + 2] = ToByte(c.b);
                data[i * 4 + 3] = ToByte(c.a);
            }

            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public int antiAliasing { get; set; } = 1;
    }

    public static class Graphics
    {
        // No shader runs here: the material's effect is not drawn, the pixels are copied.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Array.Copy(source.pixels, dest.pixels, Math.Min(source.pixels.Length, dest.pixels.Length));
        }
    }
}
