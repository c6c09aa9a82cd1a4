/*
 * Editor implementation of the local ad contract that only writes each call to Unity's debug log
 * and never shows or caches an ad.
 */
using System;

namespace melnotra.advertising
{
    class LocalAdvertisingEditor : ILocalAdvertising
    {
        /// <summary>
        /// Format pattern whose {0} receives each message; ConSoleLog fills it with the per-call
        /// text.
        /// </summary>
        string logHeader = "editor advertising {0}";
        void ConSoleLog(string _context)
        {
            UnityEngine.Debug.Log(string.Format(logHeader, _context));
        }
        public bool bHaveCache(AdsType _adsType, string _adsData)
        {
            ConSoleLog(string.Format("AdsShowComplete --- _adsType：{0},_adstype：{1}", _adsType, _adsData));
            // Always false, so no ad counts as cached here.
            return false;
        }

        public void CachesRwdAds(AdsType _adsType, string _adsData)
        {
            ConSoleLog(string.Format("AdsShowComplete --- _adsType：{0},_adsData：{1}", _adsType, _adsData));
        }

        /// <summary>
        /// The callback is never invoked, so no watch state or flag ever reaches the caller.
        /// </summary>
        public void DisplayAds(AdsType _adsType, string _adsData, Action<WatchState, bool> action)
        {
            ConSoleLog(string.Format("AdsShowComplete --- _adsType：{0},_adsData：{1}", _adsType, _adsData));
        }

        public void InitAds()
        {
            ConSoleLog("InitAds");
        }

        public void InitAds_Inter()
        {
            ConSoleLog("InitAds_Inter");
        }

        public void InitAds_Rwd()
        {
            ConSoleLog("InitAds_Rwd");
        }

        public void RequestAds(string _adstype)
        {
            ConSoleLog("RequestAds --- _adstype:" + _adstype);
        }
    }
}
