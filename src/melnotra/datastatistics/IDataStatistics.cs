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
        void EventComplete(DataStatisticsType type,string _adsSoltid, string _level,string date);
        /// <summary>
        /// 广告获取规则
        /// </summary>
        void AdsAllocationPolicy(string agenId);
        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="type">广告种类</param>
        void AdsEvent(string type, string _adsSoltid, string _adsName, string _level);
        /// <summary>
        /// 广告展示成功
        /// </summary>
        /// <param name="adsType">广告行为</param>
        /// <param name="_adsSoltid">广告ID</param>
        void AdsShowComplete(AdsType adsType, string adSoltName, string _adsSoltid, string _name);
        /// <summary>
        /// 是否开放广告
        /// </summary>
        bool CanPlayAdsOfType(string _adsSoltId, int _level);
        /// <summary>
        /// Returns a string built from the ad kind, slot id and slot name.
        /// </summary>
        string AdsArrayWithSoltId(AdsType adsType, string soltId, string soltName);
        /// <summary>
        /// Returns a count related to rewarded-ad breaks.
        /// </summary>
        int RwdBreaksTimeCnt(); 

    }
}
