// Stand-in for Unity's assets (Texture2D, RenderTexture, Sprite, Mesh, Material, Font, AudioClip, AnimationClip)
// and Resources.Load, which returns what the host registered (Engine.RegisterResource).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width => m_width;
        public int height => m_height;
    }

    /// <summary>No pixels: only the size. LoadImage reads it from a PNG or JPEG header; EncodeToPNG writes blank pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>Takes the image's size; bytes that are no PNG or JPEG give Unity's 8x8 "unsupported" texture.</summary>
        public bool LoadImage(byte[] data)
        {
            if (ImageSize(data, out int w, out int h)) { m_width = w; m_height = h; return true; }
            m_width = m_height = 8;
            return false;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A real PNG of the texture's size, every pixel blank (transparent black).</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;   // bits per channel
            header[9] = 6;   // RGBA
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                zlib.Write(new byte[(width * 4 + 1) * height]);   // each row: filter 0, then its pixels
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
            }
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            // PNG: signature, then the IHDR chunk with big-endian width and height at bytes 16..23.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker (C0..CF but C4, C8, CC).
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = d[i + 5] << 8 | d[i + 6];
                        w = d[i + 7] << 8 | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_width = width;
            m_height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture };
    }

    public class Mesh : Object { }

    public class Material : Object
    {
        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }

        public Color color { get; set; } = Color.white;
    }

    public class Font : Object { }

    /// <summary>Not Unity's public constructor (Unity makes clips with AudioClip.Create): for the host's placeholders.</summary>
    public class AudioClip : Object { }

    public class AnimationClip : Object { }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);

        public static Object Load(string path, Type systemTypeInstance) => As(Engine.LoadResource(path), systemTypeInstance);

        public static T Load<T>(string path) where T : Object => (T)As(Engine.LoadResource(path), typeof(T));

        static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }
}
