// Stand-in for the Unity engine (UnityEngine): materials, shaders, textures, sprites and compute shaders (property stores only).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_globalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            return s_globalFloats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, float[]> m_floatArrays = new Dictionary<string, float[]>();
        private readonly Dictionary<string, Vector4[]> m_vectorArrays = new Dictionary<string, Vector4[]>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
            m_colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
            m_scales = new Dictionary<string, Vector2>(source.m_scales);
            m_floatArrays = new Dictionary<string, float[]>(source.m_floatArrays);
            m_vectorArrays = new Dictionary<string, Vector4[]>(source.m_vectorArrays);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private static T Get<T>(Dictionary<string, T> store, string name, T fallback)
        {
            T value;
            return store.TryGetValue(name, out value) ? value : fallback;
        }

        public float GetFloat(string name)
        {
            return Get(m_floats, name, 0f);
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public Color GetColor(string name)
        {
            return Get(m_colors, name, new Color(0f, 0f, 0f, 0f));
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get(m_offsets, name, Vector2.zero);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_offsets[name] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            return Get(m_scales, name, Vector2.one);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_scales[name] = value;
        }

        public float[] GetFloatArray(string name)
        {
            return Get(m_floatArrays, name, null);
        }

        public void SetFloatArray(string name, float[] values)
        {
            m_floatArrays[name] = (float[])values.Clone();
        }

        public Vector4[] GetVectorArray(string name)
        {
            return Get(m_vectorArrays, name, null);
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            m_vectorArrays[name] = (Vector4[])values.Clone();
        }
    }

    public class ComputeShader : Object
    {
        private readonly Dictionary<string, float[]> m_floats = new Dictionary<string, float[]>();
        private readonly Dictionary<string, Vector4[]> m_vectorArrays = new Dictionary<string, Vector4[]>();

        public void SetFloat(string name, float value)
        {
            m_floats[name] = new float[] { value };
        }

        public void SetFloats(string name, params float[] values)
        {
            m_floats[name] = (float[])values.Clone();
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            m_vectorArrays[name] = (Vector4[])values.Clone();
        }

        public float[] GetFloats(string name)
        {
            float[] values;
            return m_floats.TryGetValue(name, out values) ? values : null;
        }

        public Vector4[] GetVectorArray(string name)
        {
            Vector4[] values;
            return m_vectorArrays.TryGetValue(name, out values) ? values : null;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Sprite : Object
    {
    }
}
