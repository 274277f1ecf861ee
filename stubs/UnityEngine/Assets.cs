// Stand-in for the Unity engine's assets: textures (with real PNG reading and writing), sprites,
// materials, shaders, sound clips, physics materials and sprite atlases. Nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        [NonSerialized] internal Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        internal void Resize(int w, int h, Color[] p) { width = w; height = h; pixels = p; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>Replaces the texture with the PNG's size and pixels; false if the bytes are no PNG.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            Texture2D read = Png.Read(data);
            if (read == null) return false;
            tex.Resize(read.width, read.height, read.pixels);
            return true;
        }
        public static byte[] EncodeToPNG(this Texture2D tex) { return Png.Write(tex); }
    }

    /// <summary>PNG files of 8-bit RGB or RGBA pixels (the colour types the game's images use), rows bottom-up as in the engine.</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static Texture2D Read(byte[] data)
        {
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return null;
            int w = 0, h = 0, colorType = 0;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    w = (data[pos + 8] << 24) | (data[pos + 9] << 16) | (data[pos + 10] << 8) | data[pos + 11];
                    h = (data[pos + 12] << 24) | (data[pos + 13] << 16) | (data[pos + 14] << 8) | data[pos + 15];
                    if (data[pos + 16] != 8) return null;
                    colorType = data[pos + 17];
                }
                else if (type == "IDAT") idat.Write(data, pos + 8, len);
                else if (type == "IEND") break;
                pos += 12 + len;
            }
            int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 0 ? 1 : colorType == 4 ? 2 : 0;
            if (w <= 0 || h <= 0 || bpp == 0) return null;
            idat.Position = 0;
            byte[] raw;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            using (MemoryStream m = new MemoryStream()) { z.CopyTo(m); raw = m.ToArray(); }
            int stride = w * bpp;
            if (raw.Length < h * (stride + 1)) return null;
            byte[] prev = new byte[stride], cur = new byte[stride];
            Texture2D tex = new Texture2D(w, h);
            for (int y = 0; y < h; y++)
            {
                int f = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int p = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + p);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    Color col = bpp >= 3
                        ? new Color(cur[o] / 255f, cur[o + 1] / 255f, cur[o + 2] / 255f, bpp == 4 ? cur[o + 3] / 255f : 1)
                        : new Color(cur[o] / 255f, cur[o] / 255f, cur[o] / 255f, bpp == 2 ? cur[o + 1] / 255f : 1);
                    tex.pixels[(h - 1 - y) * w + x] = col;
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return tex;
        }
        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        internal static byte[] Write(Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            byte[] raw = new byte[h * (w * 4 + 1)];
            for (int y = 0; y < h; y++)
            {
                int row = y * (w * 4 + 1);
                for (int x = 0; x < w; x++)
                {
                    Color c = tex.pixels[(h - 1 - y) * w + x];
                    raw[row + 1 + x * 4] = B(c.r); raw[row + 2 + x * 4] = B(c.g); raw[row + 3 + x * 4] = B(c.b); raw[row + 4 + x * 4] = B(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, 8);
            byte[] ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        private static byte B(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255); }
        private static void Put(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        private static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            Put(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in body) crc = Crc(crc, b);
            byte[] c = new byte[4];
            Put(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
        private static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public Rect rect { get { return textureRect; } }
        internal Sprite(Texture2D tex)
        {
            texture = tex;
            textureRect = new Rect(0, 0, tex.width, tex.height);
        }
        public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot)
        {
            return new Sprite(tex) { textureRect = rect };
        }
    }

    public class Shader : Object
    {
        /// <summary>Any shader name is found; nothing is drawn with it.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            color = source.color;
            name = source.name;
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    /// <summary>A sound clip: only its name is known, nothing is heard.</summary>
    public class AudioClip : Object
    {
        public float length = 1;
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A sprite atlas: a folder of PNG sprites under Resources.</summary>
    public class SpriteAtlas : Object
    {
        private readonly string folder;
        internal SpriteAtlas(string folder) { this.folder = folder; }
        public Sprite GetSprite(string name)
        {
            string file = System.IO.Path.Combine(folder, name + ".png");
            if (!System.IO.File.Exists(file)) return null;
            Texture2D tex = Png.Read(System.IO.File.ReadAllBytes(file));
            return tex == null ? null : new Sprite(tex) { name = name };
        }
    }
}
