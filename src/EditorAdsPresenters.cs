/*
 * Simulates rewarded-video ads in the editor. It opens and closes "EditorAdsWindow" through
 * GameViewPresenters, and it hands AdsManager.EditorSulmAds a JSON reward result that reports
 * success.
 */
using UnityEngine;

public static class EditorAdsPresenters
{
    private static string _strAdsSpace = string.Empty;
    /// <summary>
    /// strAdsType reads and writes _strAdsSpace, so both names refer to the same value.
    /// </summary>
    public static string strAdsType { get => _strAdsSpace; set =>_strAdsSpace = value; }

    /// <summary>
    /// 广告模拟开启
    /// </summary>
    public static void ShowEditorAds()
    {
        GameViewPresenters.OpenWindow("EditorAdsWindow");
    }

    /// <summary>
    /// 关闭广告
    /// </summary>
    public static void CloseEditorAds()
    {
        GameViewPresenters.CloseWindow("EditorAdsWindow");
    }


    /// <summary>
    /// 模拟看视频结果
    /// </summary>
    /// <param name="_eventId"></param>
    public static void SimulateAdsEvent(int _eventId)
    {
        // JsonUtility writes the public fields of RewardResult, so the JSON passed on holds
        // successful as true and the fixed orderId on every call.
        var rewardResult = new RewardResult
        {
            successful = true,
            orderId = "xxxxxxxxxxx"
        };
        
        //模拟sdk那边的回调事件
        AdsManager.EditorSulmAds(JsonUtility.ToJson(rewardResult));
    }

    private class RewardResult
    {
        public bool successful;
        public string orderId;
    }
}
