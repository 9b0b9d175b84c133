// Stand-in for the Unity engine (UnityEngine): Mesh data and MeshFilter. Arrays are handed out and
// taken in as copies, as Unity does; MeshFilter.mesh gives the object its own copy of the shared mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        internal MeshFilter owner;

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value)
                    m_SubMeshes.Add(new int[0]);
                m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }

        // All sub-meshes together; setting it leaves one sub-mesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in m_SubMeshes)
                    all.AddRange(t);
                return all.ToArray();
            }
            set { m_SubMeshes = new List<int[]> { (int[])value.Clone() }; }
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = (int[])triangles.Clone(); }

        // The arrays are never changed in place, so the copy may share them.
        internal Mesh Copy(MeshFilter newOwner)
        {
            return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Uv = m_Uv, m_SubMeshes = new List<int[]>(m_SubMeshes), owner = newOwner };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || (object)sharedMesh.owner != this)
                    sharedMesh = sharedMesh == null ? new Mesh { owner = this } : sharedMesh.Copy(this);
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
