// Stand-in for the Unity engine's renderers, materials and shaders (Renderer, MeshRenderer, SkinnedMeshRenderer,
// LineRenderer, TrailRenderer, Material, MaterialPropertyBlock, Shader, StaticBatchingUtility): their state is kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        /// <summary>A shader with that name (there is no shader compiler; every name is taken as found); null for no name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            // Each call makes a new Shader object, so two finds of the same name give two
            // different objects; Unity hands back the same loaded shader each time, and null for a
            // name it doesn't know.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
            {
                id = s_PropertyIds.Count + 1;
                s_PropertyIds[name] = id;
            }
            return id;
        }

        /// <summary>
        /// Always true in this stub; Unity reports false for a shader that the graphics device
        /// can't run.
        /// </summary>
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
        readonly Dictionary<string, float[]> m_FloatArrays = new Dictionary<string, float[]>();

        public Shader shader;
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
            foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (var p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (var p in source.m_TextureOffsets) m_TextureOffsets[p.Key] = p.Value;
            foreach (var p in source.m_Matrices) m_Matrices[p.Key] = p.Value;
            foreach (var p in source.m_FloatArrays) m_FloatArrays[p.Key] = p.Value;
        }

        /// <summary>-1 means "the shader's own queue", as in the engine.</summary>
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>True when a value of that name has been set on this material.</summary>
        public bool HasProperty(string name)
        {
            // Unity asks whether the material's shader declares the property. Here only values
            // already set count, so a property the shader has but that was never set gives false.
            return m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Vectors.ContainsKey(name)
                || m_Textures.ContainsKey(name) || m_Matrices.ContainsKey(name) || m_FloatArrays.ContainsKey(name);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : new Color(0f, 0f, 0f, 0f); }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture v; return m_Textures.TryGetValue(name, out v) ? v : null; }
        public void SetTextureOffset(string name, Vector2 value) { m_TextureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return m_TextureOffsets.TryGetValue(name, out v) ? v : Vector2.zero; }
        public void SetMatrix(string name, Matrix4x4 value) { m_Matrices[name] = value; }
        public void SetFloatArray(string name, float[] values) { m_FloatArrays[name] = (float[])values.Clone(); }

        /// <summary>No pass is activated: there is no renderer.</summary>
        public bool SetPass(int pass) { return false; }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public void Clear() { m_Floats.Clear(); m_Colors.Clear(); m_Vectors.Clear(); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.Clear();
            foreach (var p in m_Floats) other.m_Floats[p.Key] = p.Value;
            foreach (var p in m_Colors) other.m_Colors[p.Key] = p.Value;
            foreach (var p in m_Vectors) other.m_Vectors[p.Key] = p.Value;
        }
    }

    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        bool m_Instanced;
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled = true;
        public int sortingOrder;

        /// <summary>Never true: nothing is drawn, so no renderer is seen by a camera.</summary>
        public bool isVisible { get { return false; } }

        /// <summary>A box of no size at the object's position (there is no mesh data to measure).</summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0)
                    m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
        }

        /// <summary>This renderer's own copies of its materials, made on first use as in the engine.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_SharedMaterials.Length; i++)
                        if (m_SharedMaterials[i] != null)
                            m_SharedMaterials[i] = new Material(m_SharedMaterials[i]) { name = m_SharedMaterials[i].name + " (Instance)" };
                    m_Instanced = true;
                }
                return (Material[])m_SharedMaterials.Clone();
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        /// <summary>
        /// A null block throws here because CopyTo is called on it; Unity takes null to clear the
        /// renderer's overrides.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyTo(m_Block); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { m_Block.CopyTo(dest); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;

        /// <summary>Forgets the trail's points: there are none, as nothing moves a trail here.</summary>
        public void Clear() { }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>Nothing is drawn, so there are no meshes to merge under the root.</summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
