/*
 * Reports whether a target lies within half the given distance, plus 0.05, of this object.
 */
using UnityEngine;

public class PosCompare : MonoBehaviour
{
    /// <summary>
    /// 平面判断俩对象距离
    /// </summary>
    /// <param name="transform_target"></param>
    /// <returns></returns>
    public bool isInView(Transform transform_target,float _distance)
    {
        // Vector2.Distance uses only x and y of the world positions. For example, a distance of 2
        // accepts targets up to 1.05 away.
        float _tmpDis = Mathf.Abs(Vector2.Distance(transform.position, transform_target.position));

        if (_tmpDis <= _distance / 2 + (.05f))
            return true;
        return false;
    }
}
