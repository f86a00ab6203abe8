/*
 * Turns a typed cheat string into a debug action. ExecuteCheatCode first offers the raw code to
 * AY_Backdoor.DealCommand and stops if that handles it. Otherwise it lower-cases the code and
 * tries the prefix commands that carry an argument inside the string; a private helper parses each
 * one and returns whether it succeeded. It then matches the whole string against single-word
 * commands in a switch. The effects land in GameDebug's static test flags, in the goods and item
 * managers, or in GameManager's player data. A success dialog appears only when showAlert is true.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine;

using RalbeVex.Public;
using SelbeRix.Analytics;
using SelbeRix.Facebook;
using SelbeRix.IAP;

#endregion // Using Directives

public class GameCheat
{
    #region fields

    private static Dictionary<string, int> ff;

    #endregion

    #region constructor

    #endregion

    #region public methods

    public static void ExecuteCheatCode(string code, bool showAlert = true)
    {
        // The raw code, not the lower-cased one, goes to the backdoor first. Any command it
        // accepts therefore wins over everything below, including words that also appear in the
        // switch.
        var posResult = AY_Backdoor.DealCommand(code);
        if (posResult)
        {
            return;
        }
        // Matching is case-insensitive, and every helper receives this lower-cased string, so
        // parsed arguments such as user names are lower-cased too.
        var lowerCode = code.ToLower();
        var bShowSuccessDlg = false;

        // The first three prefix branches return right after logging the test device, so they
        // never reach the switch. The later prefix branches fall through to it, but a string
        // carrying an argument matches no case there, so bShowSuccessDlg stays false and no second
        // dialog appears.
        if (lowerCode.StartsWith("gotolevel"))
        {
            if (GotoLevel(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }

            // The test-device log runs even when GotoLevel failed, for example on a non-numeric
            // suffix.
            GameAnalytics.TrackService.LogTestDevice();
            return;
        }
        else if (lowerCode.StartsWith("setfblevel"))
        {
            if (SetFBLevel(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
			
            GameAnalytics.TrackService.LogTestDevice();
            return;
        }
        else if (lowerCode.StartsWith("setuserfblevel"))
        {
            if (SetUserFBLevel(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
			
            GameAnalytics.TrackService.LogTestDevice();
            return;
        }
        else if (lowerCode.StartsWith("onekey"))
        {
            // Both bare "onekey" and "onekey5" land here, and neither matches a switch case
            // afterwards.
            if (SetOneKeyMode(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("setfbm"))
        {
            if (SetFBMode(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("gamedebug,"))
        {
            // The comma in the "gamedebug," prefix keeps "gamedebugon" and "gamedebugoff" out of
            // this branch, so they reach the switch instead.
            if (GameDebugLog(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("addp"))
        {
            // Neither "addall" nor "addxp" starts with "addp", so the order of these three
            // branches does not change which one fires.
            if (AddProduct(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("addall"))
        {
            if (AddProductAll(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("fbrestunconsum"))
        {
            if (RestBuyShop(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }
        else if (lowerCode.StartsWith("addxp"))
        {
            if (AddXp(lowerCode))
            {
                if (showAlert)
                {
                    AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
                }
            }
        }

        // Compares the entire lower-cased string, so only commands without an argument can match
        // here.
        switch (lowerCode)
        {
        case "rich":
            {
                // The backdoor is asked again with the literal word. Only when it declines does
                // the local grant of 100000 gold and 1000 gems run.
                if (AY_Backdoor.DealCommand("rich"))
                {
                }
                else
                {
                    GoodsManager.IncreaseGoods(GameConst.GoldItemID, 100000, GameItemSourceId.ITEM_CHEAT,
                                               null, 0.017f, true);
                    GoodsManager.IncreaseGoods(GameConst.GemID, 1000, 5,
                                               null, 0.017f, true);
                    // The item-group end values are synced to the new counts before the immediate
                    // refresh, so the coin text shows the new totals at once.
                    ItemGroupManager.coinTextEnd = GoodsManager.coinCount;
                    ItemGroupManager.gemTextEnd = GoodsManager.gemCount;
                    ItemGroupManager.Instance.UpdateCoinTextImmediately();
                    bShowSuccessDlg = true;
                }
            }
            break;

        case "poor":
            {
                // Consumes exactly the current gold count, which is read before the consume call
                // runs, leaving zero gold.
                AY_ItemMgr.ConsumeItem(GameConst.GoldItemID, AY_ItemMgr.GetItemCount(GameConst.GoldItemID), null,
                                       GameItemSourceId.ITEM_CHEAT);
                ItemGroupManager.coinTextEnd = GoodsManager.coinCount;
                ItemGroupManager.Instance.UpdateCoinTextImmediately();
                bShowSuccessDlg = true;
            }
            break;

        // These three words only produce the success dialog and the test-device log. Nothing else
        // changes.
        case "buyfree":
            {
                bShowSuccessDlg = true;
            }
            break;

        case "buyfreeclose":
            {
                bShowSuccessDlg = true;
            }
            break;

        case "unlockall":
            {
                bShowSuccessDlg = true;
            }
            break;

        case "showcmpl":
            {
                GameDebug._win_all_panel_test = true;
                bShowSuccessDlg = true;
            }
            break;

        case "showpack":
            {
                GameDebug._win_main_panel_test = true;
                bShowSuccessDlg = true;
            }
            break;

        case "showrate":
            {
                GameDebug._win_main_panel_test = true;
                GameDebug._rate_test = true;
                bShowSuccessDlg = true;
            }
            break;

        case "showqu":
            {
                GameDebug._win_main_panel_test = true;
                GameDebug._qu_test = true;
                bShowSuccessDlg = true;
            }
            break;

        case "noninvitable":
            {
                GameDebug._non_invitable_friends_test = true;
                bShowSuccessDlg = true;
            }
            break;

        case "resumeinvitable":
            {
                GameDebug._non_invitable_friends_test = false;
                bShowSuccessDlg = true;
            }
            break;

        case "testaudio":
            {
                bShowSuccessDlg = true;
                GameDebug._audio_test = true;
                // Sets the audio test flag before opening the test dialog by its definition name.
                SYVORIX.UIFrame.AY_ViewManager.main.PopupDialogByDef("TestAudioDialog");
            }
            break;

        case "testcollection":
            {
                bShowSuccessDlg = true;
                GameDebug._collection_test = true;
            }
            break;

        case "package":
            {
                string packageName = GetPackageName();

                // Shows whatever GetPackageName returns. This case does not set bShowSuccessDlg,
                // so no success dialog or test-device log follows.
                AY_Utils.OpenAlertDialog("Package:", GetPackageName(), "OK");
            }
            break;

        case "freestyle":
            {
                GameDebug._free_style = true;
                bShowSuccessDlg = true;
            }
            break;

        case "normalstyle":
            {
                GameDebug._free_style = false;
                bShowSuccessDlg = true;
            }
            break;

        case "showdailyon":
            {
                GameDebug.SetDailyShow(true);
                bShowSuccessDlg = true;
            }
            break;

        case "showdailyoff":
            {
                GameDebug.SetDailyShow(false);
                bShowSuccessDlg = true;
            }
            break;

        case "gamedebugon":
            {
                GameDebug.SetDebugMode(true);
                bShowSuccessDlg = true;
            }
            break;

        case "gamedebugoff":
            {
                GameDebug.SetDebugMode(false);
                bShowSuccessDlg = true;
            }
            break;

        case "hzadtest":
            {
                Heyzap.HeyzapAds.ShowMediationTestSuite();
                bShowSuccessDlg = true;
            }
            break;

        case "printcurdatas":
            {
                // Prints the current player's grid data entries in list order.
                List<BaseGridData> lstData = GameManager.Instance.playerDataMgr.playerData.gridDatas;
                for (int i = 0; i < lstData.Count; i++)
                {
                    lstData[i].Print();
                }
            }
            break;

        case "printmap":
            {
                GameManager.Instance.mapDataMgr.PrintConsoleMap();
            }
            break;

        case "printordersdata":
            {
                GameManager.Instance.orderDataMgr.PrintOrdersData();
            }
            break;
        }

        if (bShowSuccessDlg && showAlert)
        {
            AY_Utils.OpenAlertDialog("Backdoor", lowerCode + " success.", "OK");
        }

        // The test-device log depends only on a switch case succeeding, not on showAlert, so
        // silent calls are still recorded.
        if (bShowSuccessDlg)
        {
            GameAnalytics.TrackService.LogTestDevice();

        }
    }

    /// <summary>
    /// Ignores its argument and reports success unconditionally after asking the IAP service to
    /// restore non-consumable products.
    /// </summary>
    private static bool RestBuyShop(string code)
    {
        IAPService.RestAllUnConsumableProduct();
        return true;
    }

    /// <summary>
    /// Expects "addall" followed by an integer: "addall7" gives productID 7. Bare "addall" fails
    /// the length check, and "addallx" fails parsing.
    /// </summary>
    private static bool AddProductAll(string code)
    {
        if (code.Length <= 6) return false;
        if (code.Substring(0, 6) != "addall") return false;
        string numstr = code.Substring(6);
        if (!string.IsNullOrEmpty(numstr))
        {
            int productID;
            bool bValid = int.TryParse(numstr, out productID);
            if (bValid)
            {
                ProductUtils.AddAllProduct(productID);
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Expects "addxp" plus an integer: "addxp250" adds 250, and "addxp-10" parses to -10, which is
    /// passed on unchanged.
    /// </summary>
    private static bool AddXp(string code)
    {
        if (code.Length <= 5)
            return false;
        if (code.Substring(0, 5) != "addxp")
            return false;

        string numStr = code.Substring(5);
        if (string.IsNullOrEmpty(numStr))
            return false;

        int addXp;
        bool result = int.TryParse(numStr, out addXp);
        if (result)
        {
            GameManager.Instance.playerDataMgr.AddXp(addXp);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Expects "addp&lt;id&gt;,&lt;count&gt;": "addp12,5" splits "12,5" into id 12 and count 5.
    /// Fields after the second are ignored, and the call fails unless ProductUtils.ContainsProduct
    /// knows the id.
    /// </summary>
    private static bool AddProduct(string code)
    {
        if (code.Length <= 4) return false;
        if (code.Substring(0, 4) != "addp") return false;
        string numstr = code.Substring(4);
        if (!string.IsNullOrEmpty(numstr))
        {
            string[] arrNums = numstr.Split(new[] { ',' });
            if (arrNums.Length < 2) return false;
            int productID, numToAdd;
            bool bValid = int.TryParse(arrNums[0], out productID);
            // The &= leaves bValid false if either number fails to parse, although both TryParse
            // calls still run.
            bValid &= int.TryParse(arrNums[1], out numToAdd);

            if (bValid)
            {
                if (ProductUtils.ContainsProduct(productID))
                {
                    ProductUtils.AddProduct(productID, numToAdd, 1, false);
                    return true;
                }
                return false;

            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Succeeds whenever anything follows "gamedebug,", as in "gamedebug,x". Only the bare prefix
    /// returns false.
    /// </summary>
    private static bool GameDebugLog(string code)
    {
        if (code.Length <= 10) return false;

        if (code.Substring(0, 10) != "gamedebug,") return false;

        string sub = code.Substring(10);
        if (!string.IsNullOrEmpty(sub))
        {
            var names = sub.Split(new[] { ',' });
            if (names.Length >= 2)
            {
                string[] args = new string[names.Length - 1];
                Array.Copy(names, 1, args, 0, args.Length);

                int who = 1;
            }
            return true;
        }
        return false;
    }

    private static string GetPackageName()
    {
        int target = AY_Utils.GetTargetType();
        string packageName = string.Empty;

        return packageName;
    }

    /// <summary>
    /// Accepts any non-empty text after "setfbm" and returns true without parsing it.
    /// </summary>
    private static bool SetFBMode(string code)
    {
        if (code.Length <= 6) return false;

        if (code.Substring(0, 6) != "setfbm") return false;

        string sub = code.Substring(6);
        if (!string.IsNullOrEmpty(sub))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// "setfblevel5" needs both a numeric suffix and a non-empty Facebook user id. Without a
    /// signed-in id it returns false even when the number parses.
    /// </summary>
    private static bool SetFBLevel(string code)
    {
        if (code.Length <= 10) return false;

        if (code.Substring(0, 10) != "setfblevel") return false;

        int nFBLevel = 0;
        bool bConvert  = int.TryParse(code.Substring(10), out nFBLevel);
        if (!bConvert)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(FacebookUtils.GetUserId()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same shape as SetFBLevel, but keyed on the "getfblevel" prefix.
    /// </summary>
    private static bool GetFBLevel(string code)
    {
        if (code.Length <= 10) return false;

        if (code.Substring(0, 10) != "getfblevel") return false;

        int nFBLevel = 0;
        bool bConvert  = int.TryParse(code.Substring(10), out nFBLevel);
        if (!bConvert)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(FacebookUtils.GetUserId()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Expects setuserfblevel "name" 12. The remainder is trimmed and split on single spaces,
    /// quotes are stripped from the first field, and the second field is parsed. Two spaces between
    /// the fields leave an empty second field, so parsing fails. A name containing a space shifts
    /// the level into a third field, which is never read.
    /// </summary>
    private static bool SetUserFBLevel(string code)
    {
        if (code.Length <= 14) return false;

        if (code.Substring(0, 14) != "setuserfblevel") return false;

		int nFBLevel = 0;
        string sub = code.Substring(14).Trim();
		string[] subs = sub.Split(new char[] {' '});
		
		if( subs.Length < 2 )
			return false;
		string strName = subs[0].Trim(new char[]{'"'});
		
		bool bConvert  = int.TryParse(subs[1], out nFBLevel);
		
		if( !bConvert )
			return false;
		
        return true;
    }
	
    /// <summary>
    /// Logs the trimmed remainder under the tag "Test", which GameDebug.Log lower-cases to "test".
    /// It appears only in debug mode with that tag or "all" enabled. Returns true for any text
    /// after the prefix.
    /// </summary>
    private static bool GetUserFBLevel(string code)
    {
        if (code.Length <= 14) return false;

        if (code.Substring(0, 14) != "getuserfblevel") return false;
		
		var subString = code.Substring(14).Trim();
		GameDebug.Log("Test",subString);
        string strName = subString.Trim(new char[]{'"'});
		
        return true;
    }

    /// <summary>
    /// Expects "gotolevel" plus an integer and clamps the target to the range 1 to the number of
    /// level-info entries. For example, "gotolevel0" sets level 1, and "gotolevel999" with 50
    /// entries sets level 50.
    /// </summary>
    private static bool GotoLevel(string code)
    {
        if (code.Length <= 9) return false;

        if (code.Substring(0, 9) != "gotolevel") return false;

        int nTargetLevel;
        bool bConvert = int.TryParse(code.Substring(9), out nTargetLevel);
        if (!bConvert)
        {
            return false;
        }

        int nMaxLevel =
            GameManager.Instance.infoMgr.playerLevelInfo.Count;

        nTargetLevel = Mathf.Clamp(nTargetLevel, 1, nMaxLevel);

        GameManager.Instance.playerDataMgr.playerData.level = nTargetLevel;

        // Re-initialises the menu bar so it reflects the level just written.
        GameManager.Instance.menuBar.Init();

        return true;
    }

    /// <summary>
    /// Bare "onekey" enables one-key mode for one level, and "onekey3" sets three. A non-numeric
    /// suffix such as "onekeyx" returns false and leaves both flags untouched.
    /// </summary>
    private static bool SetOneKeyMode(string code)
    {
        if (code == "onekey")
        {
            GameDebug._onekey_test = true;
            GameDebug._pass_level_num = 1;
            return true;
        }

        if (code.Length < 6) return false;

        if (code.Substring(0, 6) != "onekey") return false;

        int value = 1;
        bool bConvert = int.TryParse(code.Substring(6), out value);
        if (!bConvert)
        {
            return false;
        }

        GameDebug._onekey_test = true;
        GameDebug._pass_level_num = value;

        return true;
    }
    #endregion
}
