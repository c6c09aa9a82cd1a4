/*
 * Random selection helpers over lists of TClass-derived objects and over ints, all drawing from
 * UnityEngine.Random. RandomObject passes each chosen element to a callback and uses getRandomObj
 * for single picks.
 */
using System.Collections.Generic;
using System;
using PriviRio.Common;
using PriviRio.Framework;
using Random = UnityEngine.Random;

public static class Algorithm
{
    /// <summary>
    /// 乱序的物体组
    /// </summary>
    public static List<T> getLitrandom_object<T>(List<T> list_all) where T : TClass
    {
        return new List<T>();

    }

    public static void RandomObject<T>(int _count, List<T> _all, Action<T> action = null) where T : TClass
    {
        int _allCount = _count;
        // With _count 5 and 3 elements, all 3 are passed once and then 2 random picks follow that
        // may repeat; with _count 2 and 3 elements, 2 distinct ones are picked from a copy.
        if (_allCount >= _all.Count)
        {


            //直接存储
            _allCount -= _all.Count;
            for (int i = 0; i < _all.Count; i++)
            {
                if (action != null)
                {
                    action(_all[i]);
                }
            }
            //额外存储
            for (int i = 0; i < _allCount; i++)
            {
                T obj = getRandomObj(_all);
                if (action != null)
                {
                    action(obj);
                }
            }
        }
        else
        {
            var _allNew = new List<T>(_all);
            for (int i = 0; i < _allCount; i++)
            {
                T obj = getRandomObj(_allNew);
                if (action != null)
                {
                    action(obj);
                }
                // Removing each pick from the copy prevents repeats and leaves the caller's list
                // untouched.
                _allNew.Remove(obj);
            }
        }
    }

    /// <summary>
    /// 获取随机物体
    ///   随机结果为物体
    /// </summary>
    public static T getRandomObj<T>(List<T> list) where T : TClass
    {
        // The int overload excludes the upper bound, so the clamp below only acts as a guard; an
        // empty list has nothing to pick.
        int _idx = Random.Range(0, list.Count);
        if (_idx >= list.Count)
        {
            _idx = list.Count - 1;
        }
        return list[_idx];
    }
    /// <summary>
    /// 乱序int
    /// </summary>
    public static List<int> getlitIntbyDiff(int _min, int _max, int num)
    {
        var _num = num;
        List<int> list_index = new List<int>();

        // The loop ends only once num distinct values from [_min, _max) are found, so num must not
        // exceed _max - _min.
        while (_num > 0)
        {
            int _idx = UnityEngine.Random.Range(_min, _max);
            if (!list_index.Contains(_idx))
            {
                list_index.Add(_idx);
                _num--;
            }
        }
        return list_index;
    }
}
