/*
 * Static presenter that drives in-game flow for the GameIngView singleton. It forwards camera and
 * axis moves, spawns pooled cut-grass effects, score labels, flowers and seeds, and animates score
 * changes with DOTween. Win and Failed end a run. Win advances the level when DynamiPointUtils
 * reports the last point, waits, plays the flower ending through ingView.Win, then opens WinUI,
 * shows an interstitial or loads the next map. StoneCollider and StoneOther share tween_stone and
 * action_end_stone, so a new stone hit first finishes the previous slowdown. Coroutines run on
 * GameIngView.I or GameView.I because a static class cannot host them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 游戏进行中控件
/// </summary>
public static class GameIngPresenters   
{
    /// <summary>
    /// Read on every use, so it always follows whatever GameIngView.I currently is.
    /// </summary>
    private static GameIngView ingView => GameIngView.I;

    //玩家控制器组件
    public static PlayerControll playerControll = null;

    /// <summary>
    /// 赋值玩家控制器
    /// </summary>
    /// <param name="_player"></param>
    public static void SetPlayerControll(PlayerControll _player)
    {
        // Win and Failed call methods on playerControll directly, so it must be set before a level
        // ends.
        playerControll = _player;
    }


    /// <summary>
    /// 主摄像机到玩家的远近
    /// </summary>
    /// <param name="_dis_change"></param>
    /// <param name="_timer"></param>
    public static void ChangeDis(float _dis_change,float _timer)
    {
        ingView.ChangeDis(_dis_change, _timer);
    }


    /// <summary>
    /// 结束游戏
    /// </summary>
    public static void ShowWinDH()
    {
        GameIngView.I.StartCoroutine(OverDH());
    }
    private static IEnumerator OverDH()
    {
        // Waits one frame before choosing a loading path. Mid-chapter it uses the view's own
        // loading UI. After a finished chapter it uses ShowLoadingUI below with the
        // NextLevelManager animation. Both paths end in NextGame.
        yield return null;
        if (!GameIngUtils.bOverChapter)
        {
            ingView.ShowLoadingUI(() => NextGame()); //进行过场加载   
        }
        else
        {
            ShowLoadingUI(() => NextGame()); //进行过场加载   
        }
    }



    /// <summary>
    /// ingView.Win receives action_win. That action spawns a flower on each transform in
    /// GameIngUtils.transforms_flower, sets Fl_Cl on its FlowerColor, then hands action to
    /// FlowerDH.
    /// </summary>
    public static void ShowWinDH(System.Action action = null)
    {
        var action_win = new System.Action(() =>
        {
          for (int i = 0; i < GameIngUtils.transforms_flower.Count; i++)
          {
              CreateFlowerAt(GameIngUtils.transforms_flower[i]).GetComponent<FlowerColor>().Fl_Cl = true; //生成花
          }
          GameIngView.I.StartCoroutine(FlowerDH(action));
        });
            

        ingView.Win(action_win);//保底游戏结束
      

    }

    /// <summary>
    /// 游戏结束动画,广告过关
    /// </summary>
    private static IEnumerator FlowerDH(System.Action action = null)
    {
        // The caller's follow-up runs one second after the flowers are spawned; a null action is
        // skipped.
        yield return new WaitForSeconds(1f);
        if (null != action)
            action();
    }


    #region 草、花控件
    public static GameObject PlayGrass_CutDH(Transform grass ,float dur,System.Action callback = null)
    {
        // A pooled object is reparented under grass, keeping its world pose, and its local
        // transform is then reset so it sits on the grass. It plays the drop animation, and
        // HiddenObj returns it to the pool after dur seconds.
        GameObject obj = ObjectPool.I.GetBullet();  //从弹药库获取
        obj.transform.SetParent(grass, true);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        obj.transform.localScale = Vector3.one;
        obj.GetComponentInChildren<Animator>().SetBool("drop", true);

        GameView.I.StartCoroutine(HiddenObj(dur, obj,callback));
        return obj;
    }

    private static IEnumerator HiddenObj(float dur, GameObject obj,System.Action callback)
    {
        // The object is put back into the pool before callback runs.
        yield return new WaitForSeconds(dur);
        ObjectPool.I.PutBack_Bullet(obj); //隐藏在武器库
        if (null != callback)
            callback();
    }



    /// <summary>
    /// 上升分数
    /// </summary>
    /// <param name="_add"></param>
    public static void UpdateScore(int _add)
    {
        // A running score tween is completed first, so the target is computed from the score that
        // includes every earlier addition.
        if (null != tween_score)
            tween_score.Kill(true);
        // The added amount is doubled in fever. For example, adding 10 while isFeverState gives
        // 20, so Score 100 tweens to 120 over 0.01 s and chapterScore also grows by 20.
        int _origin = ingView.Score;

        if (ingView.isFeverState)
            _add *= 2;//  FeverTime 2倍

        _origin += _add;
        GameIngUtils.chapterScore += _add;

        // The tween is kept in tween_score and cleared on completion, so the next call can tell
        // whether one is still running.
        tween_score = DOTween.To(() => ingView.Score
        , (v) =>
        {
            ingView.Score = v;
        }, _origin, 0.01f).OnComplete(() => tween_score = null);
    }
    private static Tween tween_score = null;
    #endregion

    /// <summary>
    /// 中心轴横向移动
    /// </summary>
    /// <param name="vector3"></param>
    /// <param name="_timer"></param>
    public static void UpdateCentralAxisLK(Vector3 vector3, float _timer = 0)
    {
        ingView.UpdateCentralAxisLK(vector3, _timer);
    }


    /// <summary>
    /// 中心轴移动
    /// </summary>
    /// <param name="tf_target"></param>
    /// <param name="_speed"></param>
    public static void UpdateCentralAxis(Transform tf_target, float _speed = .5f)
    {
        ingView.UpdateCentralAxis(tf_target, _speed);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public static void Win()
    {
        // Hides the floating labels, then asks DynamiPointUtils whether this was the last point
        // before UpdateDynamicPointType runs.
        ingView.m_tfLabelPar.gameObject.SetActive(false);
        
        bool isEndLv;
        int chapterId;
        // The return value decides the userLevel increment, while the out value isEndLv decides
        // the chapter bookkeeping and the ending branch below.
        if (DynamiPointUtils.isEndLv(out isEndLv, out chapterId))
            UserInfoUtils.userLevel ++;
        
        DynamiPointUtils.UpdateDynamicPointType();
        playerControll.ResetLength(true);
        GameIngUtils.isPlaying = false;

        GameIngView.I.RemoveAddEvent();  //移除玩家吃东西事件
        GameIngUtils.bOverChapter = isEndLv;
        if(isEndLv)
        {
            // At a chapter end, the chapter score moves to iOverChapterScore and is reset, and the
            // rebirth count starts over.
            GameIngUtils.iOverChapterScore = GameIngUtils.chapterScore;
            GameIngUtils.chapterScore = 0;
            GameIngUtils.iRebirthNum = 0;   //章节分数
        }

        if (isEndLv)
        {
            DynamiPointUtils.iNoneOpenAdsCnt = 0;
            // Chapter end: after waitTimeWin and the flower ending, WinUI always opens, and an
            // interstitial follows when AdsStrategyManager.InterAdsJudge allows one.
            GameIngView.I.StartCoroutine(waitTimeWin(() => {
                ShowWinDH(() => {
                    GameViewPresenters.OpenWindow("WinUI");
                    string _strType = string.Empty;
                    if (AdsStrategyManager.InterAdsJudge(out _strType))
                    {
                        AdsManager.InterAdsShow("YOUR_INTER_AD_ID", _strType);
                    }
                });
            }));
        }
        else
        {
            // Mid-chapter: WinUI opens only together with an interstitial. Otherwise the
            // parameterless ShowWinDH goes straight to loading the next map.
            GameIngView.I.StartCoroutine(waitTimeWin(() => {
                ShowWinDH(() => {
                    string _strType = string.Empty;
                    if (AdsStrategyManager.InterAdsJudge(out _strType))
                    {
                        AdsManager.InterAdsShow("YOUR_INTER_AD_ID", _strType);
                        GameViewPresenters.OpenWindow("WinUI");
                    }
                    else
                    {
                        ShowWinDH();
                    }
                });
            })); 
        }
    }


    private static IEnumerator waitTimeWin( System.Action action)
    {
        // After 0.3 s an active player slides to local z -2500 over 2 s. The action fires 0.5 s
        // later, while that move is still running.
        yield return new WaitForSeconds(0.3f);
        if (ingView.player.gameObject.activeSelf)
        {
            ingView.player.transform.DOLocalMoveZ(-2500, 2).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(0.5f);
        action();
    }



    #region 其他创建物体

    /// <summary>
    /// A zero scale or position counts as not given and becomes scale one or the local origin, so
    /// an explicit Vector3.zero cannot be requested. The object is parented keeping its world pose,
    /// then its local transform is overwritten.
    /// </summary>
    public static GameObject CreateObjAt(Transform tf, GameObject model, Vector3 _position = default(Vector3), Vector3 _scale = default(Vector3))
    {
        GameObject obj = GameObject.Instantiate(model);
        obj.transform.SetParent(tf, true);
        if (_scale.Equals(default(Vector3)))
        {
            obj.transform.localScale = Vector3.one;
        }
        else
        {
            obj.transform.localScale = _scale;
        }
        if (_position.Equals(default(Vector3)))
        {
            obj.transform.localPosition = Vector3.zero;
        }
        else
        {
            obj.transform.localPosition = _position;
        }
        obj.transform.localRotation = Quaternion.identity;
        return obj;
    }

    /// <summary>
    /// 已当前物体为中心，生成lbl增加显示,（生成） FeverTime 1x
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="_num"></param>
    public static void CreateAddLbl(Transform transform,int _num,Color cl = default(Color),System.Action action = null)
    {
        // The shown number is doubled in fever, matching the doubling inside UpdateScore, so
        // callers pass the base amount to both.
        if (ingView.isFeverState)
            _num *= 2;
        // Projects the target to screen space, zeroes z and maps it back to world space, so the
        // label appears where the target is on screen. Its local z is then pinned to -8000 under
        // m_tfLabelPar.
        Vector3 _vector3_screen = Camera.main.WorldToScreenPoint(transform.position);
        _vector3_screen.z = 0;
        Vector3 _vector3_world = Camera.main.ScreenToWorldPoint(_vector3_screen);

        GameObject obj = ObjectPool.I.GetLbl();
        obj.transform.SetParent(ingView.m_tfLabelPar, true);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = _vector3_world;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y,-8000);

        ingView.ShowLabelDH( _num,obj,cl,action);
    }

    public static GameObject CreateFlowerAt(Transform tf)
    {
        return CreateObjAt(tf, PublicPropertyManager.I.objFloor);
    }

    /// <summary>
    /// 生成种子
    /// </summary>
    /// <param name="tf"></param>
    /// <returns></returns>
    public static GameObject CreateSeedAt(Transform tf)
    {
        // The seed is created under the parent of tf, as a sibling of it.
        return CreateObjAt(tf.parent, PublicPropertyManager.I.objSeed);
    }

    /// <summary>
    /// 种子抛物线,石头变草
    /// </summary>
    /// <param name="tf_start"></param>
    /// <param name="tf_end"></param>
    public static void SeedGrowDH(Transform tf_start, Grass tf_end)
    {
        // The seed is moved under tf_end, keeping its world position, and travels to the local
        // origin. On arrival it is destroyed and tf_end becomes Floor, which makes that Grass
        // spawn a flower.
        GameObject obj = CreateSeedAt(tf_start); 
        MoveTo _moveTo = obj.GetComponent<MoveTo>();
        _moveTo.transform.GetComponentInChildren<Animator>().SetBool("move", true);
        _moveTo.transform.SetParent(tf_end.transform, true);
         _moveTo.MoveTodh(Vector3.zero, true, () =>
         {
             GameObject.Destroy(obj);
             tf_end.propType = PropType.Floor;
         });
    }
    #endregion

    private static bool isOverSpeed=false;
    private static Tween tween_stone = null;
    /// <summary>
    /// CloseAllCor stops every coroutine on each behaviour held in this list.
    /// </summary>
    public static List<MonoBehaviour> lit_l = new List<MonoBehaviour>();

    public static void CloseAllCor()
    {
        for (int i = 0; i < lit_l.Count; i++)
        {
           lit_l[i].StopAllCoroutines();
        }
    }

    public static System.Action action_end_stone = null;
    /// <summary>
    /// StoneOther first ends a running slowdown and invokes its pending end action. Speed then
    /// drops to 4 and tweens back to player_speed over 0.3 s.
    /// </summary>
    public static void StoneCollider(System.Action action = null)
    {
        StoneOther();


        action_end_stone = () =>
        {
            tween_stone = null;
            if (null != action)
                action();

            isOverSpeed = false;//添加是否加速控制变量，游戏结束正常速度
            GameIngUtils.iplayer_speed = GameIngUtils.player_speed;
        };
       
        GameIngUtils.UpdateEnable();

        GameIngUtils.iplayer_speed = 4;
        // On completion, action_end_stone runs and is cleared. It nulls tween_stone, runs the
        // caller's action and restores player_speed.
        tween_stone = DOTween.To(() => GameIngUtils.iplayer_speed, (v) =>
        {
            GameIngUtils.iplayer_speed = v;
        }, GameIngUtils.player_speed, 0.3f).OnComplete(() =>
        {
            action_end_stone();
            action_end_stone = null;
        }); //石头缓慢通过
    }

    private static void StoneOther()
    {
        // Kill without completing skips OnComplete, so the pending end action is invoked here by
        // hand.
        if (null != tween_stone)
        {
            tween_stone.Kill();
            if (null != action_end_stone)
            {
                action_end_stone();
                action_end_stone = null;
            }
        }
    }

    /// <summary>
    /// 章节过关/简本通过奖励
    /// </summary>
    public static void ShowLoadingUI(System.Action action)
    {
        // Shows the level transition, runs action after 1.3 s while the animation is still
        // playing, and hides levelManager 1.5 s after that.
        ingView.levelManager.gameObject.SetActive(true);
        ingView.levelManager.ShowNextLevelAnima();
        GameIngView.I.StartCoroutine(LoadingUI(action));
    }

    static IEnumerator LoadingUI(System.Action action)
    {
        yield return new WaitForSeconds(1.3f);

        action();
        yield return new WaitForSeconds(1.5f);
        ingView.levelManager.gameObject.SetActive(false);
    }

    /// <summary>
    /// 游戏失败
    /// </summary>
    public static void Failed()
    {
        //在游戏结束的最后花费时增添复活功能
        if (ingView.feverState&&ingView.feverManager.iFeverPro>=3)
        {
            // In the flower fever stage with iFeverPro of 3 or more, failure is replaced.
            // action_length is removed from the timer and run once, and play continues.
            TimerEventManager.I.RemoveEvent(ingView.action_length);
            ingView.action_length();//花的阶段有重生功能
            return;
        }

        // Otherwise the run ends: flags are set, eat events are removed, FailedUI opens, play
        // pauses, and the score replaces UserInfoUtils.history when it is higher.
        GameIngUtils.bGameOver = true;
        GameIngUtils.isPlaying = false;
        GameIngView.I.RemoveAddEvent();

        ingView.m_tfLabelPar.gameObject.SetActive(false);
        GameViewPresenters.OpenWindow("FailedUI");
        playerControll.PauseGame();   //重要暂停游戏

        if (ingView.Score > UserInfoUtils.history)
            UserInfoUtils.history = ingView.Score;
    }
    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public static void ResetGame()   //重新开始游戏
    {
        // ResetGame and NextGame behave the same way; which map loads depends only on the current
        // DynamiPointUtils.iDynamiPointId.
        ingView.ResetValue();
        LoadMap(false);
    }

    /// <summary>
    /// 下一关游戏
    /// </summary>
    public static void NextGame()
    {
        ingView.ResetValue();
        LoadMap(false);
    }

    /// <summary>
    /// 根据地图ID生成地图数据 bFirst是否是第一次打开游戏（加时间）
    /// </summary>
    /// <param name="bFirst"></param>
    public static void LoadMap(bool bFirst = true,bool isOverChapter = false)
    {
        // Both arguments except bFirst are ignored; the map is picked by the current dynamic point
        // id.
        MapData mapData = DynamiPointUtils.mapDatas_now[DynamiPointUtils.iDynamiPointId];
        ingView.InitMap(mapData, bFirst);
    }
}
