/*
 * Redeems a code against a remote server and applies the rewards it returns. FetchRedeem builds a
 * JSON payload describing the device and app and sends it as one form field through
 * AY_Helper.NetworkHelper. In the network callback it turns the response into a result code and a
 * localized or server-supplied alert message. Each returned action is handed to DealRedeemAction,
 * which grants items or sets the remove-ads flag, and to the game app's handler when the action is
 * listed in superActions or is not recognised locally. The caller's callback receives the result
 * code only through the alert's close action.
 */
using System.Collections.Generic;

using UnityEngine;

using SelbeRix.Utils;
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Public
{
    public class AY_Redeem
    {
        private const string logTag       = "redeem";
        private const string serverUrl    = "https://redeem.example/r/";
        private const int    connectTimeout = 8;

        /// <summary>
        /// Action names whose handling runs in both places; the only entry, super, is also
        /// recognised by DealRedeemAction.
        /// </summary>
        internal static List<string> superActions = new List<string> { "super" };

        /// <summary>
        /// Result codes passed to callback: 0 success, 1 empty redeem id, 2 request not finished, 3
        /// transport error, 4 server result other than 1.
        /// </summary>
        public static void FetchRedeem(string redeemId, System.Action<int> callback = null)
        {
            string alertTitle  = Private.AY_LocalizationForAY.localizationInfo.RedeemErrorTitle;
            string alertMessage= Private.AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNet;
            string okLabel     = Private.AY_LocalizationForAY.localizationInfo.BtnOK;
            // These locals are captured by the network lambda and overwritten there, so the alert
            // shown afterwards reflects whichever branch ran.
            int    ret         = 1;
            
            // An empty id never reaches the server; the user sees the null-id message and callback
            // gets 1 through the dialog's close action.
            if (string.IsNullOrEmpty(redeemId))
            {
                alertMessage  = Private.AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNullId;
                AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel,
                                         () =>
                                         {
                                             if (callback != null)
                                                 callback(ret);
                                         });
                return;
            }
            WWWForm form = new WWWForm();
            
            JSONNode json = JSONNode.Parse("{}");
            json["target"]       .AsInt = AY_Utils.GetTargetType();
            json["device_model"]        = SystemInfo.deviceModel;
            json["device_type"]  .AsInt = AY_Utils.GetDeviceType();
            // Dashes are stripped from the device id, so an id like ab-12-cd is sent as ab12cd.
            json["did"]                 = AY_Utils.GetDeviceId().Replace("-", string.Empty);
            json["aid"]                 = AY_Data.GetString("appcfg", "aid", string.Empty);
            json["ver"]                 = AY_Data.GetString("appcfg", "ver", string.Empty);
            json["redeem_id"]           = redeemId;
            
            Debugger.Log(logTag, "FetchRedeem: " + json);
            // The whole payload travels as a single form field holding the JSON text.
            form.AddField("fetchredeem", json.ToString());

            Private.AY_Helper.NetworkHelper(serverUrl, connectTimeout, form, 
                                            www =>
                                            {
                                                if (www.isDone)
                                                {
                                                    Debugger.Log(logTag, "FetchRedeem: " + www.text);
                                                    if (string.IsNullOrEmpty(www.error))
                                                    {
                                                        JSONNode retNode = JSONNode.Parse(www.text);
                                                        // Success requires a result field equal to 1; a
                                                        // missing result or any other value falls to the
                                                        // error branch with code 4.
                                                        if (retNode["result"] != null && retNode["result"].AsInt == 1)
                                                        {
                                                            ret          = 0;
                                                            alertTitle   = Private.AY_LocalizationForAY.localizationInfo.RedeemSuccessTitle;
                                                            alertMessage = Private.AY_LocalizationForAY.localizationInfo.RedeemSuccessMsg;
                                                            if (retNode["redeem_data"] != null)
                                                            {
                                                                // A non-empty complete_msg from the server replaces
                                                                // the default success message.
                                                                if (retNode["redeem_data"]["complete_msg"] != null && !string.IsNullOrEmpty(retNode["redeem_data"]["complete_msg"].Value))
                                                                {
                                                                    alertMessage = retNode["redeem_data"]["complete_msg"].Value;
                                                                }
                                                                if (retNode["redeem_data"]["actions"] != null)
                                                                {
                                                                    // The actions field is itself a JSON string, so its
                                                                    // Value is parsed a second time to get the list of
                                                                    // action objects.
                                                                    JSONNode actions = JSONNode.Parse(retNode["redeem_data"]["actions"].Value);
                                                                    if (actions != null)
                                                                    {
                                                                        foreach (JSONNode actionJson in actions.Childs)
                                                                        {
                                                                            // For a super action the local handler runs and the
                                                                            // game handler always runs too; for any other action
                                                                            // the game handler runs only when DealRedeemAction
                                                                            // did not recognise it.
                                                                            if (superActions.Contains(actionJson["action"].Value))
                                                                            {
                                                                                DealRedeemAction(actionJson, AY_ItemMgr.GET_ITEM_SOURCE_REDEEM);
                                                                                AY_BaseGameApp.DealRedeemActionInter(actionJson);
                                                                            }
                                                                            else if (!DealRedeemAction(actionJson, AY_ItemMgr.GET_ITEM_SOURCE_REDEEM))
                                                                            {
                                                                                AY_BaseGameApp.DealRedeemActionInter(actionJson);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            ret = 4;
                                                            // Without an error_msg from the server, the alert
                                                            // keeps the network error text even though the
                                                            // request itself completed.
                                                            if (retNode["error_msg"] != null && !string.IsNullOrEmpty(retNode["error_msg"].Value))
                                                            {
                                                                alertMessage = retNode["error_msg"].Value;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A non-empty transport error leaves the default
                                                        // network error message in place.
                                                        ret = 3;
                                                    }
                                                }
                                                else
                                                {
                                                    ret = 2;
                                                }

                                                // Every response path ends here, so one alert is
                                                // shown per request and callback receives ret
                                                // through the dialog's close action.
                                                AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel,
                                                                         () =>
                                                                         {
                                                                             if (callback != null)
                                                                                 callback(ret);
                                                                         });
                                            });
        }

        /// <summary>
        /// Applies one redeem action locally and returns true when its type is get_item, remove_ad
        /// or super; null input, a missing action field or any other type returns false and changes
        /// nothing.
        /// </summary>
        internal static bool DealRedeemAction(JSONNode actionJson, int getItemSource = AY_ItemMgr.GET_ITEM_SOURCE_REDEEM)
        {
            bool ret = false;
            if (actionJson != null && actionJson["action"] != null && actionJson["action"] != null)
            {
                string actionType = actionJson["action"].Value;
              
                if (actionType == "get_item") //获取物品
                {
                    // A get_item action lacking item_name or value grants nothing but still counts
                    // as handled, so FetchRedeem does not pass it to the game handler.
                    if (actionJson["item_name"] != null && actionJson["value"] != null)
                    {
                        string item_name = actionJson["item_name"].Value;
                        int value        = actionJson["value"].AsInt;
                        AY_ItemMgr.ReceiveItem(item_name, value, null, getItemSource, null);
                    }
                    ret = true;
                }
                else if (actionType == "remove_ad") //移除广告
                {
                    // The flag is written only when it is not already 1, so repeated redeems leave
                    // stored data untouched.
                    if (AY_Data.GetInt("sys", "is_removeads", 0) != 1)
                    {
                        AY_Data.SetInt("sys", "is_removeads", 1);
                    }
                    ret = true;
                }
                else if (actionType == "super")
                {
                    // super has the same local effect as remove_ad; FetchRedeem also passes it on
                    // to the game handler.
                    if (AY_Data.GetInt("sys", "is_removeads", 0) != 1)
                    {
                        AY_Data.SetInt("sys", "is_removeads", 1);
                    }
                    ret = true;
                }
            }
            return ret;
        }
    }
}
