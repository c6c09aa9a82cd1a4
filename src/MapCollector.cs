using PriviRio.Common;
using PriviRio.Framework;
using System;

/// <summary>
/// Holds the MapData records that FromJson reads from the "MapData" array of a level file.
/// </summary>
public class MapCollector : ListCollector<MapData>
{
}

[Serializable]
public class MapJson
{
    /// <summary>
    /// The field name has to match the JSON key passed to FromJson.
    /// </summary>
    public System.Collections.Generic.List<MapData> MapData;
}

[Serializable]
public class MapData
{
    /// <summary>
    /// 玩法编号
    /// </summary>
    public int id;

    /// <summary>
    /// 模板编号
    /// </summary>
    public string map;

    /// <summary>
    /// 回合数
    /// </summary>
    public int turn;
}
