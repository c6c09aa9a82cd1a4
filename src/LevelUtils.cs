/*
 * Looks up maps in the MAP_DATA_S collection by id, and splits a 1-based id into a chapter and a
 * 0-based level within chapters of five.
 */
using System;
using UnityEngine;
using PriviRio.Framework;
/// <summary>
/// 等级管理
/// </summary>
public static class LevelUtils
{
    private static MapCollector mapCollector
    {
        get
        {
            return GameContext.Inst.GetModel<MapCollector>(ModelConsts.MAP_DATA_S);
        }
    }

    public static MapData getLoadMapData(int id)
    {
        MapData map = null;
        for (int i = 0; i < mapCollector.Count; i++)
        {
            if (id.Equals(mapCollector[i].id))
            {
                map = mapCollector[i];
                break;
            }
        }
        // An unknown id falls back to the last map.
        if (map == null)
        {
            map = mapCollector[mapCollector.Count-1];
        }
        
        return map;
    }

    /// <summary>
    /// 当前章节
    /// </summary>
    public static int iNowChapterIdx(int _id, out int level,out bool bMax)
    {
        
        level = 0;
        bMax = false;
        // Example: id 7 gives chapter 1, level 1. With 12 maps the last chapter is (12-1)/5 = 2,
        // so ids 11 to 15 set bMax.
        int ichapter = ((_id - 1) / 5);
        level = ((_id - 1) % 5);
        bMax = ichapter.Equals((mapCollector.Count - 1)/5);
        return ichapter;
    }
}
