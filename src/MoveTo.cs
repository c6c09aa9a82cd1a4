using System;
using UnityEngine;
using DG.Tweening;

public class MoveTo : MonoBehaviour
{

    /// <summary>
    /// Moves linearly for 33/18 s (about 1.83 s) and then calls action. isLocal picks the local or
    /// the world position.
    /// </summary>
    public void MoveTodh(Vector3 _vEnd, bool isLocal = false, Action action = null)
    {
        if (isLocal)
        {
            transform.DOLocalMove(_vEnd, 33f / 18f).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
        }
        else
        {
            transform.DOMove(_vEnd, 33f / 18f).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
        }
    }
}
