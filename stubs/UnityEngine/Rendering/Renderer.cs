// Stand-in for UnityEngine.Renderer (Unity engine, not available here): materials as Unity hands them out
// (material gives the renderer its own instance, sharedMaterial the shared one) and world bounds from the
// transform: the MeshFilter's mesh when there is one, else a unit quad around the pivot.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A renderer with no mesh still gets a one-unit box in the XY plane, placed and turned by its
    /// transform, which Unity does not supply.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                return OwnMaterial(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = OwnMaterial(i);
                }
                return result;
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return transform.worldToLocalMatrix; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 localMin = new Vector3(-0.5f, -0.5f, 0f);
                Vector3 localMax = new Vector3(0.5f, 0.5f, 0f);
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    Bounds meshBounds = filter.sharedMesh.bounds;
                    localMin = meshBounds.min;
                    localMax = meshBounds.max;
                }
                float[] min = { float.MaxValue, float.MaxValue, float.MaxValue };
                float[] max = { float.MinValue, float.MinValue, float.MinValue };
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = new Vector3(
                        (corner & 1) == 0 ? localMin.x : localMax.x,
                        (corner & 2) == 0 ? localMin.y : localMax.y,
                        (corner & 4) == 0 ? localMin.z : localMax.z);
                    Vector3 world = transform.TransformPoint(local);
                    min[0] = Math.Min(min[0], world.x);
                    min[1] = Math.Min(min[1], world.y);
                    min[2] = Math.Min(min[2], world.z);
                    max[0] = Math.Max(max[0], world.x);
                    max[1] = Math.Max(max[1], world.y);
                    max[2] = Math.Max(max[2], world.z);
                }
                return new Bounds(
                    new Vector3((min[0] + max[0]) * 0.5f, (min[1] + max[1]) * 0.5f, (min[2] + max[2]) * 0.5f),
                    new Vector3(max[0] - min[0], max[1] - min[1], max[2] - min[2]));
            }
        }

        // Unity's rule: the renderer works on its own instance, copying an asset or another renderer's material.
        private Material OwnMaterial(int index)
        {
            Material current = m_Materials[index];
            if (current == null)
            {
                current = new Material(Shader.Find("Standard"));
                current.name = "Default-Material (Instance)";
            }
            else if (current.m_Owner == this || (current.m_Owner == null && !current.m_IsAsset))
            {
                current.m_Owner = this;
                return current;
            }
            else
            {
                current = new Material(current);
                current.name = current.name + " (Instance)";
            }
            current.m_Owner = this;
            m_Materials[index] = current;
            return current;
        }
    }
}
