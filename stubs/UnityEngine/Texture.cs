// Stand-in for UnityEngine (engine not available here): Texture, Texture2D with its pixels kept in memory
// (row 0 at the bottom, as the engine stores them), PNG encode/decode, and RenderTexture.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        internal Texture() { }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        /// <summary>A blank 1x1 placeholder.</summary>
        internal Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            Reset(width, height);
            filterMode = FilterMode.Bilinear;
        }

        private void Reset(int width, int height)
        {
            base.width = Math.Max(1, width);
            base.height = Math.Max(1, height);
            m_pixels = new Color[base.width * base.height];
        }

        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y) { return m_pixels[Index(x, y)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                m_pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[m_pixels.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = m_pixels[i];
            }
            return result;
        }

        /// <summary>Pixels live in memory only: there is no GPU copy to upload to.</summary>
        public void Apply() { }

        /// <summary>Nothing is rendered here, so the screen reads as the blank texture it already is.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>An 8-bit RGBA PNG, stored uncompressed in its zlib stream, top row first.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            // Unity deflates the image data it writes, while this stub stores the rows unpacked,
            // so the bytes are larger than Unity's output but still form a valid PNG.
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.NoCompression, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = m_pixels[y * width + x];
                        row[1 + x * 4] = c.r;
                        row[2 + x * 4] = c.g;
                        row[3 + x * 4] = c.b;
                        row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Reads a PNG (8-bit grey, grey+alpha, RGB, RGBA or palette, not interlaced) into the texture and resizes it.
        /// Other PNGs keep their size with blank pixels; data that is no PNG gives a blank 1x1 and false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also reads JPG data, but here anything that lacks the PNG
            // signature fails this check, JPG included.
            if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
            {
                Reset(1, 1);
                return false;
            }
            int w = ReadInt(data, 16), h = ReadInt(data, 20);
            int depth = data[24], type = data[25], interlace = data[28];
            Reset(w, h);
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || channels == 0 || interlace != 0)
            {
                return true;
            }
            MemoryStream idat = new MemoryStream();
            byte[] palette = null, alpha = null;
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int length = ReadInt(data, pos);
                string kind = Encoding.ASCII.GetString(data, pos + 4, 4);
                if (kind == "IDAT")
                {
                    idat.Write(data, pos + 8, length);
                }
                else if (kind == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(data, pos + 8, palette, 0, length);
                }
                else if (kind == "tRNS")
                {
                    alpha = new byte[length];
                    Array.Copy(data, pos + 8, alpha, 0, length);
                }
                pos += length + 12;
            }
            idat.Position = 0;
            MemoryStream inflated = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(inflated);
            }
            byte[] bytes = inflated.ToArray();
            int stride = w * channels;
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int start = y * (stride + 1);
                if (start + stride >= bytes.Length)
                {
                    break;
                }
                int filter = bytes[start];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int v = bytes[start + 1 + i];
                    switch (filter)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                    }
                    cur[i] = (byte)v;
                }
                for (int x = 0; x < w; x++)
                {
                    Color32 c32;
                    int o = x * channels;
                    if (type == 3)
                    {
                        int k = cur[o];
                        c32 = palette != null && k * 3 + 2 < palette.Length
                            ? new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], alpha != null && k < alpha.Length ? alpha[k] : (byte)255)
                            : new Color32(0, 0, 0, 255);
                    }
                    else if (channels <= 2)
                    {
                        c32 = new Color32(cur[o], cur[o], cur[o], channels == 2 ? cur[o + 1] : (byte)255);
                    }
                    else
                    {
                        c32 = new Color32(cur[o], cur[o + 1], cur[o + 2], channels == 4 ? cur[o + 3] : (byte)255);
                    }
                    m_pixels[(h - 1 - y) * w + x] = c32;
                }
                byte[] swap = prev;
                prev = cur;
                cur = swap;
            }
            return true;
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private static void WriteInt(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string kind, byte[] body)
        {
            byte[] chunk = new byte[body.Length + 12];
            WriteInt(chunk, 0, body.Length);
            Encoding.ASCII.GetBytes(kind, 0, 4, chunk, 4);
            Array.Copy(body, 0, chunk, 8, body.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            WriteInt(chunk, body.Length + 8, (int)~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
    }
}
