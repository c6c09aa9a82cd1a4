/*
 * Win window that pops in its panel and shows the level view once a chapter is over. Once a second
 * it polls for a reward ad to decide whether to show the video button. A watched ad turns on a
 * timed ad-free flag. Next, quit and a watched ad each close "WinUI" and call
 * GameIngPresenters.ShowWinDH.
 */
using DG.Tweening;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.UI;
public class WinWindow : WindowView
{
    [SerializeField] private Transform transform_anima;
    [SerializeField] private GameObject m_objVideo;
    [SerializeField] private LevelView levelView;

    bool bCanShow = false;
    string _adsId = string.Empty;

    int _index;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        m_objVideo.SetActive(false);
        transform_anima.DOScale(1, 0.8f);

        // The video button can appear only after a chapter and only while the ad-free flag is off.
        bCanShow = GameIngUtils.bOverChapter;

        if (AdsStrategyManager.m_bFreeToWatchInterAds)
        {
            bCanShow = false;
        }
        
        if (GameIngUtils.bOverChapter)
        {
            levelView.gameObject.SetActive(true);
            levelView.ShowLevel(UserInfoUtils.userLevel, GameIngUtils.bOverChapter);
        }
        // Polling starts at once and repeats every second until an ad is found or the window is
        // disabled.
        InvokeRepeating("InvokeTime", 0f, 1f);
    }

    bool bHaveAds()
    {
        bool b_have = false;
        bool isHaveAds;
        _adsId = AdsManager.getShowAdsName(AdsType.Reward, "YOUR_REWARD_AD_SLOT_ID", "消灭杂草-激励免广告",out isHaveAds);

        if (!string.IsNullOrEmpty(_adsId))
        {
            b_have = true;
        }

        return b_have;
    }

    /// <summary>
    /// Repeats every second while no ad is ready, the button staying hidden; OnDisable stops the
    /// repeats with the window.
    /// </summary>
    void InvokeTime()
    {
        if (bHaveAds())
        {
            // Polling stops as soon as an ad is found, even when bCanShow keeps the button hidden.
            m_objVideo.SetActive(bCanShow);
            CancelInvoke("InvokeTime");
        }
    }

    void OnBtnNextClick()
    {
        CloseClick();
        GameIngPresenters.ShowWinDH();
    }
    void OnBtnGetClick()
    {
        AdsManager.RwdAdsShow("YOUR_REWARD_AD_SLOT_ID", _adsId, (state, bok) =>
        {
            // When bok is false nothing happens, and the window stays open.
            if (bok)
            {
                AdsStrategyManager.m_bFreeToWatchInterAds = true;
                int iCount = 0;

                // A positive count replaces the ad-free duration; zero or less keeps the previous
                // value.
                iCount = DataStatisticsManager.RwdBreaksTimeCnt ();
                if (iCount > 0)
                {
                    AdsStrategyManager.m_iFreeToWatchInterAds = iCount;
                }
                // The ad-free flag clears once the timer has waited m_iFreeToWatchInterAds.
                TimerEventManager.I.AddEvent(
                    AdsStrategyManager. m_iFreeToWatchInterAds,
                    () =>
                    {
                        AdsStrategyManager.m_bFreeToWatchInterAds = false;
                    }
                );

            CloseClick();
            GameIngPresenters.ShowWinDH();
        }
        });
    }
    void OnBtnQuitClick()
    {
        CloseClick();
        GameIngPresenters.ShowWinDH();
    }

    void CloseClick()
    {
        GameViewPresenters.CloseWindow("WinUI");
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke("InvokeTime");
    }
    protected override void OnAndroidBack()
    {
        GameViewPresenters.OpenWindow("NomalQuitWindow");
    }
}
