// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset. Assets come from files under
// Application.dataPath/Resources (text: TextAsset; images: blank Texture2D/Sprite of the PNG's size; audio: an
// AudioClip placeholder) and from the prefabs the host registered (Host.RegisterPrefab). null when nothing is there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp" };
        static readonly string[] sounds = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var o) && o) return o;
            var prefab = Host.Prefab(path);
            if (prefab != null)
                return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault() : null;
            if (file == null) return null;
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object) && !images.Contains(ext) && !sounds.Contains(ext))
                o = new TextAsset(File.ReadAllBytes(file));
            else if (images.Contains(ext) && (type == typeof(Sprite) || type.IsAssignableFrom(typeof(Texture2D))))
            {
                var b = File.ReadAllBytes(file);
                bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                // Images load blank: a PNG takes its size from header bytes 16 and 20, and any
                // other format becomes 4x4, where Unity imports the real pixels and size.
                var tex = new Texture2D(png ? BE(b, 16) : 4, png ? BE(b, 20) : 4) { name = name };
                o = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (sounds.Contains(ext) && type.IsAssignableFrom(typeof(AudioClip)))
                o = AudioClip.Create(name, 44100, 1, 44100, false);
            else return null;
            o.name = name;
            return cache[(path, type)] = o;
        }
        static int BE(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
