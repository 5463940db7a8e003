// Stand-in for UnityEngine.Mesh, MeshFilter and MeshTopology: the mesh data is kept in plain arrays; nothing is drawn.
namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Indices = new int[0];
        MeshTopology m_Topology = MeshTopology.Triangles;

        /// <summary>
        /// These are plain fields, so readers and writers share one array. Unity's uv and colors
        /// return copies.
        /// </summary>
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>
        /// Unlike Unity, setting triangles here does not check indices against vertexCount and does
        /// not recalculate bounds.
        /// </summary>
        public int[] triangles { get { return (int[])m_Indices.Clone(); } set { SetIndices(value, MeshTopology.Triangles, 0); } }

        public void SetVertices(System.Collections.Generic.List<Vector3> inVertices) { vertices = inVertices != null ? inVertices.ToArray() : null; }

        public void MarkDynamic() { }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Indices = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            bounds = new Bounds();
        }

        /// <summary>
        /// The submesh argument is ignored: each call replaces the single index list.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            m_Indices = indices != null ? (int[])indices.Clone() : new int[0];
            m_Topology = topology;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
                b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        /// <summary>This filter's mesh (in the engine, a copy made on first use; here the one mesh it holds).</summary>
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
