// Engine stand-in: cameras (projection math only), renderers, materials, textures, meshes, text
// meshes, fonts, sprites, particles, canvas and gizmos. Nothing is drawn.
// Written for this project (no Unity code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        private float m_aspect = -1f;

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; }
            set { m_aspect = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.AllComponents<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        private float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeightAt(local.z);
            float w = h * aspect;
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float h = HalfHeightAt(viewport.z);
            float w = h * aspect;
            Vector3 local = new Vector3((viewport.x - 0.5f) * 2f * w, (viewport.y - 0.5f) * 2f * h, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 viewport)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    // The camera's view volume as six planes facing inwards, and a box test against them.
    public static class GeometryUtility
    {
        // left, right, bottom, top, near, far: three corners of each, by corner index (x | y << 1 | far << 2)
        private static readonly int[] s_faces = { 0, 2, 4, 1, 3, 5, 0, 1, 4, 2, 3, 6, 0, 1, 2, 4, 5, 6 };

        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = camera.ViewportToWorldPoint(new Vector3(i & 1, (i >> 1) & 1, (i & 4) == 0 ? camera.nearClipPlane : camera.farClipPlane));
            Vector3 inside = (c[0] + c[7]) * 0.5f;
            Plane[] planes = new Plane[6];
            for (int i = 0; i < 6; i++)
            {
                Vector3 a = c[s_faces[i * 3]], b = c[s_faces[i * 3 + 1]], d = c[s_faces[i * 3 + 2]];
                planes[i] = new Plane(a, b, d);
                if (planes[i].GetDistanceToPoint(inside) < 0f) planes[i] = new Plane(a, d, b);
            }
            return planes;
        }

        // True unless the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                float reach = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (p.GetDistanceToPoint(bounds.center) < -reach) return false;
            }
            return true;
        }
    }

    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_sharedMaterial;
        private bool m_instanced;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; m_instanced = false; }
        }

        // The first access makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    m_sharedMaterial = m_sharedMaterial == null ? new Material(Shader.Find("Diffuse")) : new Material(m_sharedMaterial);
                    m_sharedMaterial.name += " (Instance)";
                    m_instanced = true;
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; m_instanced = true; }
        }

        internal override void OnCloned() { m_instanced = false; }

        protected virtual Bounds LocalBounds()
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds { get { return TransformBounds(transform, LocalBounds()); } }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Bounds result = new Bounds(t.TransformPoint(local.min), Vector3.zero);
            for (int i = 0; i < 8; i++)
                result.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
            return result;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen;
        public Mesh sharedMesh;
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        protected override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public int renderQueue = 2000;

        public static Shader Find(string name)
        {
            Shader s;
            // Any name yields a shader here, created on first request. Unity returns null for a
            // shader it cannot find.
            if (!s_shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                s_shaders[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        private int m_renderQueue = -1;
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_renderQueue = source.m_renderQueue;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            foreach (KeyValuePair<string, Color> e in source.m_colors) m_colors[e.Key] = e.Value;
            foreach (KeyValuePair<string, Texture> e in source.m_textures) m_textures[e.Key] = e.Value;
        }

        [Obsolete("Creating materials from shader source is deprecated")]
        public Material(string contents) : this(new Shader { name = contents.Contains("\"") ? contents.Split('"')[1] : "Custom" }) { }

        internal override Object CloneAsset() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_renderQueue = value; }
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
    }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width { get { return m_width; } set { m_width = value; } }
        public int height { get { return m_height; } set { m_height = value; } }
        public float mipMapBias;
        public int anisoLevel = 1;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] m_pixels;
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            this.format = format;
        }

        private Color[] Pixels
        {
            get
            {
                if (m_pixels == null || m_pixels.Length != m_width * m_height)
                {
                    m_pixels = new Color[m_width * m_height];
                    for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white;
                }
                return m_pixels;
            }
        }

        public void SetPixel(int x, int y, Color color) { Pixels[y * m_width + x] = color; }
        /// <summary>
        /// The coordinates are not range checked here. An x past the width reads into the next row,
        /// and a y out of range throws. Unity clamps or repeats the coordinates according to
        /// wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return Pixels[y * m_width + x]; }
        public void Apply() { }

        public bool Resize(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = null;
            return true;
        }

        // Reads the size from a PNG or JPEG header; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            Resize(w, h);
            format = TextureFormat.RGBA32;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return m_vertices; }
            set { m_vertices = value; RecalculateBounds(); }
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[m_vertices.Length];
            // Every normal becomes Vector3.back whatever the triangles are. Unity derives the
            // normals from the triangles.
            for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.back;
        }
    }

    public sealed class Font : Object
    {
        public Material material;

        public Font(string name)
        {
            this.name = name;
            material = new Material(Shader.Find("GUI/Text Shader")) { name = name + " Material" };
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public sealed class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // This stub keeps neither the pivot nor the texture itself. Unity's sprite keeps both.
            return new Sprite { rect = rect, name = texture != null ? texture.name : "Sprite" };
        }
    }

    public sealed class TextAsset : Object
    {
        internal string m_text = string.Empty;
        public string text { get { return m_text; } }
        public TextAsset(string text) { m_text = text; }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
            Engine.Effect("particles play on " + gameObject.name);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
