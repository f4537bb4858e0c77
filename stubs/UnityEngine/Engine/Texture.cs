// Stand-in for Unity's textures: Texture, Texture2D (pixels kept in memory; LoadImage decodes PNG and reads
// JPEG sizes; EncodeToPNG writes a real PNG), RenderTexture, Sprite and the texture enums. Nothing is uploaded to a GPU.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        BC7 = 25, ETC2_RGBA8 = 47, ASTC_4x4 = 48, RG16 = 62, R8 = 63
    }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public virtual int mipmapCount => 1;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;
        private readonly bool _mipChain;

        public TextureFormat format { get; private set; }
        public override int mipmapCount => _mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture size must not be negative");
            m_Width = width; m_Height = height; format = textureFormat; _mipChain = mipChain;
            // Unity fills a new texture with an opaque-looking placeholder; here: white.
            _pixels = Enumerable.Repeat(new Color(1f, 1f, 1f, 1f), width * height).ToArray();
        }

        public override int width { get => m_Width; set { } } // read-only in Unity; use Reinitialize
        public override int height { get => m_Height; set { } }
        /// <summary>
        /// hasMipMap is ignored here, so mipmapCount keeps the mip chain chosen in the constructor;
        /// Unity's Reinitialize adds or drops the mip chain as asked.
        /// </summary>
        public bool Reinitialize(int width, int height, TextureFormat fmt, bool hasMipMap)
        {
            m_Width = width; m_Height = height; format = fmt;
            _pixels = new Color[width * height];
            return true;
        }
        /// <summary>
        /// Coordinates outside the texture are dropped in this stub; Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            _pixels[y * m_Width + x] = color;
        }
        public Color32[] GetPixels32() => _pixels.Select(c => (Color32)c).ToArray();

        public void Apply() { }

        /// <summary>Loads a PNG (8-bit, non-interlaced: decoded) or a JPEG (size only, pixels left white).
        /// Returns false for data that is neither.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable; in Unity a true value frees the
        /// CPU copy, and later pixel reads fail.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 8) return false;
            if (ImageCodec.TryDecodePng(data, out int w, out int h, out Color32[] px))
            {
                Reinitialize(w, h, TextureFormat.RGBA32, _mipChain);
                if (px != null) for (int i = 0; i < px.Length; i++) _pixels[i] = px[i];
                else for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white;
                return true;
            }
            if (ImageCodec.TryJpegSize(data, out w, out h))
            {
                Reinitialize(w, h, TextureFormat.RGB24, _mipChain);
                for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white;
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG() => ImageCodec.EncodePng(m_Width, m_Height, GetPixels32());
    }

    /// <summary>Plain PNG writer/reader (zlib via System.IO.Compression) and a JPEG size reader.</summary>
    internal static class ImageCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        private static uint Crc(byte[] buf, int start, int len)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + len; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteBE(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }
        private static uint ReadBE(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        private static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            var buf = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
            Array.Copy(data, 0, buf, 4, data.Length);
            s.Write(buf, 0, buf.Length);
            WriteBE(s, Crc(buf, 0, buf.Length));
        }

        /// <summary>RGBA 8-bit PNG; pixels are given bottom row first (Unity order), PNG stores top row first.</summary>
        public static byte[] EncodePng(int w, int h, Color32[] px)
        {
            var ms = new MemoryStream();
            ms.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            ihdr[0] = (byte)(w >> 24); ihdr[1] = (byte)(w >> 16); ihdr[2] = (byte)(w >> 8); ihdr[3] = (byte)w;
            ihdr[4] = (byte)(h >> 24); ihdr[5] = (byte)(h >> 16); ihdr[6] = (byte)(h >> 8); ihdr[7] = (byte)h;
            ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
            Chunk(ms, "IHDR", ihdr);
            var raw = new byte[h * (1 + w * 4)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0; // filter: none
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[y * w + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        /// <summary>Decodes 8-bit non-interlaced grey/RGB/grey+alpha/RGBA PNGs; other PNGs give their size and px = null.</summary>
        public static bool TryDecodePng(byte[] d, out int w, out int h, out Color32[] px)
        {
            w = h = 0; px = null;
            for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;
            int pos = 8, bitDepth = 0, colorType = 0, interlace = 0;
            var idat = new MemoryStream();
            var palette = new List<Color32>();
            byte[] trns = null;
            while (pos + 8 <= d.Length)
            {
                int len = (int)ReadBE(d, pos);
                string type = System.Text.Encoding.ASCII.GetString(d, pos + 4, 4);
                int start = pos + 8;
                if (len < 0 || start + len > d.Length) break;
                if (type == "IHDR")
                {
                    w = (int)ReadBE(d, start); h = (int)ReadBE(d, start + 4);
                    bitDepth = d[start + 8]; colorType = d[start + 9]; interlace = d[start + 12];
                }
                else if (type == "PLTE") for (int i = 0; i + 2 < len; i += 3) palette.Add(new Color32(d[start + i], d[start + i + 1], d[start + i + 2], 255));
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, start, trns, 0, len); }
                else if (type == "IDAT") idat.Write(d, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            if (w <= 0 || h <= 0) return false;
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (bitDepth != 8 || interlace != 0 || channels == 0) return true;
            byte[] raw;
            try
            {
                idat.Position = 0;
                using var zs = new ZLibStream(idat, CompressionMode.Decompress);
                var o = new MemoryStream();
                zs.CopyTo(o);
                raw = o.ToArray();
            }
            catch (InvalidDataException) { return true; }
            int stride = w * channels;
            if (raw.Length < h * (stride + 1)) return true;
            var prev = new byte[stride];
            var cur = new byte[stride];
            px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int rowStart = y * (stride + 1);
                byte filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int x = raw[rowStart + 1 + i];
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                    }
                    cur[i] = (byte)x;
                }
                int dstRow = h - 1 - y; // Unity rows go bottom-up
                for (int x = 0; x < w; x++)
                {
                    int i = x * channels;
                    Color32 col;
                    switch (colorType)
                    {
                        case 0: col = new Color32(cur[i], cur[i], cur[i], 255); break;
                        case 2: col = new Color32(cur[i], cur[i + 1], cur[i + 2], 255); break;
                        case 3:
                            col = cur[i] < palette.Count ? palette[cur[i]] : new Color32(0, 0, 0, 255);
                            if (trns != null && cur[i] < trns.Length) col.a = trns[cur[i]];
                            break;
                        case 4: col = new Color32(cur[i], cur[i], cur[i], cur[i + 1]); break;
                        default: col = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]); break;
                    }
                    px[dstRow * w + x] = col;
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        public static bool TryJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                int len = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        static RenderTexture() { UnityHost.onReset += () => active = null; }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>Pivot in pixels from the rect's bottom-left corner, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        /// <summary>pivot is normalized (0..1 across the rect), as Unity takes it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // extrude and meshType are not used, since this stub builds no sprite mesh; Unity uses
            // them to shape the mesh it generates for the sprite.
            if (texture == null) return null;
            return new Sprite
            {
                texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f, border = border, name = texture.name,
            };
        }
    }
}
