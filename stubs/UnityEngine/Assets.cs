// Stand-in for the Unity engine's assets: textures (with real PNG reading and writing, done by StbImageSharp and
// StbImageWriteSharp), sprites, materials, shaders, sound clips, physics materials and sprite atlases. Nothing is drawn.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>RGBA bytes, rows bottom-up as in the engine.</summary>
        [NonSerialized] internal byte[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }
        internal void Resize(int w, int h, byte[] p) { width = w; height = h; pixels = p; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>Replaces the texture with the image's size and pixels; false (the texture left) if the bytes are no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null) return false;
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (InvalidOperationException) { return false; }
            tex.Resize(image.Width, image.Height, Flip(image.Data, image.Width, image.Height));
            return true;
        }
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            MemoryStream png = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Flip(tex.pixels, tex.width, tex.height), tex.width, tex.height,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }
        /// <summary>An image file (PNG, JPEG, ...) as a new texture; null if the bytes are no image.</summary>
        internal static Texture2D Read(byte[] data)
        {
            Texture2D tex = new Texture2D(0, 0);
            return tex.LoadImage(data) ? tex : null;
        }
        /// <summary>The rows in reverse order: stb's top-down rows to the engine's bottom-up ones, and back.</summary>
        private static byte[] Flip(byte[] rgba, int w, int h)
        {
            byte[] flipped = new byte[rgba.Length];
            for (int y = 0; y < h; y++) Array.Copy(rgba, y * w * 4, flipped, (h - 1 - y) * w * 4, w * 4);
            return flipped;
        }
    }

    public class Sprite : Object
    {
        public Rect textureRect { get; private set; }
        internal Sprite(Texture2D tex) { textureRect = new Rect(0, 0, tex.width, tex.height); }
    }

    public class Shader : Object
    {
        /// <summary>Any shader name is found; nothing is drawn with it.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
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
            Texture2D tex = ImageConversion.Read(System.IO.File.ReadAllBytes(file));
            return tex == null ? null : new Sprite(tex) { name = name };
        }
    }
}
