// Stand-in for the engine's renderers, materials, textures, cameras and lights (not the engine): state only, nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// True whenever the renderer is enabled and its object is active. In the engine it is true
        /// only while some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        // As the engine: the first read gives this renderer its own copy, which then is its shared material too.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> all = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader, made on first request. The engine returns null for a name it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => all.TryGetValue(name, out var s) ? s : all[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        internal Renderer owner; // the renderer whose own copy this is
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; name = source.name; props = new Dictionary<string, object>(source.props); }

        T Get<T>(string key) => props.TryGetValue(key, out var v) ? (T)v : default;
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => props[name + " offset"] = value;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Cubemap : Texture { }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];
        public bool RenderToCubemap(Cubemap cubemap) => cubemap != null; // draws nothing
    }

    public class Light : Behaviour { public float intensity = 1; }
    public class ReflectionProbe : Behaviour { }
}
