/*
 * At start, turns the mesh inside out by negating every normal and swapping two indices of each
 * triangle in every submesh, which reverses the winding.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            Mesh mesh = filter.mesh;

            // used to reverse cull direction on normals
            var normals = mesh.normals;
            for (int n = 0; n < normals.Length; n++)
                normals[n] = -normals[n];
            mesh.normals = normals;


            for (int m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                // Swapping the first two indices turns triangle (0,1,2) into (1,0,2), flipping its
                // winding.
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }

                mesh.SetTriangles(triangles, m);
            }
        }
    }
}
