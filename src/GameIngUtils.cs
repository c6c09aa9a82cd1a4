/*
 * Holds the static state of one round: the grass layout, which grass is still uncut, play flags,
 * and helpers for the in-game view. SetGrassLit must run first for each map. It copies the layout,
 * indexes each grass by its parent's local position and resets the remaining set. RemoveGrass
 * shrinks that set and calls GameIngPresenters.Win once it is empty. The other helpers pick grass
 * by index or by grid offset, raycast from a touch to test it against layer 11, and schedule fever
 * timers.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameIngUtils
{
    private static List<PosCompare> posCompares = new List<PosCompare>();

    private static List<Grass> grass_lit = new List<Grass>();

  
    private static List<Grass> grass_current = new List<Grass>();
    

    public static bool bCanClick = false;
    public static bool bOverChapter = false;
    public static int iOverChapterScore = 0;
    public static int chapterScore = 0;
    public static int m_iFlowerIndex = 0;
    public static bool isStop = false;
    public static bool bGameOver = false;
    public static float iplayer_speed = -1;

    public static float player_speed = -1f;
    public static float ienable = 1;

    public static int iRebirthNum = 0;

    private static Transform tf_start = null;

    private static List<Transform> _transforms_flower = new List<Transform>();
    public static List<Transform> transforms_flower
    {
        get
        {
            return _transforms_flower;
        }
    }
    public static void AddFlowerTF(List<Transform> tf)
    {
        _transforms_flower = new List<Transform>(tf);
    }
    public static void SetTFStart(Transform _start)
    {
        tf_start = _start;
    }

    /// <summary>
    /// Flips ienable between 1 and -1 on each call.
    /// </summary>
    public static void UpdateEnable()
    {
        ienable *= (-1);

    }

    /// <summary>
    /// Returns the grass two slots after the given one in layout order. An unknown grass counts as
    /// index 0, and the last two entries wrap to the start of the list.
    /// </summary>
    public static Grass getGrassByNear(Grass grass)
    {
        var a = getGrassInt(grass);
        // With 10 entries, index 8 gives 0 and index 9 gives 1.
        a = (a + 2) % grass_lit.Count;
        return grass_lit[a];
    }

    private static int getGrassInt(Grass grass)
    {
        int a = 0;
        
        for (int i = 0; i < grass_lit.Count; i++)
        {
            if (grass.Equals(grass_lit[i])){
                a = i;
                break;
            }
        }
        return a;
    }

    /// <summary>
    /// 初始化地图
    /// </summary>
    /// <param name="_grasss"></param>
    public static void SetGrassLit(List<Grass> _grasss)
    {
        // Kept as separate copies: grass_lit stays the full layout for lookups, while
        // grass_current shrinks as grass is removed.
        grass_lit = new List<Grass>(_grasss);
        grass_current = new List<Grass>(_grasss);
        posCompares = new List<PosCompare>();
        _dicGrassPos = new Dictionary<Vector3, Grass>();
        for (int i = 0; i < grass_lit.Count; i++)
        {
            // Dictionary.Add throws if two grass share a parent local position, so every layout
            // slot must be unique.
            _dicGrassPos.Add(GetVector3(grass_lit[i]), grass_lit[i]);
        }
        for (int i = 0; i < grass_lit.Count; i++)
        {
            posCompares.Add(grass_lit[i].m_tfPosCompare);
        }
    }

    public static int grassCnt{
        get {
            return grass_current.Count;
        }
    }

    /// <summary>
    /// Win is checked on every call, even when the grass was already gone. Once the set is empty,
    /// any further call raises Win again.
    /// </summary>
    public static void RemoveGrass(Grass grass)
    {
        if (grass_current.Contains(grass))
        {
            grass_current.Remove(grass);
        }
        if (isWin)
        {
            GameIngPresenters.Win();
        }
    }

    public static bool isWin
    {
        get
        {
            if (grass_current.Count <= 0)
            {
                return true;
            }
            return false;
        }
    }

    public static Transform tfStartPos
    {
        get
        {
            return tf_start;
        }
    }

    /// <summary>
    /// 判断中轴
    /// </summary>
    public static void ChangeCentralAxis(Transform tf_touch, out bool bSuccess)
    {
        // A touch off a tile fails the round and skips the axis update. Otherwise the axis moves
        // to the touch, with 0.5 passed to UpdateCentralAxis.
        bool isOver= isOverTile(tf_touch);
        bSuccess = isOver;
        if(!isOver)
        {
            GameIngPresenters.Failed();
            return;
        }
        GameIngPresenters.UpdateCentralAxis(tf_touch, .5f);
    }

    public static Vector3 getOffset(Transform tf_touch)
    {
        // Vector from the touch position to the fixed point (0, 0.9, 89.9).
        return new Vector3(0, 0.9f,89.9f) - tf_touch.position;
    }

    public static void SetFeverState()
    {
        // Schedules action_DH with delay 7 and action_length with delay 10, and sets the player
        // length to 300 immediately.
        TimerEventManager.I.AddEvent(7,GameIngView.I.action_DH);
        TimerEventManager.I.AddEvent(10, GameIngView.I.action_length);
        GameIngPresenters.playerControll.playerLength = 300;
    }

    public static bool isOverTile(Transform tf_touch)
    {
        // Projects the touch to screen space, sets the depth to 100 and casts a ray from the main
        // camera through that screen point. Only a first hit on layer 11 counts.
        var now_point =Camera.main.WorldToScreenPoint(tf_touch.position);
        now_point.z = 100;
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(now_point), out hit))
        {
            if(hit.transform.gameObject.layer.Equals(11))
                return true;
        }
        return false;
    }

    public static Vector3 GetVectorByRect(Vector2 vector_min,Vector2 vector_max)
    {
        Vector3 point_start;
        point_start = new Vector3();
        // Float Random.Range includes both ends, so x and y fall anywhere inside the rectangle,
        // and z stays 0.
        point_start.x = UnityEngine.Random.Range(vector_min.x, vector_max.x);
        point_start.y = UnityEngine.Random.Range(vector_min.y, vector_max.y);
        return point_start;
    }

    private static Dictionary<Vector3, Grass> _dicGrassPos = new Dictionary<Vector3, Grass>();
    /// <summary>
    /// Collects as many distinct grass as num has entries. The index variable stays 0, so every try
    /// splits num[0] into a horizontal and a vertical grid offset with random signs. For example, 3
    /// gives left 0..2 and right = 3 - left, so it may become left -1 and right 2. The grass at
    /// that grid position is added if one exists and was not already chosen. After 100 tries, the
    /// loop falls back to picking random grass from the whole layout.
    /// </summary>
    public static List<Grass> getAroundLit(List<int> num, Grass grass)
    {
        List<Grass> resLit = new List<Grass>();

        var pos_1 = GetVector3(grass);
        int 随机数 = 0;
        int 最大随机数 = num.Count;
        int 防止死循环 = 0;
        while (resLit.Count < 最大随机数)
        {
            if (防止死循环 < 100)
            {
                var left = UnityEngine.Random.Range(0, num[随机数]);
                var right = num[随机数] - left;
                var t_t = UnityEngine.Random.Range(0, 1000);
                if (t_t < 500)
                {
                    left = -left;
                }
                t_t = UnityEngine.Random.Range(0, 1000);
                if (t_t < 500)
                {
                    right = -right;
                }
                var pos_t = GetVector3_l(grass, left, right);
                // An offset that lands off the layout, or on grass already chosen, just uses up a
                // try.
                if (_dicGrassPos.ContainsKey(pos_t))
                {
                    if (!resLit.Contains(_dicGrassPos[pos_t]))
                    {
                        resLit.Add(_dicGrassPos[pos_t]);
                    }
                }
            }
            else
            {
                var idx = UnityEngine.Random.Range(0, grass_lit.Count);
                var dizhi = GetVector3(grass_lit[idx]);
                if (_dicGrassPos.ContainsKey(dizhi))
                {
                    if (!resLit.Contains(_dicGrassPos[dizhi]))
                    {
                        resLit.Add(_dicGrassPos[dizhi]);
                    }
                }
            }
            防止死循环++;
        }
        return resLit;
    }

    /// <summary>
    /// Moves x by left cells and y by minus right cells, in gridValue steps, from the parent local
    /// position. This matches the keys stored by SetGrassLit.
    /// </summary>
    public static Vector3 GetVector3_l(Grass grass, int left, int right)
    {
        var v3 = grass.transform.parent.localPosition;
        v3.x = v3.x + left * GameIngView.gridValue;
        v3.y = v3.y - right * GameIngView.gridValue;
        return v3;
    }

    /// <summary>
    /// Grass is keyed by its parent's local position, not its own.
    /// </summary>
    public static Vector3 GetVector3(Grass grass)
    {
        return grass.transform.parent.localPosition;
    }

    /// <summary>
    /// 是否可以进入游戏喵
    /// </summary>
    public static bool isPlaying = false;

    public static bool nextClick_creteSpeed = false;
}
