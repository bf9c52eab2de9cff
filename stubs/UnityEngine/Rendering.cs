// Stand-in for the Unity engine's rendering types (not Unity itself): cameras, lights, renderers, materials,
// shaders, textures, sprites, meshes and fonts keep their values and draw nothing. Camera projection math is real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();
        public static Camera main { get { return s_Enabled.FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
        internal override void InternalEnabled(bool on) { if (on) s_Enabled.Add(this); else s_Enabled.Remove(this); }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
        /// <summary>
        /// aspect stays 16:9 unless set and never follows the screen or rect. Unity computes it
        /// from the camera's pixel rect until it is assigned.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;

        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; }
        }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = position.z;
            var near = inv.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, -1f));
            var far = inv.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 1f));
            var dir = (far - near).normalized;
            var origin = orthographic ? near : transform.position;
            float along = Vector3.Dot(dir, transform.forward);
            float dist = orthographic ? z - nearClipPlane : (along == 0f ? z : z / along);
            return origin + dir * dist;
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { var r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            var a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var b = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        /// <summary>Like Unity: the first read makes the renderer's own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
                // The copy keeps the source material's name. Unity names a renderer's own copy
                // with an " (Instance)" suffix.
                if (!m_Owned.Contains(0)) { m_Materials[0] = m_Materials[0] != null ? new Material(m_Materials[0]) : new Material((Shader)null); m_Owned.Add(0); }
                return m_Materials[0];
            }
            set { sharedMaterial = value; m_Owned.Add(0); }
        }
        readonly HashSet<int> m_Owned = new HashSet<int>();
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (!m_Owned.Contains(i)) { m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : null; m_Owned.Add(i); }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); for (int i = 0; i < m_Materials.Length; i++) m_Owned.Add(i); }
        }
        /// <summary>
        /// The box is the transform's position and lossy scale, not the drawn mesh. Unity's
        /// renderer bounds enclose the mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
    public sealed class LineRenderer : Renderer
    {
        // A new LineRenderer has two points, as in Unity.
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// mesh returns the same object as sharedMesh when one is set. Unity's mesh getter first
        /// gives the filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
            foreach (var k in source.m_Keywords) m_Keywords.Add(k);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        static string N(int id) { return Shader.NameOf(id); }
        T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out var v) && v is T t ? t : fallback; }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_scale"] = value; }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
    }

    public sealed class Shader : Object
    {
        static readonly List<string> s_Ids = new List<string>();
        /// <summary>
        /// Each call returns a new shader, even for a name that matches no shader, so two Finds of
        /// one name are never equal. Unity returns the same shader, or null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        internal static string NameOf(int id) { return id >= 0 && id < s_Ids.Count ? s_Ids[id] : "#" + id; }
        /// <summary>
        /// This is true for every shader. Unity answers for the hardware the game runs on.
        /// </summary>
        public bool isSupported { get { return true; } }
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    /// <summary>A texture holds its pixels in memory (a blank white one unless set).</summary>
    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }
        public TextureFormat format { get; private set; }
        /// <summary>
        /// This is always 1, even when the texture was created with mipmaps. Unity reports the full
        /// mip chain.
        /// </summary>
        public int mipmapCount { get { return 1; } }
        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = Enumerable.Repeat(Color.white, Math.Max(0, w * h)).ToArray(); return true; }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() { return true; }
        public void Release() { }
    }
    public sealed class MovieTexture : Texture
    {
        public AudioClip audioClip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" };
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Every normal is a zero vector. Unity computes normals from the triangles and vertices.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
    }
    public enum TextAnchor { MiddleCenter = 4 }
    /// <summary>3D text: keeps what it is told to show.</summary>
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
        public override string ToString() { return m_Text; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum AmbientMode { Skybox = 0, Flat = 3 }
    public enum RenderQueue { Transparent = 3000 }
    public enum BlendMode { Zero, One, OneMinusSrcAlpha = 10 }
}
