/*
 * Loads the SDK's UI strings from a JSON TextAsset at Resources path AYLanguage/<code>. The
 * language code is stored under "sys"/"ay_cur_lang" and defaults to "en", and a code with no asset
 * falls back to en. JsonUtility fills the serializable string class by matching field names to
 * JSON keys. ChangeLanguage saves the new code and reloads through the same Init.
 */
using System;
using UnityEngine;
using SelbeRix.Utils;

using RalbeVex.Public;
using RalbeVex.Private;

namespace RalbeVex.Private
{
    /// <summary>
    /// Field names must match the JSON keys exactly; a key missing from the file leaves its field
    /// null.
    /// </summary>
    [Serializable]
    public class AY_LocalizationInfoForAY
    {
        public string BtnOK;
        public string BtnCancel;

        public string FbAccountTitle;
        public string FbAccountMsg;

        public string TwAccountTitle;
        public string TwAccountMsg;

        public string FbNoAccountTitle;
        public string FbNoAccountMsg;

        public string TwNoAccountTitle;
        public string TwNoAccountMsg;

        public string RewardAdTitle;
        public string RewardAdMsg;

        public string GoogleAddAccountTitle;
        public string GoogleAddAccountMsg;
        public string GoogleAddAccountLogin;

        public string PurchaseArriveTitle;
        public string PurchaseArriveMsg;

        public string FreePurchaseTitle;
        public string FreePurchaseMsg;
        public string FreePurchaseArriveTitle;
        public string FreePurchaseArriveMsg;

        public string RestoreTitle;
        public string RestoreMsgSuccess;
        public string RestoreMsgFail;
        public string RestoreMsgNothing;

        public string RestoreMsgAccountError;

        public string RedeemErrorTitle;
        public string RedeemErrorMsgNet;
        public string RedeemErrorMsgNullId;
        public string RedeemSuccessTitle;
        public string RedeemSuccessMsg;
        public string NotifyOpenSettingsTitle;
        public string NotifyOpenSettingsMsg;
        public string NotifyOpenSettingsOK;
        public string NotifyOpenSettingsCancel;
        public string MonthcardMessageFormat;
    }

    public class AY_LocalizationForAY
    {
        private const string LOCAL_CATEGORY = "localization_for_ralbevex_category";
        private const string KEY_CURRENT_LANGUAGE = "ay_cur_lang";

        private const string languagePathFormat = "AYLanguage/{0}";

        private static string currentLanguage;

        /// <summary>
        /// Replaced by a new object on each load, so code holding an earlier reference keeps the
        /// old strings.
        /// </summary>
        public static AY_LocalizationInfoForAY localizationInfo;

        static AY_LocalizationForAY()
        {
            Init();
        }

        private static void Init()
        {
            // For example, a stored code "fr" with no AYLanguage/fr asset ends up loading
            // AYLanguage/en.
            currentLanguage = AY_Data.GetString("sys", KEY_CURRENT_LANGUAGE, "en");
            TextAsset asset = Resources.Load<TextAsset>(string.Format(languagePathFormat, currentLanguage));
            if (asset == null)
            {
                currentLanguage = "en";
                asset = Resources.Load<TextAsset>(string.Format(languagePathFormat, currentLanguage));
            }
            // Needs the en asset to exist when the chosen language is missing, since asset.text is
            // read without another check.
            localizationInfo = JsonUtility.FromJson<AY_LocalizationInfoForAY>(asset.text);
        }

        /// <summary>
        /// Stores the code first so Init reads it back; an unknown code is saved as given, but Init
        /// then loads en.
        /// </summary>
        public static void ChangeLanguage(string language)
        {
            AY_Data.SetString("sys", KEY_CURRENT_LANGUAGE, language);
            Init();
        }
    }
}
