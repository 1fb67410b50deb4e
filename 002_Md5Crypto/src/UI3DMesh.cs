/*
 * Copies the mesh and shared materials from this object's MeshFilter and MeshRenderer onto its
 * CanvasRenderer on each enable, so a 3D mesh draws inside a UI canvas.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer)), ExecuteInEditMode]
public class UI3DMesh : MonoBehaviour
{
    Mesh mesh;
    Material[] materials;

    CanvasRenderer cr;

    void Set()
    {
        cr.SetMesh(mesh);
        // The material count is set first so every index written below exists.
        cr.materialCount = materials.Length;

        for (int i = 0; i < materials.Length; ++i)
            cr.SetMaterial(materials[i], i);
    }

    void OnEnable()
    {
        mesh = GetComponent<MeshFilter>().sharedMesh;
        materials = GetComponent<MeshRenderer>().sharedMaterials;

        cr = GetComponent<CanvasRenderer>();

        Set();
    }
}
