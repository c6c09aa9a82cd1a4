/*
 * Colors all listed renderers with the next entry of a palette on PublicPropertyManager. The
 * palette index lives in GameIngUtils and is shared across instances, so successive flowers step
 * through the colors.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerColor : MonoBehaviour
{
    [SerializeField] private List<MeshRenderer> meshRenderers;

    private List<Material> mLineMaterialCopy;

    public bool Fl_Cl
    {
        set
        {
            // Setting false leaves the colors unchanged.
            if (value)
            {
                // Wraps before reading: with 3 colors, index 3 becomes 0.
                if (GameIngUtils.m_iFlowerIndex >= PublicPropertyManager.I.LitFloor_Color.Count)
                {
                    GameIngUtils.m_iFlowerIndex = 0;
                }
                Color color = PublicPropertyManager.I.LitFloor_Color[GameIngUtils.m_iFlowerIndex];
                GameIngUtils.m_iFlowerIndex += 1;
                for (int i = 0; i < meshRenderers.Count; i++)
                {
                    // Renderer.material gives this renderer its own material instance, so other
                    // objects that shared the material keep their color.
                    meshRenderers[i].material.SetColor("_Color", color);
                }
            }
        }
    }

    private List<Material> LineMaterialCopy
    {
        get
        {
            // Rebuilt whenever the list is null or empty; each copy is hidden, not saved, and
            // replaces the renderer's material.
            if (null == mLineMaterialCopy || mLineMaterialCopy.Count.Equals(0))
            {
                mLineMaterialCopy = new List<Material>();
                for (int i = 0; i < meshRenderers.Count; i++)
                {
                    Material material = new Material(meshRenderers[i].material);
                    material.hideFlags = HideFlags.HideAndDontSave;
                    mLineMaterialCopy.Add(material);
                    meshRenderers[i].material = material;
                }
            }
            return mLineMaterialCopy;
        }
    }
}
