// Plain stand-in for the Unity engine (no rendering, no audio): Resources.Load of text assets, read
// from the folder Engine.ResourcesPath, and TextAsset.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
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
    }

    public static class Resources
    {
        /// <summary>A TextAsset read from Engine.ResourcesPath/path.xml; null if missing or T cannot hold a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Engine.ResourcesPath, path + ".xml");
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file))
            {
                return null;
            }
            return (T)(Object)new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }
    }
}
