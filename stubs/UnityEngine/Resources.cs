// Stand-in for the Unity engine (UnityEngine): Resources and the asset types. A TextAsset is read
// from <program folder>/Resources/<path>.<any extension> (null when there is no such file). No art
// or sound ships, so any other asset (Sprite, AudioClip, Font, ...) is a blank placeholder named
// after the path. Loading the same path twice gives the same object, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> s_Loaded = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (s_Loaded.TryGetValue((systemTypeInstance, path), out asset))
                return asset;
            if (systemTypeInstance == typeof(TextAsset))
                asset = LoadText(path);
            else if (systemTypeInstance == typeof(Sprite))
                asset = Sprite.CreatePlaceholder(path);
            else if (!typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(GameObject)
                     && typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
                     && systemTypeInstance.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.name = path;
            }
            if (asset != null)
                s_Loaded[(systemTypeInstance, path)] = asset;
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
                return null;
            string[] found = Directory.GetFiles(folder, Path.GetFileName(file) + ".*");
            if (found.Length == 0)
                return null;
            Array.Sort(found, StringComparer.Ordinal);
            return new TextAsset(Path.GetFileName(file), File.ReadAllBytes(found[0]));
        }

        // Every live GameObject or component of the type, inactive ones and prefabs included.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in FindAll(typeof(T)))
                result.Add((T)o);
            return result.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return FindAll(type).ToArray();
        }

        private static List<Object> FindAll(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.m_EngineComponents)
                {
                    if (type.IsInstanceOfType(c))
                        result.Add(c);
                }
            }
            return result;
        }

        internal static void EngineReset()
        {
            s_Loaded.Clear();
        }
    }

    public sealed class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        // UTF-8 (a byte-order mark is dropped).
        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); }
        }
    }

    public sealed class Sprite : Object
    {
        private Rect m_Rect;

        private Sprite()
        {
        }

        // The sprite's pixel area in its texture.
        public Rect rect
        {
            get { return m_Rect; }
        }

        // Stand-in only: a blank 100x100 sprite, as the host gives where the game expects art.
        public static Sprite CreatePlaceholder(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            sprite.m_Rect = new Rect(0f, 0f, 100f, 100f);
            return sprite;
        }
    }

    public sealed class Font : Object
    {
        private Font()
        {
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }
    }

    public sealed class Shader : Object
    {
        private Shader()
        {
        }
    }

    public class Material : Object
    {
        private readonly Shader m_Shader;

        public Material(Shader shader)
        {
            m_Shader = shader;
        }
    }
}
