/*
 * Decides when interstitial and reward ads may play. The interstitial choice combines the remote
 * policy check in DataStatisticsManager with AdsManager's channel selection. A separate counter
 * limits interstitials to set pass counts within a chapter. Reward decisions read flags kept here
 * or in DynamiPointUtils.
 */
using System;
using  PriviRio.Framework;
using melnotra.advertising;
using melnotra.datastatistics;
using PriviRio.Common;
using UnityEngine;


public static class AdsStrategyManager
{
    //---------------------

    /// <summary>
    /// 跨关事件
    /// </summary>
    public static void CrossLevelEvent()
    {

    }


    //---------------------
    //---------------------

    /// <summary>
    /// 插屏广告
    /// 判定策略
    /// </summary>
    public static bool InterAdsJudge(out string _outadsName)
    {
        _outadsName = string.Empty;
        bool r = false;
        // The policy is checked with the combined level from AdsManager.userlevel; a null or empty
        // channel name leaves the result false even when the policy allows play.
        if (DataStatisticsManager.CanPlayAdsOfType("YOUR_INTER_PASS_SLOT_ID", AdsManager.userlevel))
        {
            bool isHaveAds = false;
            _outadsName = AdsManager.getShowAdsName(AdsType.Inter, "YOUR_INTER_PASS_SLOT_ID", "消灭杂草-插屏过关", out isHaveAds);
            if (!string.IsNullOrEmpty(_outadsName))  r = true;
        }
        return r;
    }

    /// <summary>
    /// 用于控制插屏间隔，请勿修改
    /// </summary>
    public static float m_iFreeToWatchInterAds = 180;     /// 播放插屏引导之后，后续插屏免播时长

    /// <summary>
    /// 用于控制插屏间隔，请勿修改
    /// </summary>
    public static bool m_bFreeToWatchInterAds = false;     /// 当前是否免播插屏标记

    /// <summary>
    /// 用于暂时缓存引导类型的插屏广告，防止未成功播放
    /// </summary>
    public static bool m_bReadyPlayInterAds = false;     /// 即将播放引导插屏状态（防止加载未成功）

    public static int m_iInterAdsShowCnt = 0;               /// 控制插屏节点


    /// <summary>
    /// 过度关卡
    /// </summary>
    /// <param name="_overChapter">是否过度关卡</param>
    /// <param name="idx">当前过关次数</param>
    /// <returns>是否播放插屏广告</returns>
    public static bool InterAdsJudge(bool _overChapter, int idx)
    {
        bool r = false;
        //屏蔽间隔播放
        if (m_bFreeToWatchInterAds)
        {
            return false;
        }

        //每次进游戏
        if (idx.Equals(1) && m_iInterAdsShowCnt.Equals(0))
        {
            r = true;
        }
        //每一关再播放一次
        if (idx.Equals(3) && m_iInterAdsShowCnt.Equals(1))
        {
            r = true;
        }

        if (r)
        {
            m_iInterAdsShowCnt += 1;
        }

        // The reset runs after the increment, so a call that shows an ad on a chapter change still
        // leaves the count at 0.
        if (_overChapter)
        {
            m_iInterAdsShowCnt = 0;
        }
        return r;
    }

    //---------------------
    //---------------------

    private static bool _bShowRwd_1 = false;

    /// <summary>
    /// 激励广告
    ///  重生
    /// </summary>
    /// <returns>是否播放激励广告</returns>
    public static bool RwdAdsJudge_1
    {
        set { _bShowRwd_1 = value; }
        get { return _bShowRwd_1; }
    }

    /// <summary>
    /// 激励广告
    /// 死亡策略判定
    /// </summary>
    /// <returns>是否播放激励广告</returns>
    public static bool RwdAdsJudge_2
    {
        get { return DynamiPointUtils.bUseOverRebirth; }
    }
    //---------------------
    //---------------------
    private static bool ShowRwdInterJudge()
    {

        bool _bOpen = false;
        // True only on the first chapter load from level 2 onward.
        if (DynamiPointUtils.bFirstLoadChapter && UserInfoUtils.userLevel >= 2)
        {
            _bOpen = true;
        }
        return _bOpen;
    }

    public static bool ShowMandatoryInterJudge()
    {
        // A count of 3 gives false; 4 or more gives true.
        if (DynamiPointUtils.iNoneOpenAdsCnt >= 4)
        {
            return true;
        }
        return false;
    }

    //---------------------
    //---------------------
}
