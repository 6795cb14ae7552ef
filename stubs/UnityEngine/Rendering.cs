// Stand-in for Unity's rendering objects (the Unity engine is not here): cameras, lights, materials,
// shaders, textures, sprites, meshes and renderers keep their settings and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RFloat = 14, ARGBFloat = 11, DefaultHDR = 9 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color[Math.Max(0, width * height)];
        }
        public Texture2D() : this(1, 1) { }
        public TextureFormat format { get; private set; }
        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, and wrapMode is ignored;
        /// Unity clamps or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Copies nothing in this stub; in Unity, ReadPixels reads from the active render target
        /// into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Gives the same bytes as EncodeToPNG (the width and height, then raw RGBA pixels), not
        /// the JPEG data Unity produces.
        /// </summary>
        public byte[] EncodeToJPG() { return ImageConversion.EncodeToPNG(this); }
        public bool LoadImage(byte[] data) { return ImageConversion.LoadImage(this, data); }
        /// <summary>
        /// Always writes four bytes per pixel in RGBA order, whatever format the texture was made
        /// with; Unity returns the bytes in the texture's own format.
        /// </summary>
        public byte[] GetRawTextureData() { var b = new byte[pixels.Length * 4]; for (int i = 0; i < pixels.Length; i++) { Color32 c = pixels[i]; b[i * 4] = c.r; b[i * 4 + 1] = c.g; b[i * 4 + 2] = c.b; b[i * 4 + 3] = c.a; } return b; }
        public void LoadRawTextureData(byte[] data) { for (int i = 0; i < pixels.Length && i * 4 + 3 < data.Length; i++) pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]); }
    }

    public static class ImageConversion
    {
        /// <summary>No image codec here: the raw pixels with their size stand for the encoded image.</summary>
        public static byte[] EncodeToPNG(Texture2D tex)
        {
            var raw = tex.GetRawTextureData();
            var b = new byte[8 + raw.Length];
            BitConverter.GetBytes(tex.width).CopyTo(b, 0);
            BitConverter.GetBytes(tex.height).CopyTo(b, 4);
            raw.CopyTo(b, 8);
            return b;
        }

        /// <summary>
        /// Only the layout EncodeToPNG writes here is accepted: two 32-bit sizes, then exactly
        /// width times height times four bytes, else false. Unity decodes real PNG or JPG data.
        /// </summary>
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            int w = BitConverter.ToInt32(data, 0), h = BitConverter.ToInt32(data, 4);
            if (w <= 0 || h <= 0 || (long)w * h * 4 != data.Length - 8) return false;
            tex.Resize(w, h);
            var raw = new byte[data.Length - 8];
            Array.Copy(data, 8, raw, 0, raw.Length);
            tex.LoadRawTextureData(raw);
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool useDynamicScale { get; set; }
        public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }
        public static RenderTexture active { get; set; }
        bool created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
    }

    public struct RenderBuffer { }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit }; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        /// <summary>
        /// Always returns a new shader, even for a name no shader has; Unity's Shader.Find returns
        /// null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int id, Vector4 value) { globals[id] = value; }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }

    /// <summary>Named properties of a material or a property block.</summary>
    public class PropertySheet
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        internal T Get<T>(int id, T fallback) { return values.TryGetValue(id, out var v) && v is T t ? t : fallback; }
        internal void Set(int id, object value) { values[id] = value; }
    }

    public class Material : Object
    {
        readonly PropertySheet props = new PropertySheet();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            foreach (var p in source.props.values) props.values[p.Key] = p.Value;
            keywords.UnionWith(source.keywords);
            renderQueue = source.renderQueue;
            name = source.name;
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        /// <summary>
        /// True here only after a value was set under that name; in Unity it tells whether the
        /// material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) { return props.values.ContainsKey(Shader.PropertyToID(name)); }
        public bool HasProperty(int id) { return props.values.ContainsKey(id); }
        public void SetColor(string name, Color c) { props.Set(Shader.PropertyToID(name), c); }
        public void SetColor(int id, Color c) { props.Set(id, c); }
        public Color GetColor(string name) { return props.Get(Shader.PropertyToID(name), Color.white); }
        public Color GetColor(int id) { return props.Get(id, Color.white); }
        public void SetFloat(string name, float v) { props.Set(Shader.PropertyToID(name), v); }
        public void SetFloat(int id, float v) { props.Set(id, v); }
        public float GetFloat(string name) { return props.Get(Shader.PropertyToID(name), 0f); }
        public float GetFloat(int id) { return props.Get(id, 0f); }
        public void SetInt(string name, int v) { props.Set(Shader.PropertyToID(name), (float)v); }
        public void SetTexture(string name, Texture t) { props.Set(Shader.PropertyToID(name), t); }
        public void SetTexture(int id, Texture t) { props.Set(id, t); }
        public Texture GetTexture(string name) { return props.Get<Texture>(Shader.PropertyToID(name), null); }
        public Texture GetTexture(int id) { return props.Get<Texture>(id, null); }
        public void SetTextureOffset(string name, Vector2 v) { props.Set(Shader.PropertyToID(name + "_ST_offset"), v); }
        public Vector2 GetTextureOffset(string name) { return props.Get(Shader.PropertyToID(name + "_ST_offset"), Vector2.zero); }
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public void SetPass(int pass) { }
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        public void SetOverrideTag(string tag, string val) { tags[tag] = val; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly PropertySheet props = new PropertySheet();
        public void SetColor(string name, Color c) { props.Set(Shader.PropertyToID(name), c); }
        public void SetColor(int id, Color c) { props.Set(id, c); }
        public Color GetColor(string name) { return props.Get(Shader.PropertyToID(name), Color.white); }
        public void SetFloat(string name, float v) { props.Set(Shader.PropertyToID(name), v); }
        public void SetFloat(int id, float v) { props.Set(id, v); }
        public float GetFloat(string name) { return props.Get(Shader.PropertyToID(name), 0f); }
        public void SetTexture(string name, Texture t) { props.Set(Shader.PropertyToID(name), t); }
        public void SetTexture(int id, Texture t) { props.Set(id, t); }
        public void Clear() { props.values.Clear(); }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
        public int fontSize { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c; return null; } }
        public static Camera current { get { return null; } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get; set; } = 16f / 9f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), n = nearClipPlane, fa = farClipPlane;
                var m = new Matrix4x4();
                m[0, 0] = f / aspect; m[1, 1] = f; m[2, 2] = -(fa + n) / (fa - n); m[2, 3] = -2f * fa * n / (fa - n); m[3, 2] = -1f;
                return m;
            }
            // An assigned matrix is discarded, so the getter keeps deriving one from fieldOfView,
            // aspect and the clip planes; in Unity setting it gives the camera a custom
            // projection.
            set { }
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 clip = projectionMatrix * new Vector4(local.x, local.y, local.z, 1);
            float w = clip.w == 0 ? 1e-6f : clip.w;
            Rect r = pixelRect;
            return new Vector3(r.x + (clip.x / w + 1) / 2 * r.width, r.y + (clip.y / w + 1) / 2 * r.height, -local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = 2f * p.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), w = h * aspect;
            return transform.TransformPoint(new Vector3((p.x - 0.5f) * w, (p.y - 0.5f) * h, p.z));
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { Rect r = pixelRect; return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z)); }
        public Ray ScreenPointToRay(Vector3 p) { Vector3 o = transform.position; return new Ray(o, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - o); }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool allowDynamicResolution { get; set; }
        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Directional;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        /// <summary>
        /// Returns the shared material itself here; in Unity the first read of material makes a
        /// copy for this renderer, so its changes do not reach other renderers.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
        public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
        /// <summary>
        /// Always a zero-size box at the transform's position here; Unity gives the world-space box
        /// around what the renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        MaterialPropertyBlock block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool loop { get; set; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        /// <summary>
        /// mergeSubMeshes is ignored, and the inputs' normals and colors are not carried over;
        /// Unity's CombineMeshes combines those vertex attributes too.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var tris = new List<int>(); var uvs = new List<Vector2>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = verts.Count;
                foreach (var v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                foreach (var t in ci.mesh.triangles) tris.Add(start + t);
                uvs.AddRange(ci.mesh.uv);
            }
            vertices = verts.ToArray(); triangles = tris.ToArray(); uv = uvs.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public static class GL
    {
        public const int LINES = 1, LINE_STRIP = 2, TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here; Unity's Blit draws the source into dest, through the material when
        /// one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        static int level;
    }

    [Serializable]
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0) return i;
            // An unknown name gets the next free layer from 8 up on first ask here, so -1 comes
            // only after more than 24 such names; Unity returns -1 for any layer name that is not
            // defined.
            if (!extra.TryGetValue(layerName, out int l)) extra[layerName] = l = 8 + extra.Count;
            return l < 32 ? l : -1;
        }
        static readonly Dictionary<string, int> extra = new Dictionary<string, int>();
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum CullMode { Off = 0, Front = 1, Back = 2 }
}
