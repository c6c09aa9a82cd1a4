/*
 * Chooses the sequence of maps that dynamic stages play through and tracks the player's progress
 * along it. Four MapCollector models are read from GameContext and wrapped once into cached
 * MapDataTJ lists. UpdateMapList asks Algorithm.RandomObject for two maps from the s pool, two
 * from the m pool and one from the d pool. GetCanChoose first removes recently used maps from
 * those pools, and each draw is stored in _history. isEndLv advances iDynamiPointId after each
 * stage and draws a new run when the run ends. UpdateDynamicPointType maps the stage index to a
 * difficulty. The static first-stage, rebirth and interstitial fields are shared with the game
 * windows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriviRio.Framework;

public static class DynamiPointUtils
{
    /// <summary>
    /// Fetched from GameContext on every access. The m, d and h collectors below follow the same
    /// pattern with their own model keys.
    /// </summary>
    private static MapCollector _mapCollector_s_i
    {
        get
        {
            return GameContext.Inst.GetModel<MapCollector>(ModelConsts.MAP_DATA_S);
        }
    }
    /// <summary>
    /// 中地图
    /// </summary>
    private static MapCollector _mapCollector_m_i
    {
        get
        {
            return GameContext.Inst.GetModel<MapCollector>(ModelConsts.MAP_DATA_M);
        }
    }
    /// <summary>
    /// 大地图
    /// </summary>
    private static MapCollector _mapCollector_d_i
    {
        get
        {
            return GameContext.Inst.GetModel<MapCollector>(ModelConsts.MAP_DATA_D);
        }
    }
    private static MapCollector _mapCollector_h_i
    {
        get
        {
            return GameContext.Inst.GetModel<MapCollector>(ModelConsts.MAP_DATA_H);
        }
    }

    /// <summary>
    ///  小地图
    /// </summary>
    private static List<MapDataTJ> _mapCollector_s = null;
    /// <summary>
    /// Built once, on first read, with one MapDataTJ wrapper per map. The same wrapper objects are
    /// reused afterwards, so the wrappers stored in _history are the same objects that appear in
    /// the copies GetCanChoose makes. Later changes to the model are not picked up.
    /// </summary>
    private static List<MapDataTJ> mapCollector_s
    {
        get
        {
            if (_mapCollector_s == null)
            {
                _mapCollector_s = new List<MapDataTJ>();
                for (int i = 0; i < _mapCollector_s_i.Count; i++)
                {
                    _mapCollector_s.Add(new MapDataTJ() { mapData = _mapCollector_s_i[i] });
                }
            }
            return _mapCollector_s;
        }
    }
  

    /// <summary>
    /// 大地图
    /// </summary>
    private static List<MapDataTJ> _mapCollector_d = null;
    /// <summary>
    /// 大地图
    /// </summary>
    private static List<MapDataTJ> mapCollector_d
    {
        get
        {
            if (_mapCollector_d == null)
            {
                _mapCollector_d = new List<MapDataTJ>();
                for (int i = 0; i < _mapCollector_d_i.Count; i++)
                {
                    _mapCollector_d.Add(new MapDataTJ() { mapData = _mapCollector_d_i[i] });
                }
            }
            return _mapCollector_d;
        }
    }

    private static List<MapDataTJ> _mapCollector_m = null;
    private static List<MapDataTJ> mapCollector_m
    {
        get
        {
            if (_mapCollector_m == null)
            {
                _mapCollector_m = new List<MapDataTJ>();
                for (int i = 0; i < _mapCollector_m_i.Count; i++)
                {
                    _mapCollector_m.Add(new MapDataTJ() { mapData = _mapCollector_m_i[i] });
                }
            }
            return _mapCollector_m;
        }
    }

    private static List<MapDataTJ> _mapCollector_h = null;
    private static List<MapDataTJ> mapCollector_h
    {
        get
        {
            if (_mapCollector_h == null)
            {
                _mapCollector_h = new List<MapDataTJ>();
                for (int i = 0; i < _mapCollector_h_i.Count; i++)
                {
                    _mapCollector_h.Add(new MapDataTJ() { mapData = _mapCollector_h_i[i] });
                }
            }
            return _mapCollector_h;
        }
    }
    
    public static List<MapData> mapDatas_now
    {
        get
        {
            // A null or empty list triggers a fresh draw, so the first read builds the run lazily.
            // If a draw yields nothing, it is redrawn on every read.
            if (_mapDatas_now == null || _mapDatas_now.Count.Equals(0))
            {
                UpdateMapList();
            }
            return _mapDatas_now;
        }
    }

    public static void UpdateMapList(bool isReset = true)
    {
        ///update data
        _mapDatas_now = new List<MapData>();
        List<MapDataTJ> _datas = new List<MapDataTJ>();
        List<MapDataTJ> _c_simple = new List<MapDataTJ>();
        List<MapDataTJ> _c_middle = new List<MapDataTJ>();
        List<MapDataTJ> _c_diffic = new List<MapDataTJ>();
        GetCanChoose(_history, out _c_simple, out _c_middle, out _c_diffic);
        
        // The order of these calls sets the stage order: s maps fill indices 0-1, m maps 2-3 and
        // the d map 4, which matches the Simple/Middle/Diffic split in UpdateDynamicPointType when
        // each pool yields its requested count.
        Algorithm.RandomObject(2, _c_simple, (data) => { _datas.Add(data); });
        Algorithm.RandomObject(2, _c_middle, (data) => { _datas.Add(data); });
        Algorithm.RandomObject(1, _c_diffic, (data) => { _datas.Add(data); });

        for (int i = 0; i < _datas.Count; i++)
        {
            _mapDatas_now.Add(_datas[i].mapData);
        }
        // After the trim, _history holds at most two draws, because adding a third drops the
        // oldest. GetCanChoose therefore excludes the maps of the last two runs.
        _history.Add(_datas);
        if (_history.Count >= 3)
        {
            _history.RemoveAt(0);
        }

    }

    /// <summary>
    /// Unwraps to MapData so that pool membership can be tested by map rather than by wrapper.
    /// </summary>
    private static List<MapData> getMapLit(List<MapDataTJ> _TjLit)
    {
        var al = new List<MapData>();
        for (int i = 0; i < _TjLit.Count; i++)
        {
            al.Add(_TjLit[i].mapData);
        }
        return al;
    }

    /// <summary>
    /// Returns new copies of the three pools without any map found in history. Each history entry
    /// is matched to a pool by its MapData and then removed from that pool by wrapper. For example,
    /// a 6-map pool with 4 recent maps excluded has 2 left; since that is 2 or fewer, it is
    /// refilled to all 6, so a draw of two still has choices.
    /// </summary>
    public static void GetCanChoose(List<List<MapDataTJ>> history, out List<MapDataTJ> _s,out List<MapDataTJ> _m, out List<MapDataTJ> _d)
    {
        var  s_1 = getMapLit(mapCollector_s);
        var  d_1 = getMapLit(mapCollector_d);
        var  m_1 = getMapLit(mapCollector_m);
        _s = new List<MapDataTJ>(mapCollector_s);
        _m = new List<MapDataTJ>(mapCollector_m);
        _d = new List<MapDataTJ>(mapCollector_d);
        
        for (int i = 0; i < history.Count; i++)
        {
            for (int j = 0; j < history[i].Count; j++)
            {
                if (s_1.Contains(history[i][j].mapData))
                {
                    _s.Remove(history[i][j]);
                }
                if(d_1.Contains(history[i][j].mapData))
                {
                    _d.Remove(history[i][j]);
                }
                if(m_1.Contains(history[i][j].mapData))
                {
                    _m.Remove(history[i][j]);
                }     
            }
        }

        if(_s.Count<=2)
        {
            _s = new List<MapDataTJ>(mapCollector_s);
        }
        if (_m.Count <= 2)
        {
            _m = new List<MapDataTJ>(mapCollector_m);
        }
        if(_d.Count<=2)
        {
            _d = new List<MapDataTJ>(mapCollector_d);
        }
        
    }

    /// <summary>
    /// idx selects the pool (0 is s, 1 is m, 2 is d) and level is 1-based, so level 1 reads element
    /// 0. Any other idx returns null, and a level outside 1..Count throws.
    /// </summary>
    public static MapData getMapdata(int idx, int level)
    {
        MapData map = null;
        switch (idx)
        {
            
            case 2:
                map = mapCollector_d[level - 1].mapData;
                break;
            case 1:
                map = mapCollector_m[level - 1].mapData;
                break;
            case 0:
                map = mapCollector_s[level - 1].mapData;
                break;
        }
        return map;
    }
    
    /// <summary>
    /// 点击动态关卡
    /// </summary>
    public static void DynamicPointClick(int id)
    {
        // Draws a new run and marks play as past the first stage.
        UpdateMapList(false);
        bFirstLoadChapter = false;
    }

    private static MapDataTJ DynamicPointGet()
    {
        List<MapDataTJ> _c_simple = new List<MapDataTJ>();
        List<MapDataTJ> _c_middle = new List<MapDataTJ>();
        List<MapDataTJ> _c_diffic = new List<MapDataTJ>();
        GetCanChoose(_history, out _c_simple, out _c_middle, out _c_diffic);
        MapDataTJ mapda = null;
        var datas = _c_simple;
        pointDiffcu = PointDiffcu.Simple;
        switch (pointDiffcu)
        {
            case PointDiffcu.Middle:
            case PointDiffcu.Diffic:
                datas = _c_middle;
                pointDiffcu = PointDiffcu.Middle;
                break;

        }
        Algorithm.RandomObject(1, datas, (data) => { mapda = data; });
        return mapda;
    }

    /// <summary>
    /// One entry per draw, holding that draw's wrappers, oldest first.
    /// </summary>
    private static List<List<MapDataTJ>> _history = new List<List<MapDataTJ>>();

    private static List<MapData> _mapDatas_now = new List<MapData>();
    /// <summary>
    /// 记录转盘ID
    /// </summary>
    public static int iDynamiPointId = 0;
    /// <summary>
    ///  是否在第一关
    /// </summary>
    public static bool bFirstLoadChapter = true;
    /// <summary>
    /// 飞机大战已经用过重生了
    /// </summary>
    public static bool bUseOverRebirth = false;
    /// <summary>
    /// 总共未插屏次数
    /// </summary>
    public static int iNoneOpenAdsCnt = 0;
    /// <summary>
    /// 是否开插屏
    /// </summary>
    public static bool bOpenInterAds = false;

    public static PointDiffcu pointDiffcu = PointDiffcu.Simple;

 
    /// <summary>
    /// Called when a stage ends: it returns the old index through _iOldIdx and then advances the
    /// index. With a five-map run, finishing index 4 makes it 5, and 5 &gt;= 5 ends the chapter.
    /// The index then returns to 0, the first-stage and rebirth flags reset, the count of chapters
    /// without an interstitial either grows or resets, and a new run is drawn.
    /// </summary>
    public static bool isEndLv(out bool _overChapter,out int _iOldIdx)
    {
        bool bEnd = false;
        _iOldIdx = iDynamiPointId;
        iDynamiPointId++;
        _overChapter = iDynamiPointId >= mapDatas_now.Count;
        // The chapter-over result is also passed to the ad strategy on every call.
        AdsStrategyManager.RwdAdsJudge_1 = _overChapter;
        if (_overChapter)
        {
            iDynamiPointId = 0;
            bFirstLoadChapter = true;
            bEnd = true;
            bUseOverRebirth = false;
            if(!bOpenInterAds)
            {
                iNoneOpenAdsCnt++;
            }
            else
            {
                iNoneOpenAdsCnt = 0;
            }
         
            UpdateMapList();
        }
        else
        {
            bFirstLoadChapter = false;
        }
        return bEnd;
    }

    /// <summary>
    /// Stage index to difficulty: 0-1 is Simple, 2-3 is Middle and 4 is Diffic. Any other index
    /// leaves pointDiffcu unchanged.
    /// </summary>
    public static void UpdateDynamicPointType()
    {
        switch (iDynamiPointId)
        {
            case 0:
            case 1:
                pointDiffcu = PointDiffcu.Simple;
                break;
            case 2:
            case 3:
                pointDiffcu = PointDiffcu.Middle;
                break;
            case 4:
                pointDiffcu = PointDiffcu.Diffic;
                break;
        }
    }

    /// <summary>
    /// Gives each map its own object in the cached pools and in _history.
    /// </summary>
    public class MapDataTJ : TClass
    {
        public MapData mapData;
    }
}
