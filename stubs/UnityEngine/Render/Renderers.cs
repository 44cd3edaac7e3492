// Stand-in for the Unity engine (UnityEngine): renderers, meshes and line renderers (state only, no drawing).
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_sharedMaterials = new Material[0];
        private bool m_instanced;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set
            {
                Material[] slots = new Material[Math.Max(1, m_sharedMaterials.Length)];
                Array.Copy(m_sharedMaterials, slots, m_sharedMaterials.Length);
                slots[0] = value;
                m_sharedMaterials = slots;
                m_instanced = false;
            }
        }

        // Arrays are replaced, never written in place, so a cloned renderer never shares a change.
        // Like the engine: a copy of the array; assign it back to change the slots.
        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set
            {
                m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instanced = false;
            }
        }

        // Reading material gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (!m_instanced && shared != null)
                {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    sharedMaterial = copy;
                    m_instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
            }
        }

        protected virtual Mesh boundsMesh
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
        }

        // World-space box around the mesh's local bounds (a point at the transform without a mesh).
        public Bounds bounds
        {
            get
            {
                Mesh mesh = boundsMesh;
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                Vector3 c = local.center;
                Vector3 e = local.extents;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(MathF.Min(min.x, w.x), MathF.Min(min.y, w.y), MathF.Min(min.z, w.z));
                    max = new Vector3(MathF.Max(max.x, w.x), MathF.Max(max.y, w.y), MathF.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }

        protected override Mesh boundsMesh
        {
            get { return sharedMesh; }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return m_vertices.Length; }
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_vertices[0];
            Vector3 max = m_vertices[0];
            foreach (Vector3 v in m_vertices)
            {
                min = new Vector3(MathF.Min(min.x, v.x), MathF.Min(min.y, v.y), MathF.Min(min.z, v.z));
                max = new Vector3(MathF.Max(max.x, v.x), MathF.Max(max.y, v.y), MathF.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            triangles = new int[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[2];

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return m_positions.Length; }
            set
            {
                Vector3[] positions = new Vector3[Math.Max(0, value)];
                Array.Copy(m_positions, positions, Math.Min(positions.Length, m_positions.Length));
                m_positions = positions;
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            Vector3[] positions = (Vector3[])m_positions.Clone();
            positions[index] = position;
            m_positions = positions;
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }
    }
}
