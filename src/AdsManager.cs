/*
 * Wraps one platform ad backend behind static show, cache and readiness calls, and creates the
 * backend on first use. Showing a reward or interstitial ad records the slot ID and name in shared
 * statics, which the completion callbacks later read to report statistics. Channel selection asks
 * DataStatisticsManager for a slot's channel list and takes the first channel whose cache is
 * ready. Reward completion invokes the first entry of callback_ads and then empties the list.
 */
using System.Collections.Generic;
using melnotra.advertising;
using System;
using PriviRio.Common;
using UnityEngine;

public static class AdsManager
{

  
    public const string strAdsChannel_1 = "buad";
    /// <summary>
    /// 广告渠道
    /// </summary>
    private static ILocalAdvertising localAdvertising = null;
    /// <summary>
    /// 广告ID
    /// </summary>
    public static string rwdSlotId = string.Empty;
    public static string _stradsName = string.Empty;

    public static List<Action<WatchState, bool>> callback_ads = new List<Action<WatchState, bool>>();

    public static void Init()
    {
        // Android gets the Android backend; every other platform, including the editor, gets the
        // editor backend.
        if (Application.platform == RuntimePlatform.Android)
            localAdvertising = new LocalAdvertisingAndroid();
        else
            localAdvertising = new LocalAdvertisingEditor();
        // localAdvertising is already set here, so the IsNullInstance calls inside the next two
        // methods do not re-enter Init.
        localAdvertising.InitAds();
        InitRwdAds();
        InitInterAds();
    }

    #region 激励广告回调
    public static void Ios_callback_ads(string jsonStr)
    {
        try
        {
            if (UserInfoUtils.bOpenMusic)
            {
                AudioPlayer.Inst.MusicVolume = 1;
            }
            DataStatisticsManager.AdsShowComplete(AdsType.Reward, AdsManager.getAdsName(AdsManager.rwdSlotId), AdsManager.rwdSlotId, _stradsName);
            DataStatisticsManager.AdsEvent(DataStatisticsManager.HeaderOfRwd_Comp + _stradsName, AdsManager.rwdSlotId, getAdsName(AdsManager.rwdSlotId), userlevel.ToString());

            RewardResult result = new RewardResult
            {
                successful = jsonStr.Equals("ok")
            };
            // With an empty list this index throws; the catch logs it and the list stays empty.
            callback_ads[0](WatchState.Close, result.successful);
            callback_ads.Clear();
        }
        catch (System.Exception e)
        {
            Debug.LogError(" unity logerror is e : " + e);
        }
    }
    public static void Ios_callback_ads_1(string jsonStr)
    {
        try
        {
            if (UserInfoUtils.bOpenMusic)
            {
                AudioPlayer.Inst.MusicVolume = 1;
            }
            // Reports with rwdSlotId and _stradsName, which InterAdsShow sets just before the
            // interstitial is shown.
            DataStatisticsManager.AdsShowComplete(AdsType.Inter, AdsManager.getAdsName(AdsManager.rwdSlotId), AdsManager.rwdSlotId, _stradsName);
        }
        catch (System.Exception e)
        {
            Debug.LogError(" unity logerror is e : " + e);
        }
    }

    private class RewardResult
    {
        public bool successful;
        public string orderId;
    }
    #endregion

    /// <summary>
    /// 当前关卡+平台
    /// </summary>
    public static int userlevel
    {
        get
        {
            // Five sub-points per level: userLevel 3 with iDynamiPointId 2 gives (3-1)*5+2+1 = 13.
            return (UserInfoUtils.userLevel - 1) * 5 + DynamiPointUtils.iDynamiPointId + 1;
        }
    }

    /// <summary>
    /// 编辑器模式下模拟sulm
    /// </summary>
    /// <param name="_content"></param>
    public static void EditorSulmAds(string _content)
    {
        try
        {
            // JsonUtility fills fields by name, so the content needs a true successful field to
            // report success.
            RewardResult result = JsonUtility.FromJson<RewardResult>(_content);
            callback_ads[0](WatchState.Close, result.successful);
            callback_ads.Clear();
        }
        catch (System.Exception e)
        {
            Debug.LogError(" unity logerror is e : " + e);
        }
    }

    /// <summary>
    /// 广告相关
    /// </summary>
    private static void IsNullInstance()
    {
        if (localAdvertising == null) { Init(); }
    }
    /// <summary>
    /// 广告相关
    /// </summary>
    public static void InitRwdAds()
    {
        IsNullInstance();
        
        localAdvertising.InitAds_Rwd();
    }

    public static void InitInterAds()
    {
        IsNullInstance();
        localAdvertising.InitAds_Inter();
    }

    public static void InterAdsShow(string _adsData, string _id)
    {
        IsNullInstance();
        // Stored so the interstitial completion callback can report the same slot and name.
        rwdSlotId = _adsData;
        _stradsName = _id; 
        DataStatisticsManager.AdsEvent(DataStatisticsManager.HeaderOfInter_Show + _id, _adsData, getAdsName(rwdSlotId), userlevel.ToString());

        localAdvertising.DisplayAds(AdsType.Inter, _adsData, null);
    }

    public static void CacheInterAds(string _adsData,Action<WatchState> action = null)
    {
        IsNullInstance();
        localAdvertising.CachesRwdAds(AdsType.Inter, _adsData);
    }
    public static void CacheRwdAds(string _adsData)
    {
        IsNullInstance();
        localAdvertising.CachesRwdAds(AdsType.Reward, _adsData);
    }
    public static void RwdAdsShow(string _adsData, string _id, Action<WatchState, bool> action = null)
    {
        IsNullInstance();
        rwdSlotId = _adsData;
        _stradsName = _id;
        DataStatisticsManager.AdsEvent(DataStatisticsManager.HeaderOfRwd_Show + _stradsName, rwdSlotId, getAdsName(rwdSlotId), userlevel.ToString());
        // The action goes to the backend, and the statistics event above fires before the display
        // request whether or not the ad appears.
        localAdvertising.DisplayAds(AdsType.Reward, _adsData, action);
    }

    public static string getAdsName(string _adsData)
    {
        string _api = string.Empty;
        // Unknown slot IDs give an empty name.
        switch (_adsData)
        {
            case "YOUR_REWARD_NO_ADS_SLOT_ID": _api = "消灭杂草-激励免广告"; break;
            case "YOUR_REWARD_REVIVE_SLOT_ID": _api = "消灭杂草-激励复活"; break;
            case "YOUR_INTER_PASS_SLOT_ID": _api = "消灭杂草-插屏过关"; break;
        }
        return _api;
    }

    #region 广告判定+播放
    public static bool IsReadyPlayAds(AdsType adsType, string _adsData)
    {
        IsNullInstance();
        return localAdvertising.bHaveCache(adsType, _adsData);
    }

    /// <summary>
    /// 选取合适的广告
    /// </summary>
    /// <param name="_slotId">广告id</param>
    /// <param name="slotName">广告位名称</param>
    /// <param name="isHaveAds">是否有这条广告</param>
    public static string getShowAdsName(AdsType adsType, string _slotId, string slotName, out bool isHaveAds)
    {
        string reStr = string.Empty;
        isHaveAds = false;
        string[] arr = DataStatisticsManager.AdsArrayWithSlotId(adsType, _slotId, slotName);
        // A null array means the policy returned no channels, so isHaveAds stays false.
        if (arr == null) { return string.Empty; }
        // Returns the first ready channel in list order; for example, with a list of BUAD&other
        // and BUAD cached, it returns BUAD in its original casing.
        for (int i = 0; i < arr.Length; i++)
        {
            //具体类型的广告，判定是否可以播放
            if (isHaveThisAds(adsType, arr[i], _slotId))
            {
                reStr = arr[i];
                isHaveAds = true;
                break;
            }
        }
        return reStr;
    }
    /// <summary>
    /// 具体类型的广告，判定是否可以播放
    /// </summary>
    /// <param name="_adsName"></param>
    /// <param name="_slotId"></param>
    private static bool isHaveThisAds(AdsType adsType, string _adsName, string _slotId)
    {
        bool bcan = false;

        // Lowercased so any casing of the channel name matches the constant; any other channel is
        // reported as not playable.
        string _name = _adsName.ToLower();
        if (_name == strAdsChannel_1)
        {
            bcan = IsReadyPlayAds(adsType, _slotId);
        }
        return bcan;
    }
    #endregion
}
