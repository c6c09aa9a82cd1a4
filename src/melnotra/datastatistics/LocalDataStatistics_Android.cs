/*
 * Android implementation of IDataStatistics that forwards analytics events and ad-policy queries
 * to Java methods on the current Unity activity. Each method first checks m_androidObj. If it is
 * null, the method calls InitSdk instead of forwarding, so that call is dropped and returns a
 * fallback: an empty string, false, or 180. Once the lookup succeeds, later calls reach Java.
 * AdsAllocationPolicy does no work here.
 */
using UnityEngine;

namespace melnotra.datastatistics
{
    class LocalDataStatistics_Android : IDataStatistics
    {
        /// <summary>
        /// Null until InitSdk succeeds. Each method tests it before calling Java.
        /// </summary>
        AndroidJavaObject m_androidObj = null;

        void InitSdk()
        {
            var androidCLs = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_androidObj = androidCLs.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public LocalDataStatistics_Android()
        {
            InitSdk();
        }

        #region IDataStatistics 实现

        public void AdsAllocationPolicy(string agenId)
        {
        }

        public string AdsArrayWithSlotId(AdsType adsType, string slotId, string slotName)
        {
            // Stays empty when no activity is available, so callers get string.Empty.
            string res = string.Empty;
            if (null != m_androidObj)
            {
                // slotName is sent before slotId, the reverse of the parameter order; keep this in
                // step with the Java signature.
                res = m_androidObj.Call<string>("getAdArray", (int)adsType, slotName, slotId);
            }
            else
            {
                // Retries the activity lookup. This call still returns the empty string.
                InitSdk();
            }
            return res;
        }

        public void AdsEvent(string type, string _adsSlotid, string _adsName, string _level)
        {
            if (null != m_androidObj)
            {
                // The ad name goes before the slot id, the reverse of the parameter order, as with
                // getAdArray.
                m_androidObj.Call("statAdEvent", type, _adsName, _adsSlotid, _level);
            }
            else
            {
                InitSdk();
            }
        }

        public void AdsShowComplete(AdsType adsType, string adSlotName, string _adsSlotid, string _name)
        {
            if (null != m_androidObj)
            {
                // The enum goes over as an int, and the arguments keep their parameter order.
                m_androidObj.Call("rewardAdSuccess", (int)adsType, adSlotName, _adsSlotid, _name);
            }
            else
            {
                InitSdk();
            }

        }

        public bool CanPlayAdsOfType(string _adsSlotId, int _level)
        {
            // False is the answer whenever the activity is missing.
            bool res = false;
            if (null != m_androidObj)
            {
                res = m_androidObj.Call<bool>("isPlayInterSititial", _adsSlotId, _level);
            }
            else
            {
                InitSdk();
            }
            return res;
        }

        public void EventComplete(DataStatisticsType type, string _userName, string _level, string date)
        {
            if (null != m_androidObj)
            {
                // The type is sent as the decimal text of its enum value, e.g. 3 becomes "3". The
                // level goes before the user name, the reverse of the parameter order.
                m_androidObj.Call("statUserInfo", ((int)type).ToString(), _level, _userName,date);
            }
            else
            {
                InitSdk();
            }
        }

        public void InitStatistics()
        {
            if (null != m_androidObj)
            {
                // Calls the Java-side initSdk. The C# InitSdk only fetches the activity.
                m_androidObj.Call("initSdk");
            }
            else
            {
                InitSdk();
            }
        }

        public int RwdBreaksTimeCnt()
        {
            // 180 is returned when the activity is missing. Otherwise the Java value replaces it.
            int res = 180;
            if (null != m_androidObj)
            {
                res = m_androidObj.Call<int>("getADShowRewordADNOInterstitialTime");
            }
            else
            {
                InitSdk();
            }
            return res;
        }

        #endregion


    }
}
