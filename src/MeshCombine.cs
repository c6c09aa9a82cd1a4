/*
 * Merges the meshes of this object and its active children into one mesh on this object; it runs
 * from the Combine context menu in the inspector. Each source mesh becomes its own submesh and is
 * matched to the renderer materials by position.
 */
using PriviRio.Common;
using UnityEngine;

public class MeshCombine : MonoBehaviour
{
    [ContextMenu("Combine")]
    void Combine()
    {
        CombineChildMeshes();
    }

    void CombineChildMeshes()
    {
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // Materials are matched to submeshes by index, so every MeshFilter needs a MeshRenderer in
        // the same order.
        Material[] materials = new Material[meshRenderers.Length];
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            materials[i] = meshRenderers[i].sharedMaterial;
        }
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // Maps each child's vertices into this object's local space.
            combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }
        MeshRenderer meshRenderer = gameObject.GetOrAddComponent<MeshRenderer>();
        MeshFilter meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
        meshFilter.mesh = new Mesh();
        meshFilter.mesh.CombineMeshes(combine, false);
        // Re-enables this object in case the loop deactivated it for having its own MeshFilter.
        gameObject.SetActive(true);
        meshRenderer.sharedMaterials = materials;
    }
}
