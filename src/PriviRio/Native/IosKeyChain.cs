/*
 * Wraps four native keychain functions (save, load, delete, clear) and calls them only when
 * running as an iPhone player. On any other platform, save, delete and clear do nothing and load
 * returns an empty string.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace PriviRio.Native
{
    // ReSharper disable once InconsistentNaming
    public static class IosKeyChain
    {
		[DllImport("__Internal")]
		private static extern void _SaveKeychain(string keychainKey, string keychainValue);
	    
		[DllImport("__Internal")]
		private static extern string _LoadKeychain(string keychainKey);
	    
		[DllImport("__Internal")]
		private static extern void _DeleteKeychain(string keychainKey);
	    
		[DllImport("__Internal")]
		private static extern void _ClearKeychain();
	    
	    #region Public Methods
		
	    public static void SaveKeyChain(string keychainKey, string keychainValue)
	    {
            // Outside the iPhone player the native symbols are not called at all, so this wrapper
            // is usable in the Editor and on Android.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _SaveKeychain(keychainKey, keychainValue);
                return;
            }
	    }
	    
	    public static string LoadKeyChain(string keychainKey)
	    {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return _LoadKeychain(keychainKey);
            }

            // Non-iOS platforms always read an empty string, so callers cannot tell "no entry"
            // from "not supported".
            return "";
	    }
	    
	    public static void DeleteKeyChain(string keychainKey)
	    {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _DeleteKeychain(keychainKey);
            }
	    }
	    
	    public static void ClearKeyChain()
	    {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _ClearKeychain();
            }
        }
	    
	    #endregion
	}
}
