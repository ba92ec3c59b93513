// Stand-in for the Unity engine's Resources and the assets it loads: files under the running program's Resources/ folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load<TextAsset>(path);

        // the file of that path, whatever its extension; null where there is none
        public static T Load<T>(string path) where T : Object, new()
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                var asset = new T { name = Path.GetFileNameWithoutExtension(file) };
                if (asset is TextAsset text) text.text = File.ReadAllText(file);
                return asset;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }
}
