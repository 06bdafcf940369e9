// Stand-in for the Unity engine's Material and Shader: a shader name and the material's properties kept by id (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// This is a fixed 2000 in this stub, whereas Unity reads a shader's queue from that
        /// shader's own tags.
        /// </summary>
        public int renderQueue => 2000;

        // Shaders are blank art here: every name finds a placeholder shader of that name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity's Shader.Find returns null when no shader has the name. Here an unknown name
            // instead creates a placeholder and caches it, so later calls return the same
            // instance.
            if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        static readonly int s_Color = Shader.PropertyToID("_Color");
        static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        readonly Dictionary<int, Vector2> m_Offsets = new Dictionary<int, Vector2>();
        readonly Dictionary<int, Vector2> m_Scales = new Dictionary<int, Vector2>();
        int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            m_Values = new Dictionary<int, object>(source.m_Values);
            m_Offsets = new Dictionary<int, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<int, Vector2>(source.m_Scales);
        }

        public Shader shader { get; set; }

        // -1 means the shader's own queue.
        public int renderQueue
        {
            get => m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000;
            set => m_RenderQueue = value;
        }

        public Color color { get => GetColor(s_Color); set => SetColor(s_Color, value); }
        public Texture mainTexture { get => GetTexture(s_MainTex); set => SetTexture(s_MainTex, value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset(s_MainTex); set => SetTextureOffset(s_MainTex, value); }
        public Vector2 mainTextureScale { get => GetTextureScale(s_MainTex); set => SetTextureScale(s_MainTex, value); }

        T Get<T>(int id, T fallback) => m_Values.TryGetValue(id, out object v) && v is T t ? t : fallback;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => Get(nameID, 0f);

        // Unity keeps integer properties as floats.
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => Get(nameID, nameID == s_Color ? Color.white : new Color(0f, 0f, 0f, 0f));

        public void SetMatrix(string name, Matrix4x4 value) => m_Values[Shader.PropertyToID(name)] = value;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => m_Values[nameID] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID, null);

        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int nameID, Vector2 value) => m_Offsets[nameID] = value;
        public Vector2 GetTextureOffset(int nameID) => m_Offsets.TryGetValue(nameID, out Vector2 v) ? v : Vector2.zero;

        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);
        public void SetTextureScale(int nameID, Vector2 value) => m_Scales[nameID] = value;
        public Vector2 GetTextureScale(int nameID) => m_Scales.TryGetValue(nameID, out Vector2 v) ? v : Vector2.one;
    }
}
