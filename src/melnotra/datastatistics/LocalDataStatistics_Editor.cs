/*
 * Editor implementation of IDataStatistics that writes a line to the Unity console for each call
 * and returns fixed values. It returns an empty string, false and 180, the same values the Android
 * class falls back to without an activity. Nothing is sent anywhere.
 */
using UnityEngine;

namespace melnotra.datastatistics
{
    class LocalDataStatistics_Editor : IDataStatistics
    {
        /// <summary>
        /// {0} takes the message, e.g. "editor datastatistics InitStatistics".
        /// </summary>
        string logHeader = "editor datastatistics {0}";

        void ConSoleLog(string _context)
        {
            Debug.Log(string.Format(logHeader, _context));
        }

        #region 实现 IDataStatistics

        public void AdsAllocationPolicy(string agenId)
        {
            ConSoleLog("AdsAllocationPolicy --- agenId:" + agenId);
        }

        public string AdsArrayWithSlotId(AdsType adsType,string slotId, string slotName)
        {
            ConSoleLog("AdsArrayWithSoltId --- soltId:" + slotId);
            // Returns the same empty result as the Android version when it has no activity.
            return string.Empty;
        }

        public void AdsEvent(string type, string _adsSlotid, string _adsName, string _level)
        {
            // _adsName is not included in the log text.
            ConSoleLog(string.Format("EventComplete --- type：{0},_adsSoltid：{1},_level：{2}",
                type, _adsSlotid, _level));
        }

        public void AdsShowComplete(AdsType adsType, string adSlotName, string _adsSlotid, string _name)
        {
            ConSoleLog(string.Format("AdsShowComplete --- _adsSoltId：{0},_name：{1}",
                _adsSlotid,_name));
        }

        public bool CanPlayAdsOfType(string _adsSlotId, int _level)
        {
            ConSoleLog(string.Format("CanPlayAdsOfType --- _adsSoltId：{0},_level：{1}",
                _adsSlotId, _level));
            // Always false, so ad-play checks in the editor always come back negative.
            return false;
        }

        public void EventComplete(DataStatisticsType type, string _adsSlotid, string _level,string date)
        {
            // date is not included in the log text.
            ConSoleLog(string.Format("EventComplete --- type：{0},_adsSoltid：{1},_level：{2}",
                type, _adsSlotid, _level));
        }

        public void InitStatistics()
        {
            ConSoleLog("InitStatistics");
        }

        public int RwdBreaksTimeCnt()
        {
            ConSoleLog("RwdBreaksTimeCnt");
            // Matches the Android fallback value of 180.
            return 180;
        }
        #endregion
    }
}
