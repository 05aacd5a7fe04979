// Plain stand-in for the Unity engine (no rendering, no audio): Resources.Load of text assets, read
// from the folder Engine.ResourcesPath, and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
            m_Text = new UTF8Encoding(false).GetString(bytes);
            if (m_Text.Length > 0 && m_Text[0] == '\uFEFF')
            {
                m_Text = m_Text.Substring(1);
            }
        }

        public string text
        {
            get { return m_Text; }
        }

        public byte[] bytes
        {
            get { return (byte[])m_Bytes.Clone(); }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    public static class Resources
    {
        private static readonly string[] Extensions = { ".xml", ".txt", ".json", ".bytes" };

        /// <summary>A TextAsset read from Engine.ResourcesPath/path + .xml, .txt, .json or .bytes; null if missing.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string root = Engine.ResourcesPath ?? "";
            foreach (string ext in Extensions)
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}
