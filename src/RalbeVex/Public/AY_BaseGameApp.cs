/*
 * Base MonoBehaviour for the game entry. Its Awake stores it as the static instance and calls
 * OnVersionUpdate when AY_RalbeVex reports a fresh update or install. Subclasses override the
 * virtual hooks. The static entry points forward to the instance and do nothing when none exists.
 */
using UnityEngine;
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// 游戏入口的基类：游戏重写这里的虚方法来处理版本更新、兑换码动作和通知来源。
    /// </summary>
    public class AY_BaseGameApp : MonoBehaviour
    {
        private static AY_BaseGameApp instance;

        public static AY_BaseGameApp GetInstance()
        {
            return instance;
        }

        /// <summary>通知默认打开</summary>
        public static bool GetNotificationEnabled()
        {
            // Always returns true.
            return true;
        }

        /// <summary>兑换码里SDK不处理的动作交给游戏</summary>
        public static void DealRedeemActionInter(JSONNode actionJson)
        {
            // The bool returned by DealRedeemAction is discarded here.
            if (instance != null)
                instance.DealRedeemAction(actionJson);
        }

        /// <summary>从通知打开应用时调用，source为通知的来源，游戏需要时重写</summary>
        public virtual void DealWithNotificationSource(string source, bool fromBackground)
        {
        }

        protected virtual void Awake()
        {
            instance = this;
            // justUpdated is computed once per process, so every Awake in a session sees the same
            // value.
            if (AY_RalbeVex.IsJustUpdated())
                OnVersionUpdate();
        }

        protected virtual void OnVersionUpdate()
        {
        }

        protected virtual bool DealRedeemAction(JSONNode actionJson)
        {
            return false;
        }
    }
}
