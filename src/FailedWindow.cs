/*
 * Game-over window. OnLoad shows the level, the saved score and the round score, hides the in-game
 * label and the revive button, and uses the stage index and rebirth record to decide whether a
 * revive may be offered. A one-second repeat polls for a reward ad and reveals the revive button
 * once one is available. Continue plays that ad and, on success, resumes the same stage. Quit
 * clears the score, stage and rebirth state, draws a new run and reloads the game behind a loading
 * screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.RectTransform;

public class FailedWindow : MenuWindow
{
    [SerializeField]
    private LevelView levelView;
    [SerializeField]
    private Text text_history;
    [SerializeField]
    private Text text_score;
    [SerializeField]
    private GameObject m_objFuhuo;

    [SerializeField]
    private MenuWindow menuWindow;
    [SerializeField]
    private Transform transform_anima;

    private bool bCanShow = false;

    private int _index;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        var Rect_SafeAreaBg = base.SafeAreaContainer;
        // A negative bottom safe-area offset is passed to the menu as a positive bottom inset.
        if (Rect_SafeAreaBg.offsetMin.y < 0)
        {
            menuWindow.SetArea(new Vector2(Rect_SafeAreaBg.offsetMin.x, -Rect_SafeAreaBg.offsetMin.y),new Vector2());
        }


        levelView.ShowLevel(UserInfoUtils.userLevel, false);
        text_history.text = UserInfoUtils.history.ToString();
        GameIngView.I.m_tfLabelPar.gameObject.SetActive(false);
        text_score.text = GameIngView.I.Score.ToString();
        GameIngPresenters.playerControll.ResetLength(false);
        m_objFuhuo.SetActive(false);
        
        // On stage 0, bCanShow keeps its previous value, which starts false. On stages 1-3, a
        // revive is offered only if iRebirthNum is 0 or less. From stage 4 on, it is offered
        // unless the last revive was recorded at stage 4.
        if(DynamiPointUtils.iDynamiPointId >= 1)
        {
            if (DynamiPointUtils.iDynamiPointId < 4)
            {
                bCanShow = GameIngUtils.iRebirthNum <= 0;
            }
            else
            {
                bCanShow = !GameIngUtils.iRebirthNum.Equals(4);
            }
        }
        
        InvokeRepeating(nameof(InvokeTime), 0f, 1f);
        transform_anima.DOScale(1, .8f);
    }

    private string _adsId = string.Empty;
    private bool bHaveAds()
    {
        bool b_have = false;
        bool isHaveAds;
        // A non-empty ad name counts as available and is kept in _adsId for Continue to play.
        _adsId = AdsManager.getShowAdsName(AdsType.Reward,"REWARD_AD_SLOT_ID", "消灭杂草-激励复活", out isHaveAds);
        if (!string.IsNullOrEmpty(_adsId))
        {
            b_have = true;
        }

        return b_have;
    }

    /// <summary>
    /// Repeats every second until a reward ad is available, then shows the revive button and stops;
    /// OnDisable stops the repeats with the window.
    /// </summary>
    private void InvokeTime()
    {
        if (bHaveAds())
        {
            m_objFuhuo.SetActive(bCanShow);
            CancelInvoke(nameof(InvokeTime));
        }
    }

    private void OnBtnContinueClick()
    {
        // Only a successful ad resumes play. The game flags and HUD are restored, the revive is
        // recorded as the current stage index, and the window closes before GameIngView.ClickEvent
        // runs.
        AdsManager.RwdAdsShow("REWARD_AD_SLOT_ID", _adsId, (state, bok) => {
            if (bok)
            {
                GameIngUtils.isStop = false;
                GameIngUtils.isPlaying = true;
                GameIngUtils.bCanClick = true;
                GameIngUtils.bGameOver = false;
                GameIngView.I.m_tfLabelPar.gameObject.SetActive(true);
                GameIngView.I.levelUI.SetActive(true);
                GameIngUtils.iRebirthNum = DynamiPointUtils.iDynamiPointId;
                CloseClick();
                GameIngView.I.ClickEvent(false,false,false);
            }
        });
       

    }

    private void OnBtnQuitClick()
    {
        GameIngView.I.Score = 0;
        GameIngUtils.iRebirthNum = 0;
        // Runs before the stage index is zeroed and draws a fresh map run.
        DynamiPointUtils.DynamicPointClick(DynamiPointUtils.iDynamiPointId);
        GameIngUtils.chapterScore = 0;
        DynamiPointUtils.iDynamiPointId = 0;
        CloseClick();
        GameIngPresenters.ShowLoadingUI(() =>
        {
            GameIngPresenters.ResetGame();
        });
    }

    private void CloseClick()
    {
        GameViewPresenters.CloseWindow("FailedUI");
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke(nameof(InvokeTime));
    }

    /// <summary>
    /// The Android back key opens the quit window instead of closing this one.
    /// </summary>
    protected override void OnAndroidBack()
    {
        GameViewPresenters.OpenWindow(nameof(NomalQuitWindow));
    }
}
