// Stand-in for UnityEngine's renderers, materials, textures, meshes and sprites: plain objects that keep their state; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] Material m_Instance; // the material this renderer owns in slot 0 (made by `material` or assigned to it); a copy owns none

        public bool enabled { get; set; } = true;

        public Material sharedMaterial => m_Materials.Length > 0 ? m_Materials[0] : null;

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // Like Unity: reading `material` gives this renderer its own copy of the shared material once.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (ReferenceEquals(shared, null)) return null;
                if (!ReferenceEquals(shared, m_Instance))
                {
                    m_Instance = new Material(shared);
                    m_Instance.name = shared.name + " (Instance)";
                    SetFirst(m_Instance);
                }
                return m_Instance;
            }
            set
            {
                m_Instance = value;
                SetFirst(value);
            }
        }

        void SetFirst(Material m)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    // Nothing is drawn, so no shader or property values are kept.
    public class Material : Object
    {
        public Material(Shader shader) { }

        public Material(Material source) { name = source.name; }

        public void SetColor(string name, Color value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public sealed class Shader : Object
    {
        // Every name is known to the stand-in: it answers a shader carrying that name.
        public static Shader Find(string name) => new Shader { name = name };
    }

    public enum FilterMode { Bilinear = 1 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class RenderTexture : Texture
    {
        // The texture the GPU would draw into; kept, never read by the stand-in.
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool autoGenerateMips { get; set; } = true;

        // Nothing to allocate: creation always succeeds.
        public bool Create() { return true; }

        // There are no pixels to discard.
        public void DiscardContents() { }
    }

    public static class Graphics
    {
        // No pixels exist in the stand-in, so a blit copies nothing.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public sealed class Mesh : Object
    {
        public int subMeshCount { get; private set; } = 1;

        // Without vertex data the stand-in keeps only the sub-mesh layout: one sub-mesh per
        // instance when not merging, else one.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }

        internal Mesh Copy() => new Mesh { name = name + " Instance", subMeshCount = subMeshCount };
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] Mesh m_Instance; // the mesh this filter owns (made by `mesh` or assigned to it); a copy owns none

        public Mesh sharedMesh { get; set; }

        // Like Unity: reading `mesh` gives this filter its own copy of the shared mesh once.
        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(sharedMesh, null)) return null;
                if (!ReferenceEquals(sharedMesh, m_Instance))
                {
                    m_Instance = sharedMesh.Copy();
                    sharedMesh = m_Instance;
                }
                return m_Instance;
            }
            set
            {
                m_Instance = value;
                sharedMesh = value;
            }
        }
    }

    public sealed class Sprite : Object { }
}
