// Stand-in for the Unity engine (UnityEngine): Material and Shader. Without a renderer a material is a named bag of
// properties; Shader.Find gives a shader of that name, never null.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_shaders.TryGetValue(name ?? string.Empty, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name ?? string.Empty;
                s_shaders[shader.name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        /// <summary>"_Color"; white until set, the default of the shaders that have it.</summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        /// <summary>
        /// True only for names already set on this material; Unity instead asks the shader, so
        /// there a property the shader declares counts even before it is set.
        /// </summary>
        public bool HasProperty(string name) => _floats.ContainsKey(name) || _colors.ContainsKey(name) || _textures.ContainsKey(name);

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) { float f; return _floats.TryGetValue(name, out f) ? f : 0f; }

        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);

        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name)
        {
            Color c;
            return _colors.TryGetValue(name, out c) ? c : name == "_Color" ? Color.white : Color.clear;
        }

        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) { Texture t; return _textures.TryGetValue(name, out t) ? t : null; }
    }
}
