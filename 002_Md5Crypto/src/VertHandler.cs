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
        // This object's own handles, the last children made, in vertex order.
        handles = new GameObject[verts.Length];
        for (int i = 0; i < verts.Length; i++) handles[i] = transform.GetChild(transform.childCount - verts.Length + i).gameObject;
    }

    private void OnDisable()
    {
        //destroy all handles
        var handlesToDestroy = handles;

        // Removes this object's handles. DestroyImmediate is needed in edit mode.
        foreach(GameObject item in handlesToDestroy)
        {
            DestroyImmediate(item);
        }
    }


    private void Update()
    {
        for (int i = 0; i < verts.Length; i++)
        {
            // Handle i belongs to vertex i.
            verts[i] = handles[i].transform.localPosition;
        }

        mesh.vertices = verts;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }
}
