/*
 * Static facade over one statistics backend, which is chosen by platform and created on first use
 * by any method through IsNull. Besides reporting events, it answers ad policy questions for
 * AdsManager and AdsStrategyManager, such as whether a slot may play and which channels it has.
 */
using UnityEngine;
using melnotra.datastatistics;

public static class DataStatisticsManager
{
    private static IDataStatistics dataStatistics;

    /// <summary>
    /// Prefixes joined with an ad name to form AdsEvent type strings, such as ShowRewardAd_
    /// followed by the name.
    /// </summary>
    public const string HeaderOfInter_Show = "ShowInterstitialAd_";
    public const string HeaderOfInter_Comp = "CompletedInterstitialAd_";

    public const string HeaderOfRwd_Show = "ShowRewardAd_";
    public const string HeaderOfRwd_Comp = "CompletedRewardAd_";

    public static void Init()
    {
        // The null check makes repeated Init calls no-ops once a backend exists.
        if (dataStatistics == null)
        {
            if (Application.platform == RuntimePlatform.Android)
                dataStatistics = new LocalDataStatistics_Android();
            else
                dataStatistics = new LocalDataStatistics_Editor();
            dataStatistics.InitStatistics();
            // dataStatistics is already assigned here, so the IsNull inside this call does not
            // recurse into Init.
            AdsAllocationPolicy("YOUR_AGENCY_ID");
        }
    }

    public static void EventComplete(DataStatisticsType type, string _adsSlotid, string _level, string date = "")
    {
        IsNull();
        dataStatistics.EventComplete(type, _adsSlotid, _level, date);
    }

    public static bool CanPlayAdsOfType(string _adsSlotId, int _level)
    {
        IsNull();
        return dataStatistics.CanPlayAdsOfType(_adsSlotId, _level);
    }

    public static string[] AdsArrayWithSlotId(AdsType adsType, string _adsSlotId, string slotName)
    {
        IsNull();
        string _adsNameStr = dataStatistics.AdsArrayWithSlotId(adsType, _adsSlotId, slotName);
        // The backend returns channels as one &-separated string; an empty string becomes null,
        // and a&b becomes two entries.
        if (string.IsNullOrEmpty(_adsNameStr)) { return null; }
        return _adsNameStr.Split('&');
    }

    public static void AdsAllocationPolicy(string agenId)
    {
        IsNull();
        dataStatistics.AdsAllocationPolicy(agenId);
    }

    public static int RwdBreaksTimeCnt()
    {
        IsNull();
        return dataStatistics.RwdBreaksTimeCnt();
    }

    /// <summary>
    /// 广告显示事件上报（通用）
    /// </summary>
    /// <param name="type">统计名称</param>
    /// <param name="_adsSlotid">广告位ID</param>
    /// <param name="_adsName">广告位名称</param>
    /// <param name="_level">关卡ID</param>
    public static void AdsEvent(string type, string _adsSlotid, string _adsName, string _level)
    {
        IsNull();
        dataStatistics.AdsEvent(type, _adsSlotid, _adsName, _level);
    }

    public static void AdsShowComplete(AdsType adsType,string adSlotName,string _adsSlotid, string content)
    {
        IsNull();
        dataStatistics.AdsShowComplete(adsType,adSlotName, _adsSlotid, content);
    }

    ////-------私有--------/////

    private static void IsNull()
    {
        if (dataStatistics == null)
        {
            Init();
        }
    }
}
