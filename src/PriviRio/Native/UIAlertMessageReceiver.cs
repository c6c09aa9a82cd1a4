/*
 * Keeps one persistent GameObject, named by `receiverName`, that native dialog code reports
 * results to, plus a static table from dialog id to status callback. The platform implementations
 * register a callback per dialog id. `OnNegative`, `OnPositive` and `OnNeutral` take the id as a
 * string and call the callback with status 0, 1 or 2, then drop it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviRio.Native
{
    internal class UIAlertMessageReceiver : MonoBehaviour
    {
        /// <summary>
        /// The GameObject is created under this name, and native code is given this name to address
        /// its results.
        /// </summary>
        public static string receiverName = "UIAlertMessageReceiver";
        private static UIAlertMessageReceiver instance;

        private void Awake()
        {
            // A second receiver removes only its own component; its GameObject remains.
            if(instance != null)
            {
                Destroy(this);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Static, so registrations made before or after the GameObject exists share one table.
        /// </summary>
        private static Dictionary<string, Action<int>> actionsDic = new Dictionary<string, Action<int>>();

        /// <summary>
        /// Runs before the first access to any static member, such as reading `receiverName` or
        /// calling `AddAction`, so the receiver exists before any dialog is opened.
        /// </summary>
        static UIAlertMessageReceiver(){
            if(instance == null) new GameObject(receiverName, typeof(UIAlertMessageReceiver));
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }

        public static void AddAction(string id, Action<int> action)
        {
            if (action != null)
            {
                // A repeated id replaces the earlier callback, and a null action is never stored.
                actionsDic[id] = action;
            }
        }

        private void OnNegative(string id)
        {
            // Unknown ids and ids already answered are ignored. The callback is invoked before
            // removal, so each id fires at most once.
            if(id != null && actionsDic.ContainsKey(id))
            {
                actionsDic[id]?.Invoke(0);
                actionsDic.Remove(id);
            }
        }

        private void OnPositive(string id)
        {
            if (id != null && actionsDic.ContainsKey(id))
            {
                actionsDic[id]?.Invoke(1);
                actionsDic.Remove(id);
            }
        }
        
        private void OnNeutral(string id)
        {
            if (id != null && actionsDic.ContainsKey(id))
            {
                actionsDic[id]?.Invoke(2);
                actionsDic.Remove(id);
            }
        }
    }
}
