namespace melnotra.datastatistics
{
    interface IDataStatistics
    {
        /// <summary>
        /// 初始化
        /// </summary>
        void InitStatistics();
        /// <summary>
        /// 游戏开始完成事件
        /// </summary>
        void EventComplete(DataStatisticsType type,string _adsSlotid, string _level,string date);
        /// <summary>
        /// 广告获取规则
        /// </summary>
        void AdsAllocationPolicy(string agenId);
        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="type">广告种类</param>
        void AdsEvent(string type, string _adsSlotid, string _adsName, string _level);
        /// <summary>
        /// 广告展示成功
        /// </summary>
        /// <param name="adsType">广告行为</param>
        /// <param name="_adsSlotid">广告ID</param>
        void AdsShowComplete(AdsType adsType, string adSlotName, string _adsSlotid, string _name);
        /// <summary>
        /// 是否开放广告
        /// </summary>
        bool CanPlayAdsOfType(string _adsSlotId, int _level);
        /// <summary>
        /// Returns a string built from the ad kind, slot id and slot name.
        /// </summary>
        string AdsArrayWithSlotId(AdsType adsType, string slotId, string slotName);
        /// <summary>
        /// Returns a count related to rewarded-ad breaks.
        /// </summary>
        int RwdBreaksTimeCnt(); 

    }
}
