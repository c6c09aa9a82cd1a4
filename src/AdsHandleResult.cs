/*
 * Forwards incoming string results to the ad and user-info handlers. On focus changes it records
 * or clears quit data and reports start or quit events. Quit data written here is read back by
 * GameView at the next launch.
 */
using System;
using UnityEngine;

public class AdsHandleResult : MonoBehaviour
{
    public void HandleRewardResult(string jsonStr)
    {
        AdsManager.Ios_callback_ads(jsonStr);
    }

    public void HandleAdsResult(string jsonStr)
    {
        AdsManager.Ios_callback_ads_1(jsonStr);
    }

    public void SaveUserInfo(string jsonStr)
    {
        UserInfoUtils.SetQuitGameInfo(jsonStr);
    }

    /// <summary>
    /// Does nothing until GameViewPresenters.loadOver is set, which GameView does after loading its
    /// models.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!GameViewPresenters.loadOver) { return; }
        if (focus)
        {
            UserInfoUtils.SetQuitDate(string.Empty);
            UserInfoUtils.SetQuitGameInfo(string.Empty);
            DataStatisticsManager.EventComplete(DataStatisticsType.StartGame, "", AdsManager.userlevel.ToString(), "");
        }
        else
        {
            var date = ConvertDateTimeToInt(DateTime.Now);
            // The trailing & leaves an empty second field when GameView splits this string.
            UserInfoUtils.SetQuitGameInfo(AdsManager.userlevel + "&");
            UserInfoUtils.SetQuitDate(date.ToString());
            DataStatisticsManager.EventComplete(DataStatisticsType.QuitGame, "", AdsManager.userlevel.ToString(), "");
        }
    }

    /// <summary>
    /// 时间转换
    /// </summary>
    public static long ConvertDateTimeToInt(System.DateTime time)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        // Ticks are 100 ns, so dividing by 10000 gives milliseconds; a difference of one second is
        // 10,000,000 ticks, or 1000.
        return (time.Ticks - startTime.Ticks) / 10000;
    }
}
