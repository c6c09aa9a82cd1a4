/*
 * Android implementation of ILocalAdvertising that passes ad cache, load and show requests to Java
 * methods on the current Unity activity. The constructor looks up that activity once, and every
 * later call goes through it. Reward requests carry a type code of 1 for the one reserved reward
 * slot id and 0 for any other id. DisplayAds records a reward callback in AdsManager.callback_ads
 * before asking Java to show the ad.
 */
using melnotra;
using UnityEngine;

namespace melnotra.advertising
{
    class LocalAdvertisingAndroid : ILocalAdvertising
    {
        /// <summary>
        /// Set by InitSdk in the constructor. Every method here calls through it without
        /// re-fetching.
        /// </summary>
        AndroidJavaObject m_androidObj = null;

        void InitSdk()
        {
            var androidCLs = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_androidObj = androidCLs.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public LocalAdvertisingAndroid()
        {
            InitSdk();
        }

        public bool bHaveCache(AdsType _adsType, string _adsData)
        {
            // Type codes: Inter gives 2 whatever the id. Reward with "REWARD_SLOT_ID_PLACEHOLDER"
            // gives 1, and any other id gives 0. For non-Inter types _adsData.Equals runs, so a
            // null id throws.
            var nType = 0;
            if (_adsType.Equals(AdsType.Inter))
            {
                nType = 2;
            }
            else if (_adsData.Equals("REWARD_SLOT_ID_PLACEHOLDER"))
            {
                nType = 1;
            }

            return m_androidObj.Call<bool>("bHaveCaches", _adsData, nType);
        }

        public void CachesRwdAds(AdsType _adsType, string _adsData)
        {
            // Interstitials use their own Java loader and send no type code.
            if (_adsType.Equals(AdsType.Inter))
            {
                m_androidObj.Call("LoadAds_inter", _adsData);
            }
            else
            {
                var nType = 0;
                if (_adsData.Equals("REWARD_SLOT_ID_PLACEHOLDER"))
                {
                    nType = 1;
                }
                m_androidObj.Call("LoadAds_rwd", _adsData, nType);
            }
        }

        public void DisplayAds(AdsType _adsType, string _adsData, System.Action<WatchState, bool> action)
        {
            // A callback is stored only for Reward ads with a non-null action. Interstitial shows
            // never register one.
            if (_adsType.Equals(AdsType.Reward) && null != action)
            {
                // If the same delegate is already listed, it is written into index 0 instead of
                // being added again. So a repeated action does not grow the list, but it replaces
                // whatever was in slot 0.
                if (AdsManager.callback_ads.Contains(action))
                {
                    AdsManager.callback_ads[0] = action;
                }
                else
                {
                    AdsManager.callback_ads.Add(action);
                }
            }

            if (_adsType.Equals(AdsType.Inter))
            {
                m_androidObj.Call("ShowInterAds", _adsData);
            }
            else
            {
                var nType = 0;
                if (_adsData.Equals("REWARD_SLOT_ID_PLACEHOLDER"))
                {
                    nType = 1;
                }
                m_androidObj.Call("ShowRwdAds", _adsData, nType);
            }
        }

        public void InitAds()
        {
            // The activity is passed as the argument to its own InitAdsSdk method.
            m_androidObj.Call("InitAdsSdk", m_androidObj);
        }

        public void InitAds_Inter()
        {
        }

        public void InitAds_Rwd()
        {
        }

        public void RequestAds(string _adstype)
        {
        }
    }
}
