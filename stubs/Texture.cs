// Plain stand-in of the engine's texture and terrain types, written for this project's scripts; not the engine's code.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32, RGB24 }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // The format and mipChain arguments are ignored and every pixel keeps a full Color. An
            // RGB24 texture therefore still keeps its alpha here, unlike Unity.
            pixels = new Color[width * height];
        }

        private static Texture2D white;

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4);
                    for (int i = 0; i < white.pixels.Length; i++) white.pixels[i] = Color.white;
                }
                return white;
            }
        }

        // Row-major, row 0 at the bottom: index = y * width + x.
        public void SetPixels(Color[] colors)
        {
            // A shorter array fills only part of the texture and a longer one is cut off. Unity
            // instead rejects an array shorter than width times height.
            System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0) return Color.clear;
            // Out-of-range coordinates are always clamped, unlike Unity, which clamps or repeats
            // them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void Apply() { }

        // An 8-bit RGBA PNG, top row (texture y = height - 1) first.
        public byte[] EncodeToPNG()
        {
            var raw = new byte[height * (width * 4 + 1)];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0; // filter: none
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    raw[o++] = ToByte(c.a);
                }
            }

            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }

            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // colour type: RGBA
            ihdr[10] = 0; // compression
            ihdr[11] = 0; // filter
            ihdr[12] = 0; // interlace

            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", idat);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static byte ToByte(float v) { return (byte)System.Math.Round(Mathf.Clamp01(v) * 255f); }

        private static void WriteBE(byte[] buf, int at, uint v)
        {
            buf[at] = (byte)(v >> 24);
            buf[at + 1] = (byte)(v >> 16);
            buf[at + 2] = (byte)(v >> 8);
            buf[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
            crc = Crc32(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint[] crcTable;

        private static uint Crc32(uint crc, byte[] data, int start, int count)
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
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class TerrainData : Object
    {
        private float[,] heights = new float[33, 33];
        private int resolution = 33;

        public int heightmapResolution
        {
            get { return resolution; }
            set
            {
                // Any value of at least one is accepted, unlike Unity, which limits the heightmap
                // resolution to a range of powers of two plus one.
                resolution = System.Math.Max(1, value);
                heights = new float[resolution, resolution];
            }
        }

        public int heightmapWidth { get { return resolution; } }
        public int heightmapHeight { get { return resolution; } }

        public Vector3 size { get; set; } = new Vector3(100f, 60f, 100f);

        public Vector3 heightmapScale
        {
            get
            {
                float cells = System.Math.Max(1, resolution - 1);
                return new Vector3(size.x / cells, size.y, size.z / cells);
            }
        }

        // Indexed [y, x].
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > resolution || yBase + height > resolution)
                throw new System.ArgumentException("GetHeights: area out of the heightmap");
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }

        // Indexed [y, x].
        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            int h = heights.GetLength(0), w = heights.GetLength(1);
            if (xBase < 0 || yBase < 0 || xBase + w > resolution || yBase + h > resolution)
                throw new System.ArgumentException("SetHeights: area out of the heightmap");
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    this.heights[yBase + y, xBase + x] = heights[y, x];
        }

        // World height of a heightmap sample.
        public float GetHeight(int x, int y)
        {
            x = Mathf.Clamp(x, 0, resolution - 1);
            y = Mathf.Clamp(y, 0, resolution - 1);
            return heights[y, x] * size.y;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }
}
