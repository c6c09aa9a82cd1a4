/*
 * Runs the in-game screen of a tile board: it turns a level's map string into tiles, pans and
 * zooms the board, handles start and tap input, and animates score labels and the fever panel.
 * OnLoad must run first, because it picks the first board container, reads the fever CanvasGroup
 * and builds the timer callbacks that later methods schedule and cancel. ShowLoadingUI swaps
 * between two board containers and runs a caller's action in between, so a map built in that
 * action lands in the incoming container. InitMap then hands off to WaitTimeGoIt, which zooms in,
 * reveals the player and, after the first map, starts play itself. Board pans share one tween in
 * tween_move_pos, and ChangeDis blocks taps through GameIngUtils.isStop while it rescales.
 */
using PriviRio.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class GameIngView : ScreenView
{
    private static GameIngView _i;
    /// <summary>
    /// Looks up the scene instance on first access and caches it, and returns null while no
    /// GameIngView exists in the scene.
    /// </summary>
    public static GameIngView I
    {
        get
        {
            if (null == _i)
                _i = FindObjectOfType<GameIngView>();
            return _i;
        }
    }

    [SerializeField]
    private PlayerControll playerControll;
    [SerializeField]
    private NextLevelManager nextLevelManager;
    [SerializeField]
    private Transform m_tfPlayer;
    [SerializeField]
    private Text m_textScore, m_textScore_d;
    //当前显示层
    private Transform layoutGroup;
    [SerializeField]
    private Transform layoutGroup_1;
    [SerializeField]
    private Transform layoutGroup_2;
    [SerializeField]
    private GameObject m_objGrass, m_objGrass_1;
    [SerializeField]
    private Transform m_tfCentralAxis;
    [SerializeField]
    private Transform m_tfCentralAxis_scale;
    [SerializeField]
    private Text text_length,text_speed;
    [SerializeField]
    private LevelView levelView;

    [SerializeField]
    private Animator animator_shake;

    [SerializeField]
    private GameObject m_objBg;
    public Transform m_tfCenter;
    public GameObject levelUI
    {
        get
        {
            return levelView.gameObject;
        }
    }
    public NextLevelManager levelManager
    {
        get
        {
            return nextLevelManager;
        }
    }

    public PlayerControll player
    {
        get
        {
            return playerControll;
        }
    }

    public FeverManager feverManager;

    /// <summary>
    /// Tiles that are not stones, in map order; ClickEvent reads its first and last entries to set
    /// the player's movement limits.
    /// </summary>
    private List<Grass> grass_lit;
    [SerializeField]
    private Transform transform_center;
    [SerializeField]
    private ButtonDownClick buttonDownClick;
    public Vector2 min_rect;
    public Vector2 max_rect;
    public Transform m_tfLabelPar;
    private Vector3 normal_v3;
    /// <summary>
    /// Spacing between neighbouring tiles in the board's local units; both InitMapPos and GetOffset
    /// multiply cell offsets by it.
    /// </summary>
    public const float gridValue = 44f;
    private CanvasGroup canvasGroup;
    private System.Action action_timer;
    public System.Action action_length;
    public System.Action action_DH;
    [SerializeField]
    private GameObject m_btnStart;
    public Transform transform_endPos;
    private System.Action action_moveEnd;
    private System.Action action_waitMoveEnd;
    /// <summary>
    /// Set by InitMap and cleared by TestAddEvent, so only the first start after a map load
    /// schedules the random action_timer callback.
    /// </summary>
    private bool bLoadOk;

    /// <summary>
    /// Toggling enabled off and on restarts the animator from its default state, and GI switches it
    /// off again after 0.5 s so the shake plays once.
    /// </summary>
    public void Shake()
    {
        animator_shake.SetBool("shake",false);
        animator_shake.enabled = false;
        animator_shake.enabled = true;
        animator_shake.SetBool("true", false);
        StartCoroutine(GI());
    }

    IEnumerator GI()
    {
        yield return new WaitForSeconds(0.5f);
        animator_shake.enabled = false;
    }

    public override void OnLoad(object args)
    {
        // layoutGroup must be set here, before any InitMap or ShowLoadingUI call, because both
        // dereference it.
        base.OnLoad(args);
        layoutGroup = layoutGroup_1;
        // FlowerDH fades this CanvasGroup, so it has to be read before action_DH can run.
        canvasGroup = feverManager.GetComponent<CanvasGroup>();
        GameIngPresenters.lit_l.Add(this);
        GameIngUtils.player_speed = 3f;
        Score = 0;
        GameIngPresenters.SetPlayerControll(playerControll);
        normal_v3 = m_tfCentralAxis.position;
        GameIngPresenters.LoadMap();
        action_timer = () => {

            GameIngUtils.nextClick_creteSpeed = true;
        };

        // Puts length and fever back to their starting values: length 160, fever off, fever
        // progress 0.
        action_length = () => {

            playerControll.playerLength = 160;
            feverState = false;
            feverManager.iFeverPro = 0;
        };

        feverManager.iFeverPro = 0;
        action_DH = () =>
        {
            FlowerDH(0);
        };

        // Retries every 0.5 s until the board has been still for about half a second (see
        // isMoveIng), then runs action_moveEnd once.
        action_waitMoveEnd = () =>
        {

            if (!isMoveIng)
            {
                action_moveEnd();
                return;
            }
            TimerEventManager.I.AddEvent(0.5f, action_waitMoveEnd);
        };
        // Every press on the hold button goes through ClickEvent as a play tap, which flips the
        // player's Change value.
        buttonDownClick.action_down = () =>
        {
            ClickEvent(true);
        };
    }


    public void ChangeView()
    {
        // Switches the live container without animating it; ShowLoadingUI does the same switch and
        // also slides both containers.
        layoutGroup = layoutGroup.Equals(layoutGroup_1) ? layoutGroup_2 : layoutGroup_1;
    }

    public void ShowLoadingUI(System.Action action)
    {
        // The switch comes before the action runs, so whatever the action builds into layoutGroup
        // goes into the container that is about to slide in.
        layoutGroup = layoutGroup.Equals(layoutGroup_1) ? layoutGroup_2 : layoutGroup_1;
        if (null != action)
            action();
        if (layoutGroup.Equals(layoutGroup_2))
        {
            // The outgoing container slides down 3072 units over 1 s while the incoming one slides
            // to 0; ResetModel then clears the outgoing one and parks it above the screen.
            layoutGroup_1.DOLocalMoveY(-3072, 1f).SetEase(Ease.Linear).OnComplete(() => {
                ResetModel(layoutGroup_1);
            });
            layoutGroup_2.DOLocalMoveY(0, 1).SetEase(Ease.Linear);
        }
        else
        {

            layoutGroup_2.DOLocalMoveY(-3072, 1f).SetEase(Ease.Linear).OnComplete(() => {
                ResetModel(layoutGroup_2);
            });
            layoutGroup_1.DOLocalMoveY(0, 1).SetEase(Ease.Linear);
        }
    }

    void ResetModel(Transform transform_over)
    {
        // Destroy only takes effect at the end of the frame, so DetachChildren is needed to make
        // childCount zero right away for the next map build.
        for (int i = 0; i < transform_over.childCount; i++)
        {
            Destroy(transform_over.GetChild(i).gameObject);
        }
        transform_over.DetachChildren();
        // Parking at +3072 places the container above the view, so it can slide down to 0 on the
        // next swap.
        transform_over.localPosition = new Vector3(0, 3072, 0);
    }

    void PlayDH_Flower()
    {
        FlowerDH(0);
    }

    //动画 花火  播放三次
    void FlowerDH(int idx_dh)
    {
        // Each cycle fades out for 0.5 s and back in for 0.5 s; idx_dh goes 0 to 1 to 2 to 3, so
        // there are three cycles and the panel ends fully visible after 3 s.
        canvasGroup.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
            canvasGroup.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                if (++idx_dh < 3)
                {
                    FlowerDH(idx_dh);
                    return;
                }
            });
        });
    }

    public bool isFeverState
    {
        get {

            if (feverState)
            {

                // Fever counts as active only when the panel is on and its progress is exactly 3.
                return feverManager.iFeverPro.Equals(3);
            }

            return false;
        }
    }

    public void RemoveAddEvent()
    {
        levelView.gameObject.SetActive(false);
        // Cancels the scheduled callbacks, so a timer that is still pending cannot fire after the
        // level view is hidden.
        TimerEventManager.I.RemoveEvent(action_timer);
        TimerEventManager.I.RemoveEvent(action_length);
        TimerEventManager.I.RemoveEvent(action_DH);
        feverManager.iFeverPro = 0;
        GameIngUtils.nextClick_creteSpeed = false;
    }

    void TestAddEvent()
    {
        // Waits a random 5 to 10 s and then sets nextClick_creteSpeed.
        TimerEventManager.I.AddEvent(Random.Range(5f, 10f), action_timer);
        bLoadOk = false;
    }

    public bool feverState
    {
        get { return _feverState; }
        set {
            _feverState = value;
            // The fever panel's visibility always follows this flag.
            feverManager.gameObject.SetActive(_feverState);
        }
    }

    public void ChangeDis(float _value,float _timer)
    {

        StartCoroutine(WaitTimeContinue(_value,_timer));
    }

    IEnumerator WaitTimeContinue(float _value, float _timer)
    {
        // isStop makes ClickEvent ignore input until the scale tween finishes.
        GameIngUtils.isStop = true;
        yield return new WaitForSeconds(0.2f);
        float _scale = m_tfCentralAxis_scale.localScale.x;
        // Lowering the scale zooms out. The result is clamped to 1.78 through 2.85, so 2.5 minus 1
        // gives 1.5, which becomes 1.78.
        _scale -= _value;
        if (_scale > 2.85f)
            _scale = 2.85f;
        if (_scale < 1.78f)
            _scale = 1.78f;
        m_tfCentralAxis_scale.DOScale(new Vector3(_scale, _scale, _scale), _timer).OnComplete(() =>
        {
            GameIngUtils.isStop = false;
        });

    }

    private bool _feverState;

    private int _score;
    public int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            // The score is shown with one leading space.
            m_textScore.text = string.Format(" {0}", _score);
        }
    }

    void AdsCaches()
    {
        if (!AdsManager.IsReadyPlayAds(AdsType.Inter, "YOUR_INTER_AD_ID"))
        {
            AdsManager.CacheInterAds("YOUR_INTER_AD_ID", null);
        }
        if (!AdsManager.IsReadyPlayAds(AdsType.Reward, "YOUR_REWARD_DOUBLE_AD_ID"))
        {
            AdsManager.CacheRwdAds("YOUR_REWARD_DOUBLE_AD_ID");
        }
        if (!AdsManager.IsReadyPlayAds(AdsType.Reward, "YOUR_REWARD_ADDCOUNT_AD_ID"))
        {
            AdsManager.CacheRwdAds("YOUR_REWARD_ADDCOUNT_AD_ID");
        }
    }

    public void InitMap(MapData map,bool bFirstLoad = true,bool isOverChapter = false) {

        // Ads are cached here only on reloads; for the first map, WaitTimeGoIt caches them after
        // its 2 s wait.
        if (!bFirstLoad)
        {
            AdsCaches();
        }

        GameIngUtils.bGameOver = false;
        GameIngUtils.bCanClick = false;

        // Copies the base speed into iplayer_speed, which OnBtnSureClick may also overwrite.
        if (!GameIngUtils.player_speed.Equals(GameIngUtils.iplayer_speed))
            GameIngUtils.iplayer_speed = GameIngUtils.player_speed;

        levelView.gameObject.SetActive(true);
        levelView.ShowLevel(UserInfoUtils.userLevel);

        // When a chapter has ended the board snaps to the origin; otherwise it eases there over 1
        // s.
        if(GameIngUtils.bOverChapter)
        {
            m_tfCentralAxis.localPosition = Vector3.zero;
            layoutGroup.localPosition = Vector3.zero;
        }
        else
        {
            m_tfCentralAxis.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.Linear);
            layoutGroup.DOLocalMove(Vector3.zero, 1).SetEase(Ease.Linear);
        }
        //关闭所有动画特效 炸开 烟雾
        if (null != playerControll.gameObject)
        {
            playerControll.PlayerResetInfo();
            playerControll.gameObject.SetActive(false);
            playerControll.transform.localPosition = Vector3.zero;
        }

        GameIngUtils.nextClick_creteSpeed = false;
        bLoadOk = true;

        // Clears the live container before building the new board, so tiles from an earlier map
        // are not left in it.
        for (int i = 0; i < layoutGroup.transform.childCount; i++)
        {
            Destroy(layoutGroup.transform.GetChild(i).gameObject);
        }
        layoutGroup.transform.DetachChildren();
        // map.turn decides which axis the two-tone tile pattern follows when _idx is computed
        // below.
        bool _bNorUL = 0.Equals(map.turn);
        // Rows are split on '&' and cells on ','. A cell is either a plain number or number_tag,
        // optionally followed by _flag.
        string[] _list_str = map.map.Split('&');
        int _iCenter_idx = -1;   //center
        int _iCenterX_idx = 0, _iCenterY_idx = 0;

        int _end_x = -1, _end_y = -1;

        List<int> list_map = new List<int>();
        List<int> list_lf = new List<int>();
        for (int j = 0; j < _list_str.Length; j++)
        {
            if (string.IsNullOrEmpty(_list_str[j])) continue;
            string[] _list_ = _list_str[j].Split(',');
            // Cells are read from last to first. For example, the row "1,2_f,3_z" yields 3 as
            // index 0 (the centre, i = 2), then 2 as index 1 (a flower cell), then 1 as index 2.
            for (int i = _list_.Length - 1; i >= 0; i--)
            {
                // Empty or single-space cells add nothing to list_map, so they shift every later
                // index.
                if (string.IsNullOrEmpty(_list_[i]) || _list_[i].Equals(" "))
                {
                    continue;
                }

                //for map line
                string[] _list_children = _list_[i].Split('_');

                if (_list_children.Length > 1)
                {
                    
                    int _num = int.Parse(_list_children[0]);
                    string _str_lit = _list_children[1];
                    list_map.Add(_num);
                    // With three parts, the third decides centre ("z") or end ("e"), and the
                    // second can still mark a flower or an end.
                    if (_list_children.Length.Equals(3))
                    {
                        if (_list_children[2].Equals("z"))
                        {
                            _iCenter_idx = list_map.Count-1;
                            _iCenterY_idx = j;
                            _iCenterX_idx = i;
                        }
                        else if (_list_children[2].Equals("e"))
                        {
                            //flag finish
                            _end_y = j;
                            _end_x = i;
                        }
                        if (_list_children[1].Equals("f"))
                        {
                            list_lf.Add(list_map.Count - 1);
                        }
                        else if (_str_lit.ToLower().Equals("e"))
                        {
                            //flag finish
                            _end_y = j;
                            _end_x = i;
                        }
                    }
                    else
                    {
                        // With two parts, "f" marks a flower cell and "e" the end; any other tag
                        // makes this cell the centre.
                        if (_str_lit.ToLower().Equals("f"))
                        {
                            list_lf.Add(list_map.Count - 1);
                        }
                        else if (_str_lit.ToLower().Equals("e"))
                        {
                            //flag finish
                            _end_y = j;
                            _end_x = i;
                        }
                        else
                        {
                            _iCenter_idx = list_map.Count - 1;
                            _iCenterY_idx = j;
                            _iCenterX_idx = i;
                        }

                    }
                }
                else
                {
                    // int.Parse throws on text that is not a number, which aborts the whole map
                    // build.
                    int _num = int.Parse(_list_[i]);
                    list_map.Add(_num);
                }

            }
        }

        // The row width counts every comma-separated part of the first row, empty ones included;
        // positions below assume all rows have this width.
        int _line_base = _list_str[0].Split(',').Length;

        grass_lit = new List<Grass>();

        Algorithm.getlitIntbyDiff(0, list_map.Count,2);

        List<Transform> list_tf = new List<Transform>();
        int _idx = 0;
        Dictionary<int, List<Transform>> dic_val = new Dictionary<int, List<Transform>>();



        for (int i = 0; i < list_map.Count; i++)
        {
            GameObject _obj = null;
            // A value of -1 creates no tile, but its index is still used up, so the tiles after it
            // keep their grid places.
            if (!list_map[i].Equals(-1))
            {
                // A value of 9 uses the second prefab and becomes a stone; it never enters
                // grass_lit.
                if (list_map[i].Equals(9))
                {
                    //石头
                    _obj = Instantiate(m_objGrass_1);
                }
                else
                {
                    _obj = Instantiate(m_objGrass);
                }

                _obj.transform.SetParent(layoutGroup.transform, false);
                // Receives the centre's row j as _icenter_x and its cell i as _icenter_y.
                InitMapPos(i, _line_base, _obj, _iCenterY_idx, _iCenterX_idx);

                Grass _grass = null;
                int _listY = i/ _line_base;

                    // The shade alternates by column (i / width) when turn is 0, otherwise by row
                    // (i % width).
                    if (_bNorUL)
                        _idx = i / _line_base % 2;
                    else
                        _idx = i% _line_base % 2;


                if (!list_map[i].Equals(9))
                {
                    _grass = _obj.transform.GetChild(0).GetComponent<Grass>();
                    _grass.SetImage(list_map[i], _idx);

                    //加入小路数字
                    grass_lit.Add(_grass);
                }
                else
                {
                    _grass = _obj.transform.GetChild(0).GetComponent<Grass>();
                    _grass.propType = PropType.Stone;
                }

                //在最后一定要加入集合
                if (dic_val.ContainsKey(_listY))
                {
                    dic_val[_listY].Add(_grass.transform);
                }
                else
                {
                    dic_val.Add(_listY, new List<Transform>()
                    {
                        _grass.transform
                    });
                }

                // Flower cells recorded during parsing are handed to GameIngUtils.AddFlowerTF once
                // every tile exists.
                if (list_lf.Contains(i))
                {
                    list_tf.Add(_grass.transform);
                }
            }
        }

        // Gives the board offset that Win moves to so the end cell comes into view; -1 values mean
        // the map has no end marker.
        v3_endMoveIng = GetOffset(_iCenterY_idx, _iCenterX_idx, _end_y, _end_x);
        
        GameIngUtils.AddFlowerTF(list_tf);
        
        GameIngUtils.SetGrassLit(grass_lit);
        StartCoroutine(WaitTimeGoIt(bFirstLoad));
    }

    /// <summary>
    /// 显示场景
    /// </summary>
    public void ShowScene()
    {
        m_objBg.SetActive(true);
        m_tfCentralAxis_scale.gameObject.SetActive(true);

    }
    private Vector3 v3_endMoveIng = Vector3.zero;
    /// <summary>
    /// 胜利回调
    /// </summary>
    /// <param name="action"></param>
    public void Win(System.Action action = null)
    {
        // Zooms back to scale 1 over 1 s while panning to v3_endMoveIng, and runs the callback
        // when the zoom finishes.
        m_tfCentralAxis_scale.DOScale(1, 1).SetEase(Ease.Linear).OnComplete(() => { 
            
            if(null != action)
                action();
        });
        m_tfCentralAxis.DOLocalMove(v3_endMoveIng, 1f).SetEase(Ease.Linear);
    }


    IEnumerator WaitTimeGoIt(bool _bFirstMap)
    {
        // Resets the scale before the 1 s zoom to 2.85, which matches the upper clamp in
        // ChangeDis.
        m_tfCentralAxis_scale.localScale = Vector3.one;

        if (_bFirstMap)
        {
            yield return new WaitForSeconds(2f);
            AdsCaches();
        }
        else
            yield return new WaitForSeconds(0.8f );

        ObjectPool.I.RefreshPool();
        GameIngUtils.isPlaying = true;

        // An extra 0.8 s wait applies unless a chapter has just ended, which matches the board
        // snapping instead of easing in InitMap.
        if (!GameIngUtils.bOverChapter)
            yield return new WaitForSeconds(0.8f);

        m_tfCentralAxis_scale.DOScale(2.85f, 1);

        yield return new WaitForSeconds(0.5f);

        //开始使用
        if (null != playerControll.gameObject)
        {
            if (!_bFirstMap)
            {
                // The player starts at z -888 and moves to z 0 over 0.35 s, so it drops onto the
                // board.
                playerControll.transform.localPosition = new Vector3(0, 0, -888);
                //里面只使用了z轴
                playerControll.transform.DOLocalMoveZ(0, 0.35f).SetEase(Ease.Linear);
            }
            playerControll.gameObject.SetActive(true);
        }
        if (!_bFirstMap)
        {
            yield return new WaitForSeconds(0.3f);
            m_tfLabelPar.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            // After the first map, play starts on its own: clicks unlock after 1.01 s, and a level
            // event is recorded. The first map instead waits for OnBtnStartClick.
            ClickEvent(false, true ,true);
        }
        else
        {
            m_tfLabelPar.gameObject.SetActive(true);
        }
    }

    //获取偏移量
    Vector3 GetOffset(int _icenter_x,int _icenter_y,int _end_x,int _end_y)
    {
        Vector3 _v3 = new Vector3();
        _v3.z = 0;
        // Each axis falls back to the centre index alone when no end cell was found. Example:
        // centre (j 2, i 1) and end (j 4, i 3) give x = (2 - 4) * 44 = -88 and y = (1 - 3) * 44 =
        // -88.
        if (_end_x.Equals(-1))
        {
            _v3.x = _icenter_x * gridValue;
        }
        else
        {
            _v3.x = (_icenter_x - _end_x) * gridValue;
        }

        if (_end_y.Equals(-1))
        {
            _v3.y = -_icenter_y * gridValue;
        }
        else
        {
            _v3.y = (_icenter_y - _end_y) * gridValue;
        }
        return _v3;
    }

    void InitMapPos(int id,int _base,GameObject obj,int _icenter_x,int _icenter_y)
    {
        Vector3 _v3 = new Vector3();
        _v3.z = 0;
        // The column is id / width and the row is id % width. With width 5, centre (j 2, i 1) and
        // id 7: x = (1 - 2) * 44 = -44 and y = -(2 - 3) * 44 = 44.
        _v3.x = (id / _base - _icenter_x) * gridValue;
        _v3.y = -(id % _base - (_base - _icenter_y - 1)) * gridValue;
        obj.transform.localPosition = _v3;
    }

    /// <summary>
    /// 更新变化后的 地图中心点
    /// </summary>
    /// <param name="vector3">偏移的距离</param>
    /// <param name="_timer"></param>
    public void UpdateCentralAxisLK(Vector3 vector3,float _timer =0)
    {

        // The offset is added in world space; a zero _timer applies it at once, and any other
        // value tweens there over _timer seconds.
        var _v3 = vector3 + m_tfCentralAxis.position;
        if (_timer.Equals(0))
        {
            m_tfCentralAxis.position = _v3;
            return;
        }

        m_tfCentralAxis.DOMove(_v3,_timer);
    }

    float flastTime;

    /// <summary>
    /// 地图正在移动中
    /// </summary>
    bool isMoveIng { get {

            // The board counts as moving for 0.51 s after flastTime.
            if (Time.realtimeSinceStartup - flastTime < 0.51f)
                return true;
            return false;
        } }

    Transform tf_end;
    Tween tween_move_pos;
    Vector3 vector3_posend;

    //计算中心点位置
    public IEnumerator StopTween(float timer)
    {
        yield return null;
        // Pauses any running pan, waits timer + 0.2 s, then re-centres on the player over 0.3 s if
        // a pan is still held; UpdateCentralAxis_R kills the paused tween.
        if (null != tween_move_pos)
            tween_move_pos.Pause();
        yield return new WaitForSeconds(timer+0.2f);
        if (null != tween_move_pos)
            UpdateCentralAxis_R(player.transform_center, 0.3f);
    }

    /// <summary>
    /// Pans the board so the target lands on tfStartPos. Any running pan is killed first, so the
    /// latest call always wins.
    /// </summary>
    public void UpdateCentralAxis(Transform tf_target ,float speed = 0.05f , System.Action action = null)
    {
        tf_end = tf_target;

        var _v3 = tf_end.position;

        // Moving the axis by this difference carries a target that moves with m_tfCentralAxis onto
        // tfStartPos.
        Vector3 _off = GameIngUtils.tfStartPos.position - _v3;

        if (null != tween_move_pos)
        {
            // In DOTween, Kill without completing skips OnComplete, so the replaced pan's action
            // never runs.
            tween_move_pos.Kill();
        }
        var _v3end = _off + m_tfCentralAxis.position;
        vector3_posend = _v3end;
        tween_move_pos =  m_tfCentralAxis.DOMove(_v3end, speed).SetEase(Ease.Linear).OnComplete(()=> {
            if (null != action)
                action();
            // Clearing the field on completion tells StopTween that no pan is left to resume.
            tween_move_pos = null;
            
        });
        tween_move_pos.OnUpdate(() => {
            MoveUpdate();
        });

    }

    /// <summary>
    /// Does the same as UpdateCentralAxis, but without the per-frame MoveUpdate hook.
    /// </summary>
    public void UpdateCentralAxis_R(Transform tf_target, float speed = 0.05f, System.Action action = null)
    {
        tf_end = tf_target;

        var _v3 = tf_end.position;

        Vector3 _off = GameIngUtils.tfStartPos.position - _v3;

        if (null != tween_move_pos)
        {
            tween_move_pos.Kill();
        }
        var _v3end = _off + m_tfCentralAxis.position;
        vector3_posend = _v3end;
        tween_move_pos = m_tfCentralAxis.DOMove(_v3end, speed).SetEase(Ease.Linear).OnComplete(() => {
            if (null != action)
                action();
            tween_move_pos = null;
        });
    }

    void MoveUpdate()
    {

    }

    IEnumerator WaitFor()
    {
        yield return new WaitForSeconds(1.01f);
        // The wait of just over 1 s keeps taps locked until the player's drop and the opening
        // animations have finished.
        GameIngUtils.bCanClick = true;
    }

    public void ClickEvent(bool _bPlay,bool LoadOk = false,bool bneed =false)
    {
        // While ChangeDis is zooming, every call returns here, before the haptic pulse.
        if (GameIngUtils.isStop)
            return;
        TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);

        if (_bPlay)
        {
            //播放方块
            if (GameIngUtils.bCanClick && playerControll.gameObject.activeSelf)
            {
                // A play tap flips Change between 0 and 1, but only once clicks are unlocked and
                // the player is visible.
                playerControll.Change = playerControll.Change.Equals(0) ? 1 : 0;
            }

        }
        else
        {
            //开始游戏  
            if (!playerControll.gameObject.activeSelf)
                return;

            m_btnStart.SetActive(false);
            // The limits come from the parents of the first and last non-stone tiles, so grass_lit
            // must hold at least one tile or the indexing throws.
            playerControll.setLimit(grass_lit[0].transform.parent.position.x, grass_lit[grass_lit.Count - 1].transform.parent.position.y, grass_lit[grass_lit.Count - 1].transform.parent.position.x, grass_lit[0].transform.parent.position.y);
            playerControll.playerLength = 160;
            playerControll.Change = 0;
            playerControll.isPlaying = true;

            //复活的时候需要有个判定
            if(bLoadOk)
                TestAddEvent();
        }

        if (LoadOk)
        {
            StartCoroutine(WaitFor());
        }
        if (bneed)
        {
            DataStatisticsManager.EventComplete(DataStatisticsType.Level, "", AdsManager.userlevel.ToString());
        }
    }

    private void OnBtnStartClick()
    {
        ClickEvent(false,true,true);
    }

    private void OnBtnChangeClick()
    {
        
    }

    /// <summary>
    /// 清除值
    /// </summary>
    public void ResetValue()
    {
        feverState = false;
        feverManager.iFeverPro = 0;
        playerControll.transform.localPosition = Vector3.zero;
        GameIngPresenters.SetPlayerControll(playerControll);
    }

    private void OnBtnSureClick()
    {
        string _slen = text_length.text;
        string _sspeed = text_speed.text;

        try
        {
            if (!string.IsNullOrEmpty(_slen))
            {
                // Each value is applied as soon as it parses, so a bad speed entry still leaves a
                // new length in place; zero or negative values are ignored.
                int _ilen = int.Parse(_slen);

                if (_ilen > 0)
                    playerControll.playerLength = _ilen;
            }

            if (!string.IsNullOrEmpty(_sspeed))
            {
                float _fsp = float.Parse(_sspeed);

                if (_fsp > 0)
                    GameIngUtils.iplayer_speed = _fsp;
            }
        }
        catch (System.Exception e)
        {
            // A parse failure is only logged.
            Debug.LogError("e:" + e);
        }
    }

    /// <summary>
    /// 地图动画显示 1
    /// </summary>
    /// <param name="num"></param>
    public void ShowLabelDH_1(int num,GameObject goo,Color _color)
    {
        Text _text_lbl = goo.GetComponent<Text>();
        // The label grows to scale 1 over 1 s, fades over 0.5 s, and is then destroyed rather than
        // pooled.
        _text_lbl.fontSize = 60;
        _text_lbl.text = string.Format("+{0}", num);
        _text_lbl.color = _color;
        _text_lbl.transform.DOScale(1f, 1f).SetEase(Ease.Linear).OnComplete(() => {
            _text_lbl.DOFade(0, 0.5f).OnComplete(() => { Destroy(_text_lbl.gameObject); });
        });
    }

    /// <summary>
    /// 地图动画显示
    /// </summary>
    /// <param name="num"></param>
    public void ShowLabelDH(int num, GameObject goo, Color _color, System.Action action = null)
    {
        Text _text_lbl = goo.GetComponent<Text>();
        _text_lbl.fontSize = 80;
        Color _lblColor = _text_lbl.color;
        // Alpha is forced back to 1 because pooled labels return from PutBack_Lbl faded to 0.
        _lblColor.a = 1;
        _text_lbl.color = _lblColor;
        _text_lbl.text = string.Format("+{0}", num);

        var _posY = m_textScore.transform.localPosition;
        // The label flies to 50 units below the score text's local position, fades over 0.2 s,
        // goes back to the pool, and only then runs the callback.
        _posY.y -= 50;

        _text_lbl.transform.DOLocalMove(_posY, 1f).SetEase(Ease.Linear).OnComplete(() => {
            _text_lbl.DOFade(0, 0.2f).OnComplete(() => { ObjectPool.I.PutBack_Lbl(goo); if (null != action) action(); });
        });
    }

    private void OnBtnReturnClick()
    {
        UIManager.Main.GoToScreen("MainUIWindow", null, null, null);
    }

    private void OnBtnNextClick()
    {
        GameIngPresenters.Win();
    }

    protected override void OnAndroidBack()
    {
        GameViewPresenters.OpenWindow("NomalQuitWindow");
    }
}
