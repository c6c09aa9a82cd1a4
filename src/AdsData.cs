using melnotra.advertising;
using melnotra.datastatistics;
using UnityEngine;

//激励视频广告ID
public static class AdsData
{
    //插屏通关
    public const string INTER_LV_CMPL = "YOUR_INTER_LV_CMPL_SLOT_ID";
    //视频通关
    public const string RWD_LV_CMPL_T = "YOUR_RWD_LV_CMPL_T_SLOT_ID";
    //视频获取奖励
    public const string RWD_LV_CMPL = "rwd_lv_cmpl";
    //视频复活
    public const string RWD_LV_REVIVE = "YOUR_RWD_LV_REVIVE_SLOT_ID";
}
