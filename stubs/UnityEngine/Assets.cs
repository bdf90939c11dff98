// Stand-ins for Unity's assets: Texture2D keeps its bytes and reads a PNG's or JPEG's size, Sprite
// keeps its texture and rect, AudioClip takes its length from a WAV or MP3 header, TextAsset holds
// text, and Resources.Load reads Resources/<path>.json|.txt or the file, else a blank placeholder
// named after the path (missing art).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        public byte[] bytes { get; internal set; } = new byte[0];

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the bytes and reads the size from a PNG or JPEG header.</summary>
        public bool LoadImage(byte[] data)
        {
            bytes = data ?? new byte[0];
            if (!ReadSize(bytes, out int w, out int h)) return false;
            width = w;
            height = h;
            return true;
        }

        public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }

        internal static bool ReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return true;
            }
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    byte marker = b[i + 1];
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6];
                        w = (b[i + 7] << 8) | b[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Keeps the pivot as passed to Create, normalized, unlike Unity, which gives the pivot in
        /// pixels.
        /// </summary>
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
            bool text = ext == ".json" || ext == ".txt";
            if (type == typeof(TextAsset) || (type == typeof(Object) && text))
                return file != null && text ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            if (type == typeof(Sprite))
            {
                var tex = (Texture2D)Load(path, typeof(Texture2D));
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                var tex = new Texture2D(1, 1) { name = path };
                if (file != null) tex.LoadImage(File.ReadAllBytes(file));
                return tex;
            }
            // A missing file still gives a silent clip here, and a missing texture or sprite a
            // blank 1x1 one, unlike Unity, which returns null when nothing is at the path; loading
            // an untyped non-text file also gives an AudioClip.
            if (type == typeof(AudioClip) || type == typeof(Object))
            {
                AudioClip clip = file != null ? AudioClip.FromBytes(File.ReadAllBytes(file), path) : null;
                return clip ?? AudioClip.Create(path, 44100, 1, 44100, false);
            }
            return null;
        }

        /// <summary>
        /// Does nothing and returns nothing, unlike Unity, which unloads unreferenced assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
