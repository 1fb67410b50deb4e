using UnityEngine;

[ExecuteInEditMode]
public class VertHandler : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] verts;
    private Vector3 vertPos;
    private GameObject[] handles;

    /// <summary>
    /// One child handle per vertex, so each handle's localPosition is its vertex in mesh space.
    /// </summary>
    private void OnEnable()
    {
        //GetMesh
        mesh = GetComponent<MeshFilter>().mesh;

        //Get verts
        verts = mesh.vertices;

        //createHandles
        foreach(Vector3 vert in verts)
        {
            vertPos = transform.TransformPoint(vert);

            GameObject newHandle = new GameObject("handle");

            newHandle.transform.position = vertPos;
            newHandle.transform.parent = transform;
            // The "handle" tag must exist in the project's tag list.
            newHandle.tag = "handle";
            print(vertPos);
        }
    }

    private void OnDisable()
    {
        //destroy all handles
        var objectWithTag = GameObject.FindGameObjectsWithTag("handle");

        // Removes every "handle" in the scene, not only this object's. DestroyImmediate is needed
        // in edit mode.
        foreach(GameObject item in objectWithTag)
        {
            DestroyImmediate(item);
        }
    }


    private void Update()
    {
        //Get all handles
        handles = GameObject.FindGameObjectsWithTag("handle");

        for (int i = 0; i < verts.Length; i++)
        {
            // Assumes handle i belongs to vertex i and that only this object's handles exist.
            verts[i] = handles[i].transform.localPosition;
        }

        mesh.vertices = verts;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }
}
