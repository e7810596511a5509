// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D and RenderTexture without a GPU. Each keeps its
// pixels in memory as a Color[] whose row 0 is the bottom row, as Unity's pixel calls count them. PNG decoding is
// StbImageSharp's. RenderTexture.GetPixels/SetPixels are stand-in-only: the way CPU-side painting would read and
// write a render target.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;
        internal Color[] m_pixels;

        public virtual int width { get => m_width; set => throw new NotSupportedException("Texture width cannot be set."); }
        public virtual int height { get => m_height; set => throw new NotSupportedException("Texture height cannot be set."); }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Allocate(int w, int h)
        {
            m_width = w;
            m_height = h;
            m_pixels = new Color[w * h];
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                v %= size;
                return v < 0 ? v + size : v;
            }
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        internal Color PixelAt(int x, int y)
        {
            if (m_width == 0 || m_height == 0)
                return Color.clear;
            return m_pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)];
        }

        internal void CopyIn(Color[] colors)
        {
            if (colors == null || colors.Length != m_pixels.Length)
                throw new ArgumentException("Array size must be width*height");
            Array.Copy(colors, m_pixels, colors.Length);
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept; Unity allocates a mip chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        /// <summary>
        /// Replaces size and pixels with the decoded PNG or JPG; false (and the texture unchanged) for other bytes.
        /// markNonReadable is recorded, but the pixels stay readable: without a GPU they are the only copy.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null)
                return false;
            Allocate(image.Width, image.Height);
            byte[] d = image.Data;
            for (int y = 0; y < image.Height; y++)
            {
                int src = (image.Height - 1 - y) * image.Width * 4;
                int dst = y * image.Width;
                for (int x = 0; x < image.Width; x++, src += 4)
                    m_pixels[dst + x] = new Color(d[src] / 255f, d[src + 1] / 255f, d[src + 2] / 255f, d[src + 3] / 255f);
            }
            // Every decoded image is reported as RGBA32; Unity gives ARGB32 for a PNG and RGB24
            // for a JPG.
            format = TextureFormat.RGBA32;
            isReadable = !markNonReadable;
            return true;
        }

        public Color GetPixel(int x, int y) => PixelAt(x, y);

        public Color[] GetPixels() => (Color[])m_pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(m_pixels, (y + row) * m_width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[m_pixels.Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = m_pixels[i];
            return result;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
                m_pixels[y * m_width + x] = color;
        }

        public void SetPixels(Color[] colors) => CopyIn(colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    SetPixel(x + col, y + row, colors[row * blockWidth + col]);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != m_pixels.Length)
                throw new ArgumentException("Array size must be width*height");
            for (int i = 0; i < colors.Length; i++)
                m_pixels[i] = colors[i];
        }

        /// <summary>
        /// Both overloads do nothing, since reads already see every Set call; Unity uploads the
        /// changed pixels to the GPU here.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Only the flag changes and the pixels stay readable; Unity frees the CPU copy, after
        /// which reading them fails.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) isReadable = false; }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_active;

        public static RenderTexture active
        {
            get => s_active != null ? s_active : null;
            set => s_active = value;
        }

        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }

        /// <summary>
        /// Resizing reallocates and clears every pixel, even after Create; Unity refuses to resize
        /// a created render texture.
        /// </summary>
        public override int width { get => m_width; set => Allocate(value, m_height); }
        public override int height { get => m_height; set => Allocate(m_width, value); }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Allocate(width, height);
        }

        /// <summary>
        /// IsCreated holds for any live texture and Release keeps the pixels; in Unity, Release
        /// frees the contents.
        /// </summary>
        public bool IsCreated() => this != null;
        public bool Create() => true;
        public void Release() { }

        /// <summary>Stand-in-only: a copy of the pixels, row 0 at the bottom.</summary>
        public Color[] GetPixels() => (Color[])m_pixels.Clone();

        /// <summary>Stand-in-only: replaces the pixels (width * height of them, row 0 at the bottom).</summary>
        public void SetPixels(Color[] colors) => CopyIn(colors);
    }
}
