/*
 * Drives a view's UI side across its lifecycle. When the object carries an IAY_ViewAttachment,
 * each lifecycle callback is relayed to sibling components by SendMessage. On load, tagged Text
 * children are filled with localized strings and every child AY_Button is subscribed so a click
 * sends a message derived from the button's name. OnInit must run first because it caches the
 * attachment check, and OnUnload removes the listeners that OnLoad added. Android back presses are
 * throttled and turned into an OnAndroidBackClick message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace SYVORIX.UIFrame
{
    public class AY_UIView : AY_View
    {
        protected const string SCREEN_FORWARD = "screenForward";
        protected const string SCREEN_BACK = "screenBack";
        protected const string DIALOG_OPEN = "dialogOpen";
        protected const string DIALOG_CLOSE = "dialogClose";
        protected const string HUD_OPEN = "hudOpen";
        protected const string HUD_CLOSE = "hudClose";
        protected const string SUB_VIEW_OPEN = "subViewOpen";
        protected const string SUB_VIEW_CLOSE = "subViewClose";

        [SerializeField]
        private string m_ButtonClickAudio = "button";
        public string buttonClickAudio
        {
            get { return m_ButtonClickAudio; }
        }
        [SerializeField]
        private bool m_PlayAndroidBackAudio = true;

        /// <summary>
        /// Filled with the cleaned button name, so a button named "btn_play" produces
        /// "OnBtnPlayClick".
        /// </summary>
        private string actionBtnClickMsgFromat = "OnBtn{0}Click";
        /// <summary>
        /// Starts empty so that unsubscribing before any load loops over nothing.
        /// </summary>
        private AY_Button[] actionButtons = new AY_Button[0];

        /// <summary>
        /// Set only in OnInit, so an attachment added after that is not seen by the lifecycle
        /// relays.
        /// </summary>
        private bool hasAttachment = false;

        /// <summary>
        /// Measured in unscaled time, so a zero timeScale does not freeze the back-press throttle.
        /// </summary>
        private float lastAndroidBackTime = 0.0f;

        public override void OnInit()
        {
            base.OnInit();

            hasAttachment = GetComponent<IAY_ViewAttachment>() != null;
            if (hasAttachment)
                SendMessage("OnViewInit", SendMessageOptions.DontRequireReceiver);
        }

        public override void OnLoad(object args)
        {
            base.OnLoad(args);

            InitLanguageTexts();
            InitActionButtons();
            
            if (hasAttachment)
            {
                // Receivers always get a non-null argument, which is a boxed 0 when no args were
                // given.
                object parg = (args != null) ? args : 0;
                SendMessage("OnViewLoad", parg, SendMessageOptions.DontRequireReceiver);
            }
        }

        public virtual void OnEnterBegin()
        {
            if (hasAttachment)
                SendMessage("OnViewEnterBegin", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void OnEnterEnd()
        {
            if (hasAttachment)
                SendMessage("OnViewEnterEnd", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void OnExitBegin()
        {
            if (hasAttachment)
                SendMessage("OnViewExitBegin", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void OnExitEnd()
        {
            if (hasAttachment)
                SendMessage("OnViewExitEnd", SendMessageOptions.DontRequireReceiver);
        }

        public override void OnUnload()
        {
            base.OnUnload();

            // Uses the array stored by InitActionButtons, so it unsubscribes exactly the buttons
            // subscribed on load.
            UninitActionButtons();

            if (hasAttachment)
                SendMessage("OnViewUnload", SendMessageOptions.DontRequireReceiver);
        }

        public override void OnUninit()
        {
            base.OnUninit();

            if (hasAttachment)
                SendMessage("OnViewUninit", SendMessageOptions.DontRequireReceiver);
        }

        protected virtual AY_Button[] GetActionButtons()
        {
            // Includes inactive children and any buttons of nested views below this object.
            return GetComponentsInChildren<AY_Button>(true);
        }

        private void OnActionBtnClick(AY_Button target)
        {
            // The per-button flag and a non-empty clip name must both hold for the click sound to
            // play.
            if (target.playClickAudio && !string.IsNullOrEmpty(m_ButtonClickAudio))
            {
                AudioHelper.PlaySound(m_ButtonClickAudio, string.Empty);
            }
            
            // A leading "btn_" or "btn" is stripped case-insensitively, then "btn" and "Btn" are
            // removed anywhere, and the first letter is capitalized. For example, "BtnSettings"
            // becomes "Settings", "closeBtn" becomes "Close", and "btn" becomes "", which sends
            // "OnBtnClick".
            string name = target.name;
            if (name.Length >= 4 && name.Substring(0, 4).ToLower() == "btn_")
                name = name.Substring(4, name.Length - 4);
            else if (name.Length >= 3 && name.Substring(0, 3).ToLower() == "btn")
                name = name.Substring(3, name.Length - 3);

            name = name.Replace("btn", string.Empty);
            name = name.Replace("Btn", string.Empty);
            if (name.Length > 0)
                name = name.Substring(0, 1).ToUpper() + name.Substring(1, name.Length - 1);

            string msg = string.Format(actionBtnClickMsgFromat, name);
            SendMessage(msg, SendMessageOptions.DontRequireReceiver);
        }

        private void InitActionButtons()
        {
            actionButtons = GetActionButtons();
            var len = actionButtons.Length;
            for (int i = 0; i < len; i++)
            {
                var btn = actionButtons[i];
                btn.onClick.AddListener(OnActionBtnClick);
            }
        }

        private void UninitActionButtons()
        {
            var len = actionButtons.Length;
            for (int i = 0; i < len; i++)
            {
                var btn = actionButtons[i];
                btn.onClick.RemoveListener(OnActionBtnClick);
            }
        }

        /// <summary>
        /// Keeps only Text components, including inactive ones, whose tag is "simtext" or
        /// "langtext", compared case-insensitively.
        /// </summary>
        protected virtual Text[] GetLanguageTexts()
        {
            var texts = GetComponentsInChildren<Text>(true);

            List<Text> list = new List<Text>();

            for (int i = 0; i < texts.Length; i++)
            {
                var tag = texts[i].tag;

                if (!string.IsNullOrEmpty(tag))
                {
                    if (tag.ToLower() == "simtext" || tag.ToLower() == "langtext")
                    {
                        list.Add(texts[i]);
                    }
                }

            }

            return list.ToArray();
        }

        private void InitLanguageTexts()
        {
            var texts = GetLanguageTexts();
            for (int i = 0; i < texts.Length; i++)
            {
                // The lookup key is the view name plus the Text object's own name, so renaming the
                // object changes which string it shows.
                texts[i].text = AY_Localization.GetViewText(viewName, texts[i].name);
            }
        }

        private void OnAndroidBack()
        {
            // A press is ignored unless the view is interactable and more than 0.3 s have passed
            // since the last accepted press. Pressing at 1.0 s and again at 1.2 s sends only one
            // message.
            if (base.IsInteractable() && Time.unscaledTime - lastAndroidBackTime > 0.3f)
            {
                if (m_PlayAndroidBackAudio)
                {
                    RalbeVex.Public.AY_AudioMgr.PlaySound(m_ButtonClickAudio);
                }
                SendMessage("OnAndroidBackClick", SendMessageOptions.DontRequireReceiver);
                // Updated only for accepted presses, so ignored presses do not extend the wait.
                lastAndroidBackTime = Time.unscaledTime;
            }
        }

        protected virtual Hashtable GetEffectParam(string to, string from = null, string defaultEffect = null)
        {
            // Passes tag 0, so it matches the other overload called with tag 0.
            return viewManager.GetEffectParam(to, from, 0, defaultEffect);
        }

        protected virtual Hashtable GetEffectParam(string to, string from = null, int tag = 0, string defaultEffect = null)
        {
            return viewManager.GetEffectParam(to, from, tag, defaultEffect);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to lay out around a banner.
        /// </summary>
        public virtual void FitAdBanner(bool forAlreadyShow = false)
        {

        }

        public virtual float GetAdBannerMaxHeight()
        {
            // By default the banner may be as tall as the whole canvas root rect.
            return RalbeVex.Public.AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.height;
        }
    }
}
