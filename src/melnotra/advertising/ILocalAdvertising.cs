/*
 * Contract for local ad handling: initialising, requesting, checking, caching and displaying ads
 * by format and slot string.
 */
using System;

namespace melnotra.advertising
{
    interface ILocalAdvertising
    {
        void InitAds();
        void InitAds_Rwd();
        void InitAds_Inter();
        void DisplayAds(AdsType _adsType, string _adsData, Action<WatchState,bool> action);
        void RequestAds(string _adstype);
        bool bHaveCache(AdsType _adsType, string _adsData);
        void CachesRwdAds(AdsType _adsType, string _adsData);
    }
}
