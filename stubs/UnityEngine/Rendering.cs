// Plain stand-in for the Unity engine (no rendering, no audio): Renderer, MeshRenderer, MeshFilter, Mesh,
// Material, Texture, Texture2D, TextureFormat and Rendering.RenderQueue. They hold data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum RenderQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000,
    }
}

namespace UnityEngine
{
    /// <summary>Seen by the main camera or not (Engine frame step 9 sends OnBecameVisible / OnBecameInvisible).</summary>
    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Visible;
        internal bool m_Instanced;
        internal Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>This renderer's own material: the first read copies the shared one, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && !Object.IsNull(m_Material))
                {
                    Material copy = new Material(m_Material);
                    copy.name = m_Material.name + " (Instance)";
                    m_Material = copy;
                    m_Instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_Instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_Instanced = false;
            }
        }

        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_Visible = false;
            m_Instanced = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        /// <summary>The mesh; reading it when there is none creates an empty one.</summary>
        public Mesh mesh
        {
            get
            {
                if (Object.IsNull(m_Mesh))
                {
                    m_Mesh = new Mesh();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];

        public Mesh()
        {
            name = "";
        }

        private static T[] CopyOf<T>(T[] array)
        {
            return array == null ? new T[0] : (T[])array.Clone();
        }

        public Vector3[] vertices
        {
            get { return CopyOf(m_Vertices); }
            set { m_Vertices = CopyOf(value); }
        }

        public Vector2[] uv
        {
            get { return CopyOf(m_Uv); }
            set { m_Uv = CopyOf(value); }
        }

        public Color[] colors
        {
            get { return CopyOf(m_Colors); }
            set { m_Colors = CopyOf(value); }
        }

        public int[] triangles
        {
            get { return CopyOf(m_Triangles); }
            // Indices are stored without being checked against the vertex count, whereas Unity
            // rejects triangles that point past the end of the vertex array.
            set { m_Triangles = CopyOf(value); }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
        }

        /// <summary>Does nothing: nothing reads bounds.</summary>
        public void RecalculateBounds()
        {
        }

        /// <summary>Does nothing: nothing reads normals.</summary>
        public void RecalculateNormals()
        {
        }
    }

    /// <summary>Named colour and float properties; unknown colours read as white, unknown floats as 0.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>
        /// The string becomes only the material's name here, whereas Unity's Material(string)
        /// constructor takes shader source text.
        /// </summary>
        public Material(string name)
        {
            this.name = name ?? "";
        }

        /// <summary>A copy of source's name and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.m_Colors)
            {
                m_Colors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, float> p in source.m_Floats)
            {
                m_Floats[p.Key] = p.Value;
            }
            mainTexture = source.mainTexture;
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture { get; set; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture : Object
    {
    }

    /// <summary>Holds nothing: ReadPixels and Apply do nothing.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }
}
