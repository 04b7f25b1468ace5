// Stand-in for Unity's textures: Texture, Texture2D (pixels kept as RGBA32 bytes, rows bottom-up; PNG/JPEG
// decoding with StbImageSharp), RenderTexture, Graphics.Blit (nearest for Point filtering, else bilinear) and
// Sprite.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        [NonSerialized] internal Color32[] _pixels = new Color32[0];
        [NonSerialized] private int _width;
        [NonSerialized] private int _height;

        public virtual int width => _width;
        public virtual int height => _height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        internal void Allocate(int w, int h)
        {
            _width = w;
            _height = h;
            _pixels = new Color32[Math.Max(0, w * h)];
        }

        // The texel at integer coordinates, wrapped or clamped by wrapMode.
        internal Color Texel(int x, int y)
        {
            return _pixels[Wrap(y, _height) * _width + Wrap(x, _width)];
        }

        private int Wrap(int i, int size)
        {
            return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(i, 0, size - 1) : ((i % size) + size) % size;
        }

        // Samples at normalized uv with this texture's filter mode.
        internal Color Sample(float u, float v)
        {
            float fx = u * _width - 0.5f;
            float fy = v * _height - 0.5f;

            if (filterMode == FilterMode.Point)
            {
                return Texel(Mathf.FloorToInt(u * _width), Mathf.FloorToInt(v * _height));
            }

            int x0 = Mathf.FloorToInt(fx);
            int y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color bottom = Color.Lerp(Texel(x0, y0), Texel(x0 + 1, y0), tx);
            Color top = Color.Lerp(Texel(x0, y0 + 1), Texel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The stub ignores textureFormat and mipChain and always keeps pixels as Color32, whereas
        /// Unity stores the requested format, so an RGB24 texture drops alpha there.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height);
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = colors[i];
            }
        }

        public Color32[] GetPixels32() => (Color32[])_pixels.Clone();

        public void Apply()
        {
        }

        // Copies a block of the active render texture (bottom-left origin) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // Unity reads from the screen when no render texture is active, while this stub logs
            // an error and leaves the texture unchanged.
            RenderTexture src = RenderTexture.active;

            if (src == null)
            {
                Debug.LogError("ReadPixels: no active RenderTexture to read from.");
                return;
            }

            int sx = (int)source.x;
            int sy = (int)source.y;

            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x;
                    int ty = destY + y;

                    if (tx < width && ty < height && sx + x < src.width && sy + y < src.height)
                    {
                        _pixels[ty * width + tx] = src._pixels[(sy + y) * src.width + sx + x];
                    }
                }
            }
        }

        // Decodes PNG/JPEG, resizing the texture; rows are flipped since Unity's origin is bottom-left.
        public bool LoadImage(byte[] data)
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

            Allocate(image.Width, image.Height);

            for (int y = 0; y < image.Height; y++)
            {
                int row = (image.Height - 1 - y) * image.Width * 4;

                for (int x = 0; x < image.Width; x++)
                {
                    int i = row + x * 4;
                    _pixels[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }

            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }

        public static RenderTexture active { get; set; }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        // Scales source onto dest: each dest pixel samples the source at its centre.
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Unity's Blit leaves dest as the active render target, but this stub does not change
            // RenderTexture.active.
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest._pixels[y * dest.width + x] = source.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
                }
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The stub drops the pivot argument, while Unity keeps it on the sprite.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
