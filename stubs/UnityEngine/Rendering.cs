// Plain stand-in for the Unity engine (no rendering, no audio): Renderer, MeshRenderer, MeshFilter, Mesh,
// Material, Texture, Texture2D, TextureFormat and Rendering.RenderQueue. They hold data; nothing is drawn.
using System;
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

        public Material[] sharedMaterials
        {
            get { return Object.IsNull(m_Material) ? new Material[0] : new[] { m_Material }; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public bool isVisible
        {
            get { return m_Visible; }
        }

        public int sortingOrder { get; set; }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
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

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];

        public Mesh()
        {
            name = "";
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_Uv = (Vector2[])m_Uv.Clone();
            m.m_Colors = (Color[])m_Colors.Clone();
            m.m_Triangles = (int[])m_Triangles.Clone();
            m.bounds = bounds;
            return m;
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

        public Vector3[] normals
        {
            get { return CopyOf(m_Normals); }
            set { m_Normals = CopyOf(value); }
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
            set { m_Triangles = CopyOf(value); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
        }

        public void Clear(bool keepVertexLayout)
        {
            Clear();
        }

        public void MarkDynamic()
        {
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                lo = Vector3.Min(lo, v);
                hi = Vector3.Max(hi, v);
            }
            Bounds b = new Bounds();
            b.SetMinMax(lo, hi);
            bounds = b;
        }

        /// <summary>Each vertex normal is the normalized sum of the normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                if (a < 0 || b < 0 || c < 0 || a >= normals.Length || b >= normals.Length || c >= normals.Length)
                {
                    continue;
                }
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = normals[i].normalized;
            }
            m_Normals = normals;
        }
    }

    /// <summary>Named colour, float and texture properties; unknown colours read as white, unknown floats as 0.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(string name)
        {
            this.name = name ?? "";
            renderQueue = (int)Rendering.RenderQueue.Geometry;
        }

        /// <summary>A copy of source's name and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (KeyValuePair<string, Color> p in source.m_Colors)
            {
                m_Colors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, float> p in source.m_Floats)
            {
                m_Floats[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, Texture> p in source.m_Textures)
            {
                m_Textures[p.Key] = p.Value;
            }
            renderQueue = source.renderQueue;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public int renderQueue { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return propertyName != null && (m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName));
        }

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

        public int GetInt(string propertyName)
        {
            return (int)GetFloat(propertyName);
        }

        public void SetInt(string propertyName, int value)
        {
            SetFloat(propertyName, value);
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Size only: ReadPixels and Apply do nothing.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            format = TextureFormat.RGBA32;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }
}
