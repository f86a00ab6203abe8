/*
 * Creates a persistent helper GameObject named AY_IAdHelper on first use of AY_IAd. Its
 * OnReceiveAttribution takes a JSON string and looks through the top-level entries for the first
 * one that has both an ad group name and a keyword. It then joins those two values into a
 * pipe-separated tag.
 */
using RalbeVex.Public;

using UnityEngine;

using SelbeRix.Utils;
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Private
{
    public class AY_IAd
    {
        /// <summary>
        /// Only the first instance survives, and naming it after unityReceiver makes the object
        /// findable by that exact name.
        /// </summary>
        private class AY_IAdHelper : UnityEngine.MonoBehaviour
        {
            public const string unityReceiver = "AY_IAdHelper";
            static AY_IAdHelper instance;

            private void Awake()
            {
                if (instance != null)
                {
                    GameObject.Destroy(this);
                    return;
                }

                instance = this;
                name = unityReceiver;
                DontDestroyOnLoad(gameObject);
            }
            private void OnReceiveAttribution(string attribution)
            {
                string adsIdc = string.Empty;
                Debugger.Log("ads", "OnReceiveAttribution: " + attribution);
                if (!string.IsNullOrEmpty(attribution))
                {
                    JSONNode node = JSONNode.Parse(attribution, true);
                    if (attribution != null)
                    {
                        foreach (string key in node.Keys)
                        {
                            if (node[key]["iad-adgroup-name"] != null && node[key]["iad-keyword"] != null)
                            {
                                // For example, {"x":{"iad-adgroup-name":"G","iad-keyword":"K"}}
                                // gives sads|G|K; later entries are not checked.
                                adsIdc = string.Format("sads|{0}|{1}", node[key]["iad-adgroup-name"].Value, node[key]["iad-keyword"].Value);
                                break;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(adsIdc))
                {
                }
            }
        }

        /// <summary>
        /// Runs before Init's body on first use of AY_IAd, so the helper object exists before any
        /// request.
        /// </summary>
        static AY_IAd()
        {
            new GameObject("AY_IAdHelper", typeof(AY_IAd.AY_IAdHelper));
        }

        public static void Init()
        {
            IAdRequestAttribution();
        }
        private static void IAdRequestAttribution()
        {
        }
    }
}
