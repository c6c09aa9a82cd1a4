using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    static ObjectPool _i;
    /// <summary>
    /// Starting size for both pools at Awake, and the size RefreshPool tops the bullet pool up to.
    /// </summary>
    public int count = 110;
    public int count_lbl = 110;
    public GameObject bulletPrefab;
    public GameObject LblPrefab;
    List<GameObject> bulletList = new List<GameObject>();
    List<GameObject> LblList = new List<GameObject>();
    /// <summary>
    /// Looks up the scene's ObjectPool on first access and caches it; returns null while none
    /// exists in the scene.
    /// </summary>
    public static ObjectPool I
    {
        get
        {
            if (null == _i)
            {
                _i = GameObject.FindObjectOfType<ObjectPool>();
            }
            return _i;
        }
    }
    private void Awake()
    {
        InitPool_Bullet();
        InitPool_Lbl();
    }

   /// <summary>
   /// Only adds bullets up to count; a pool already at or above count (e.g. grown to 130 by
   /// GetBullet) is left as it is.
   /// </summary>
   public void RefreshPool()
    {
        if (bulletList.Count < count)
        {
            for (int i = bulletList.Count; i < count; i++)
            {
                CreateBullet();
            }
        }
    }

    void InitPool_Lbl()
    {
        for (int i =0;i< count; i++)
        {
            CreateLbl();
        }
    }

    GameObject CreateLbl()
    {
        GameObject item = GameObject.Instantiate(LblPrefab);
        LblList.Add(item);
        item.transform.SetParent(this.gameObject.transform);
        item.SetActive(false);
        return item;
    }
    void InitPool_Bullet()
    {
        for (int i = 0; i < count; i++)
        {
            CreateBullet();
        }
    }
    GameObject CreateBullet()
    {
        GameObject item = GameObject.Instantiate(bulletPrefab);
        bulletList.Add(item);
        item.transform.SetParent(this.gameObject.transform);
        item.SetActive(false);
        return item;
    }

    public GameObject GetLbl()
    {
        foreach (GameObject item in LblList)
        {
            if (!item.activeInHierarchy)
            {
                item.SetActive(true);
                return item;
            }
        }
        return CreateLbl();
    }
    public GameObject  GetBullet()
    {
        // Free means inactive in the hierarchy, so a copy counts as in use from activation until
        // PutBack deactivates it; the scan is linear in pool size.
        foreach (GameObject item in bulletList)
        {
            if (!item.activeInHierarchy)
            {
                item.SetActive(true);
                return item;
            }
        }
        return CreateBullet();
    }

    public bool PutBack_Bullet(GameObject go)
    {
        // Returns false for objects this pool did not create, and leaves them untouched.
        if (bulletList.Contains(go))
        {
            if (null == go)
            {
                bulletList.Remove(go);
            }
            else
            {
                go.transform.SetParent(this.gameObject.transform);
                go.SetActive(false);
            }
            return true;
        }
        return false;
    }

    public bool PutBack_Lbl(GameObject go)
    {
        if (LblList.Contains(go))
        {
            if (null == go)
            {
                LblList.Remove(go);
            }
            else
            {
                go.transform.SetParent(this.gameObject.transform);
                go.SetActive(false);
            }
            return true;
        }
        return false;
    }
}
