/*
 * On Awake, places one copy of m_models, using material m_mat, on each transform in m_litTf.
 */
using System.Collections.Generic;
using UnityEngine;
public class ModelAttacher : MonoBehaviour
{
    [SerializeField] private List<Transform> m_litTf;
    [SerializeField] private GameObject m_models;
    [SerializeField] private Material m_mat;
    // Use this for initialization
    void Awake()
    {
        AddLit();
    }

    void AddLit()
    {
        for (int i = 0; i < m_litTf.Count; i++)
        {
            GameObject child = GameObject.Instantiate(m_models);
            // Parenting keeps the world pose, so local scale, position and rotation are reset to
            // put the copy exactly on its anchor. m_models needs a MeshRenderer on its root.
            child.transform.SetParent(m_litTf[i]);
            child.GetComponent<MeshRenderer>().material = m_mat;
            child.transform.localScale = Vector3.one;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.SetActive(true);
        }
    }
}
