/*
 * Merges every child mesh, placed by its world transform, into one new mesh on this object at
 * start, and hides the source objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
    void Start()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        PrineRiaLog.Log(meshFilters.Length);
        for (long j = 0; j < meshFilters.Length; j++)
        {
            combine[j].mesh = meshFilters[j].sharedMesh;
            combine[j].transform = meshFilters[j].transform.localToWorldMatrix;
            meshFilters[j].gameObject.SetActive(false);
        }
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        // The children list also holds this object's own MeshFilter, so the loop deactivated this
        // object too; it must be reactivated.
        transform.gameObject.SetActive(true);
    }
}
