/*
 * Static keychain save, load, delete and clear calls, each gated so that its platform branch runs
 * only outside the macOS and Windows editors.
 */
using UnityEngine;

namespace RalbeVex.Private
{
    public class AY_Keychain
    {
        public AY_Keychain() { }

        public static void SaveKeychain(string keychainKey, string keychainValue)
        {
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
            }
        }

        public static string LoadKeychain(string keychainKey)
        {
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
            }
            // Returned on every platform, the editors included.
            return string.Empty;
        }

        public static void DeleteKeychain(string keychainKey)
        {
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
            }
        }

        public static void ClearKeychain()
        {
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
            }
        }
    }
}
