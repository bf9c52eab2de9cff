// Stand-in for the Unity engine's rendering types (not Unity itself): cameras, lights, renderers, materials,
// shaders, textures, sprites, meshes and fonts keep their values and draw nothing. Camera projection math is real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();
        public static Camera main { get { return s_Enabled.FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
        public static Camera current { get { return s_Enabled.FirstOrDefault(c => c && c.isActiveAndEnabled); } }
        public static Camera[] allCameras { get { return s_Enabled.Where(c => c && c.isActiveAndEnabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        internal override void InternalEnabled(bool on) { if (on) s_Enabled.Add(this); else s_Enabled.Remove(this); }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get; set; } = 16f / 9f;
        public void ResetAspect() { aspect = (float)pixelWidth / pixelHeight; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; }
        public bool hdr { get { return allowHDR; } set { allowHDR = value; } }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public TransparencySortMode transparencySortMode { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        public int targetDisplay { get; set; }
        public Vector3 velocity { get { return Vector3.zero; } }
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }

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
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var r = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { var r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            var a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var b = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public enum LightType { Spot, Directional, Point, Area, Rectangle = 3, Disc }
    public enum LightShadows { None, Hard, Soft }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public LightRenderMode renderMode { get; set; }
        public int cullingMask { get; set; } = -1;
        public Texture cookie { get; set; }
        public Flare flare { get; set; }
        public float colorTemperature { get; set; } = 6570f;
    }
    public sealed class Flare : Object { }
    public sealed class LensFlare : Behaviour { public float brightness { get; set; } = 1f; public Color color { get; set; } = Color.white; public Flare flare { get; set; } }
    public sealed class Skybox : Behaviour { public Material material { get; set; } }
    public sealed class Projector : Behaviour { public Material material { get; set; } public float orthographicSize { get; set; } = 10f; public float fieldOfView { get; set; } = 30f; }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        /// <summary>Like Unity: the first read makes the renderer's own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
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
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public int lightmapIndex { get; set; } = -1;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public float GetFloat(string name) { return m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void Clear() { m_Values.Clear(); }
    }
    public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        public float GetBlendShapeWeight(int index) { return m_Weights.TryGetValue(index, out var w) ? w : 0f; }
        public void SetBlendShapeWeight(int index, float value) { m_Weights[index] = value; }
        public void BakeMesh(Mesh mesh) { }
    }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public enum LineAlignment { View, Local, TransformZ = 1 }
    public sealed class LineRenderer : Renderer
    {
        // A new LineRenderer has two points, as in Unity.
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };
        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length)); return m_Positions.Length; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
        public void Clear() { }
    }
    public sealed class BillboardRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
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
        public Material(string contents) { name = "Material"; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public int passCount { get { return 1; } }
        public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords.Clear(); foreach (var k in value) m_Keywords.Add(k); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        static string N(int id) { return Shader.NameOf(id); }
        T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out var v) && v is T t ? t : fallback; }
        public bool HasProperty(string name) { return true; }
        public bool HasProperty(int id) { return true; }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(N(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(N(id)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int id, int value) { SetFloat(N(id), value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int id) { return GetInt(N(id)); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetColor(int id, Color value) { SetColor(N(id), value); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public Color GetColor(int id) { return GetColor(N(id)); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetVector(int id, Vector4 value) { SetVector(N(id), value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Vector4 GetVector(int id) { return GetVector(N(id)); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(N(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int id) { return GetTexture(N(id)); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void SetFloatArray(string name, float[] values) { m_Props[name] = values; }
        public void SetMatrix(string name, Matrix4x4 value) { m_Props[name] = value; }
        public void SetPass(int pass) { }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_Props) m_Props[kv.Key] = kv.Value; }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in end.m_Props)
                if (kv.Value is float f) SetFloat(kv.Key, Mathf.Lerp(start.GetFloat(kv.Key), f, t));
                else if (kv.Value is Color c) SetColor(kv.Key, Color.Lerp(start.GetColor(kv.Key), c, t));
        }
    }

    public sealed class Shader : Object
    {
        static readonly List<string> s_Ids = new List<string>();
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            int i = s_Ids.IndexOf(name);
            if (i < 0) { s_Ids.Add(name); i = s_Ids.Count - 1; }
            return i;
        }
        internal static string NameOf(int id) { return id >= 0 && id < s_Ids.Count ? s_Ids[id] : "#" + id; }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
        public static int globalMaximumLOD { get; set; }
        public int renderQueue { get { return 2000; } }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11, RGHalf = 13, RHalf = 15, R8 = 16, DefaultHDR = 9 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }
    /// <summary>A texture holds its pixels in memory (a blank white one unless set).</summary>
    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); return t; } }
        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = Enumerable.Repeat(Color.white, Math.Max(0, w * h)).ToArray(); return true; }
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); return m_Pixels[y * width + x]; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public Color32[] GetPixels32() { return m_Pixels.Select(c => (Color32)c).ToArray(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
        public byte[] EncodeToJPG(int quality) { return new byte[0]; }
    }
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool IsCreated() { return true; }
        public bool Create() { return true; }
        public void Release() { }
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
    public sealed class MovieTexture : Texture
    {
        public AudioClip audioClip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public bool isReadyToPlay { get { return true; } }
        public float duration { get; set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
    public sealed class Cubemap : Texture { }
    public sealed class WebCamTexture : Texture { public void Play() { } public void Stop() { } public bool isPlaying { get { return false; } } }

    public enum SpriteMeshType { FullRect, Tight }
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Vector2[] uv { get { return new Vector2[0]; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s;
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public int blendShapeCount { get { return 0; } }
        public Bounds bounds { get; set; }
        public bool isReadable { get { return true; } }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
        public void RecalculateTangents() { tangents = new Vector4[vertices.Length]; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
        public void SetTriangles(List<int> tris, int submesh) { triangles = tris.ToArray(); }
        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public void CombineMeshes(CombineInstance[] combine) { }
        public string GetBlendShapeName(int shapeIndex) { return ""; }
        public int GetBlendShapeIndex(string blendShapeName) { return -1; }
    }
    public struct CombineInstance { public Mesh mesh { get; set; } public Matrix4x4 transform { get; set; } public int subMeshIndex { get; set; } }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public struct CharacterInfo { public int index; public int advance; public int size; public FontStyle style; }
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 16; } }
        public int lineHeight { get { return 16; } }
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal) { info = new CharacterInfo { index = ch, advance = size > 0 ? size / 2 : 8, size = size, style = style }; return true; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
        public static event Action<Font> textureRebuilt;
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    /// <summary>3D text: keeps what it is told to show.</summary>
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; m_Text = System.Text.Encoding.UTF8.GetString(m_Bytes); }
        public string text { get { return m_Text; } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return m_Text; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode { get; set; }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        public Color Evaluate(float time)
        {
            Color c = Sample(colorKeys.Select(k => new KeyValuePair<float, Color>(k.time, k.color)).ToArray(), time);
            var a = Sample(alphaKeys.Select(k => new KeyValuePair<float, Color>(k.time, new Color(k.alpha, 0, 0))).ToArray(), time);
            c.a = a.r;
            return c;
        }
        static Color Sample(KeyValuePair<float, Color>[] keys, float t)
        {
            if (keys.Length == 0) return Color.white;
            var sorted = keys.OrderBy(k => k.Key).ToArray();
            if (t <= sorted[0].Key) return sorted[0].Value;
            for (int i = 1; i < sorted.Length; i++)
                if (t <= sorted[i].Key) return Color.Lerp(sorted[i - 1].Value, sorted[i].Value, Mathf.InverseLerp(sorted[i - 1].Key, sorted[i].Key, t));
            return sorted[sorted.Length - 1].Value;
        }
    }
    public enum GradientMode { Blend, Fixed }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static bool sRGBWrite { get; set; }
    }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeImageEffects = 18, AfterImageEffects = 17, AfterEverything = 20 }
    public sealed class CommandBuffer
    {
        public string name { get; set; }
        public void Clear() { }
        public void Blit(Texture source, RenderTargetIdentifier dest) { }
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) { }
    }
    public struct RenderTargetIdentifier
    {
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(); }
    }
}
