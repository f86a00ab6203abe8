/*
 * Queues dialog popup requests and shows them one at a time through AY_ViewManager, highest sortID
 * first. The Add methods build a DialogDetail and insert it into the default view's list; callers
 * here always pass a null owner, which maps to "Common". They then restart a coroutine that waits
 * until no screen transition is running, no dialog is open and canPopupDialog is true.
 * PopupDialogNext shows the head of the list and chains itself to that dialog's onClose, so the
 * queue drains one close at a time. When it finds the list empty, it runs and clears the
 * completion callbacks. All state is static and shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using SYVORIX.UIFrame;


/// <summary>
/// Dialog helper. 弹窗帮助类，用来控制ViewManager.cs的弹窗逻辑
/// 负责加入弹窗列表，排序，并设定预设弹窗的特效，播完之后对应到ViewManager里的方法
/// 使用：
/// 添加弹窗                 AddPopupPriorityDialog() or AddPopupPriorityDialogByDef()
/// 开始弹窗列表弹窗    StartPopupDialog()
/// </summary>
public class AY_UIDialogHelper
{
    //需要执行的弹窗请求模型
    internal class DialogDetail
    {
        /// <summary>
        /// Name of the dialog GameObject; also the key for duplicate checks in AddToList and for
        /// the name-based priority rules.
        /// </summary>
        public string dlgName;
        public DialogPriority priority;
        /// <summary>
        /// When null, the dialog is shown through the view manager's default popup path; otherwise
        /// it goes through the effect path with these arguments.
        /// </summary>
        public System.Collections.Hashtable effectArgs;
        public string ownerViewName;
        public int priorityTag;
        public object args;
        /// <summary>
        /// Ordering key, priority times 1000 plus priorityTag; higher values are shown first.
        /// </summary>
        public int sortID;
        public UnityAction onLoadCallback;

        public DialogDetail(string popDlgName, string curViewName = null, PriorityMode priorityMode = PriorityMode.AUTOMATIC, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0, UnityAction onLoadCallback = null, object args = null)
        {
            this.dlgName = popDlgName;
            this.ownerViewName = curViewName;
            this.args = args;
            this.onLoadCallback = onLoadCallback;
            this.priority = priority;
            this.priorityTag = priorityTag;
            // In automatic mode the name table below overrides both the passed priority and the
            // tag for listed names; unlisted names keep the passed values.
            if (priorityMode == PriorityMode.AUTOMATIC)
                ReSetPriorityAutoMatic();
            // Recomputed after the override so it reflects the final values. For example, a
            // priority enum value of 1 with tag 200 gives 1200; a tag below 1000 never lifts a
            // dialog past the next priority level.
            this.sortID = (int)this.priority * 1000 + this.priorityTag;

            GameDebug.LogError("dlghelp", "Constructor: " + dlgName + "              " + this.priority.ToString() + "               " + this.priorityTag + "           " + this.sortID);
        }

        public DialogDetail(string popDlgName, System.Collections.Hashtable effectArgs, string curViewName = null, PriorityMode priorityMode = PriorityMode.AUTOMATIC, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0, UnityAction onLoadCallback = null, object args = null)
            : this(popDlgName, curViewName, priorityMode, priority, priorityTag, onLoadCallback, args)
        {
            this.effectArgs = effectArgs;
        }

        //弹窗出栈顺序调整
        private void ReSetPriorityAutoMatic()
        {
            // Checked top to bottom and the first match wins, so the exact names are tested before
            // the Halloween substring rule.
            if (this.dlgName == "NotificationRequestDialog")
            {
                this.priorityTag = 200; //赠送按钮引导
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "BoostOverDialog")
            {
                this.priorityTag = 195; //赠送BOOST结束时的弹窗
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "LimitedSaleDialog")
            {
                this.priorityTag = 190; //限时折扣弹窗
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "RemoveAdsDialog")
            {
                this.priorityTag = 180;  //限时20:01出无广播
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "RemoveAdsRewardDialog")
            {
                this.priorityTag = 100;  //赠送无广播时间
                this.priority = DialogPriority.HIGH;
            }
            else if (this.dlgName == "FBSuccessDialog")
            {
                this.priorityTag = 90;  //fb授权成功
                this.priority = DialogPriority.HIGH;
            }
            else if (this.dlgName == "FBFailedDialog")
            {
                this.priorityTag = 80;  //fb授权失败
                this.priority = DialogPriority.HIGH;
            }
            else if (this.dlgName == "FBInviteDialog")
            {
                this.priorityTag = 175;  //邀请好友任务
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "ComeBackDialog")
            {
                this.priorityTag = 170;  //召回弹窗
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "DailyBonusDialog" || this.dlgName == "WinMainBonusDialog")
            {
                this.priorityTag = 160;  //签到弹窗
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "FBNo1Dialog")
            {
                this.priorityTag = 145;  //fb pk第一名领钱
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName.Contains("Halloween"))
            {
                this.priorityTag = 100;  //所有活动中存在界面.万圣节，签到活动，首冲等一系列活动存在界面
                this.priority = DialogPriority.MEDIUM;
            }
            else if (this.dlgName == "NewVersionDialog" || this.dlgName == "NewVersionRocketDialog")
            {
                // A tag of 1000 ranks this like tag 0 one priority level higher, putting it above
                // every other HIGH entry in this table.
                this.priorityTag = 1000;  //新版更新贺喜，使用更高的优先级
                this.priority = DialogPriority.HIGH;
            }
            this.sortID = (int)this.priority * 1000 + this.priorityTag;
        }
    }

    //未显示的弹窗字典(排列表)
    static Dictionary<string, List<DialogDetail>> dlgDic = new Dictionary<string, List<DialogDetail>>();
    //是否在弹窗
    static bool isPopuping = false;
    //弹窗协程
    static Coroutine popupCor = null;
    //弹窗排队完毕后的回调方法列表
    static List<System.Action> callBackEventList = null;
    //检查是否可以开启下一个弹窗
    static bool m_canPopupDialog = true;
    //暂停弹窗过程
    static bool pausePopupDialog = false;
    //log继续详细弹窗列表
    static bool includeAllDetails = true;
    const string defaultViewName = "Common";

    static private AY_ViewManager m_viewManager;
    /// <summary>
    /// Resolved lazily from AY_ViewManager.main and cached once found.
    /// </summary>
    static public AY_ViewManager viewManager
    {
        get
        {
            if (m_viewManager == null)
            {
                m_viewManager = AY_ViewManager.main;
            }
            return m_viewManager;
        }
    }



    /// <summary>
    /// Adds the popup priority dialog by def. 添加弹窗根据名字(在ViewManager里使用默认预设的弹窗方法) 2016.09.23
    /// 如果 priorityMode = 0，那么会根据PopDlgName来指定优先度级别，如果priorityMode = 1,根据参数来指定优先级
    /// </summary>
    /// <param name="popDlgName">Pop dlg name.弹窗的GameObject名</param>
    /// <param name="onLoadAction">On load action.弹窗预设弹窗方式时的加载时回调</param>
    /// <param name="args">Arguments.弹窗传入参数</param>
    /// <param name="priorityMode">Priority mode.是否放入自动计算优先级列表,自动为0，手动为1</param>
    /// <param name="priority">Priority.优先级</param>
    /// <param name="priorityTag">Priority tag.优先级标签</param>
    internal static void AddPopupPriorityDialogByDef(string popDlgName, UnityAction onLoadAction = null, object args = null, PriorityMode priorityMode = PriorityMode.AUTOMATIC, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0)
    {
        // A null owner means the entry lands in the default view's list.
        string ownerViewName = null;
        GameDebug.LogError("dlghelp", "Add   " + popDlgName + " F:" + Time.frameCount);
        List<DialogDetail> dlgList = GetDialogDetailList(ownerViewName);
        DialogDetail newDlgDetail = new DialogDetail(popDlgName, ownerViewName, priorityMode, priority, priorityTag, onLoadAction, args);
        // Adding restarts the popup coroutine, so several requests in one frame are all sorted
        // before the first wait check, and the highest one shows first.
        AddToList(dlgList, newDlgDetail);
        //开始弹窗
        StartPopupDialog(null, defaultViewName);
    }

    /// <summary>
    /// Adds the popup priority dialog.添加弹窗一般方法
    /// </summary>
    /// <param name="popDlgName">Pop dlg name.弹窗GameObject名</param>
    /// <param name="effectArgs">Effect arguments.弹窗传入的缩放效果参数包</param>
    /// <param name="args">Arguments.传入给弹窗的参数</param>
    /// <param name="onLoadAction">On load action.弹窗加载完毕后的回调</param>
    /// <param name="priorityMode">Priority mode.是否放入自动计算优先级列表,自动为0，手动为1</param>
    /// <param name="priority">Priority.优先级</param>
    /// <param name="priorityTag">Priority tag.优先级标签</param>
    internal static void AddPopupPriorityDialog(string popDlgName, System.Collections.Hashtable effectArgs, object args = null, UnityAction onLoadAction = null, PriorityMode priorityMode = PriorityMode.AUTOMATIC, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0)
    {
        string ownerViewName = null;
        GameDebug.LogError("dlghelp", "Add   " + popDlgName + " F:" + Time.frameCount);
        List<DialogDetail> dlgList = GetDialogDetailList(ownerViewName);
        DialogDetail newDlgDetail = new DialogDetail(popDlgName, effectArgs, ownerViewName, priorityMode, priority, priorityTag, onLoadAction, args);
        AddToList(dlgList, newDlgDetail);
        //开始弹窗
        StartPopupDialog(null, defaultViewName);
    }


    internal static void AddPopupPriorityDialog(string popDlgName, AY_EffectType effectType = AY_EffectType.None, object args = null, UnityAction onLoadAction = null, PriorityMode priorityMode = PriorityMode.AUTOMATIC, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0)
    {
        string ownerViewName = null;
        GameDebug.LogError("dlghelp", "Add   " + popDlgName + " F:" + Time.frameCount);
        List<DialogDetail> dlgList = GetDialogDetailList(ownerViewName);
        // Always passes a non-null effect table, even for AY_EffectType.None, so these entries
        // take the effect popup path.
        DialogDetail newDlgDetail = new DialogDetail(popDlgName, AY_Tween.Hash("effect", effectType), ownerViewName, priorityMode, priority, priorityTag, onLoadAction, args);
        AddToList(dlgList, newDlgDetail);
        //开始弹窗
        StartPopupDialog(null, defaultViewName);
    }

    /// <summary>
    /// 在弹框中的弹框数量
    /// </summary>
    /// <returns>The dialog count.</returns>
    public static int GetDialogCount()
    {
        // Counts only queued requests of the default view, not dialogs already open.
        if (!dlgDic.ContainsKey(defaultViewName)) return 0;
        List<DialogDetail> dlgDetailList = dlgDic[defaultViewName];
        if (dlgDetailList == null) return 0;
        return dlgDetailList.Count;
    }

    //获取弹窗详细队列
    private static List<DialogDetail> GetDialogDetailList(string curViewName)
    {
        if (string.IsNullOrEmpty(curViewName))
        {
            curViewName = defaultViewName;
            GameDebug.LogWarning("dlghelp", "PopupFromViewName = " + curViewName + "?");
        }

        List<DialogDetail> dlgDetailList = null;
        // Creates and stores an empty list on first use, so callers never receive null.
        if (!dlgDic.ContainsKey(curViewName))
            dlgDic[curViewName] = dlgDetailList = new List<DialogDetail>();
        else
            dlgDetailList = dlgDic[curViewName];
        return dlgDetailList;
    }

    //检查弹窗许可
    public static bool canPopupDialog
    {
        set { m_canPopupDialog = value; }
        get { return m_canPopupDialog; }
    }

    /// <summary>
    /// Starts the popup dialog.开始弹出弹窗排列
    /// </summary>
    /// <param name="popupListcallback">Popuplistcallback.弹窗结束后的回调</param>
    /// <param name="viewName">View name.界面名</param>
    internal static void StartPopupDialog(System.Action popupListcallback = null, string viewName = defaultViewName)
    {
        if (popupListcallback != null)
        {
            if (callBackEventList == null)
            {
                callBackEventList = new List<System.Action>();
            }
            callBackEventList.Add(popupListcallback);
        }
        //try to kill the cor
        if (popupCor != null)
        {
            // Only one popup coroutine runs at a time; the old one is stopped and its wait starts
            // over. GameApp.Instance hosts the coroutine, so it must exist first.
            GameApp.Instance.StopCoroutine(popupCor);
        }
        popupCor = GameApp.Instance.StartCoroutine(StartPopupCor(viewName));
    }


    /// <summary>
    /// Starts the popup dialog immediatly.马上开始弹出弹窗
    /// </summary>
    /// <param name="viewName">View name.界面名</param>
    internal static void StartPopupDialogImmediatly(string viewName = defaultViewName)
    {
        // Skips the waits in StartPopupCor and shows the head at once, even if another dialog is
        // open.
        List<DialogDetail> dlgList = GetDialogDetailList(viewName);
        PrintCurListState(dlgList);
        PopupDialogNext(dlgList);
    }

    //弹出弹窗排列协程
    private static IEnumerator StartPopupCor(string viewName = defaultViewName)
    {
        // Waits at least one frame, so requests added later in the same frame join the sort.
        yield return null;
        while (viewManager.IsTransiting() || AY_ViewManager.main.GetDialogCount() > 0 || canPopupDialog == false)
        {
            yield return null;
        }
        StartPopupDialogImmediatly(viewName);
    }

    /// <summary>
    /// Stops the popup dialog.暂停弹窗
    /// </summary>
    public static void StopPopupDialog()
    {
        pausePopupDialog = true;
    }

    /// <summary>
    /// Popups the dialog next.弹出下一个弹窗
    /// </summary>
    /// <param name="dlgList">Interface list.弹窗队列</param>
    private static void PopupDialogNext(List<DialogDetail> dlgList)
    {
        // Any new pass clears a pending pause.
        pausePopupDialog = false;
        if (dlgList.Count <= 0)
        {
            if (callBackEventList != null && callBackEventList.Count > 0)
            {
                // Held false while the callbacks run, so the coroutine's wait check cannot pass
                // during them.
                canPopupDialog = false;
                for (int i = 0; i < callBackEventList.Count; i++)
                {
                    callBackEventList[i].Invoke();
                }
                callBackEventList.Clear();
                canPopupDialog = true;
            }
            return;
        }
        isPopuping = true;
        GameDebug.Log("dlghelp", PrintCurListState(dlgList));
        GameDebug.LogWarning("dlghelp", PringAllDic());
        // AddToList keeps the list sorted, so index 0 holds the highest sortID.
        DialogDetail popDlgDetail = dlgList[0];
        if (popDlgDetail.effectArgs == null)
        {
            PopupPriorityDialogByDef(popDlgDetail);
        }
        else
        {
            PopupPriorityDialog(popDlgDetail);
        }

        // Fetched after the popup call; its onClose event drives the next step of the queue.
        AY_DialogView curDlgView = viewManager.GetDialog(popDlgDetail.dlgName);
        // 加载完成回调
        if (popDlgDetail.onLoadCallback != null)
        {
            popDlgDetail.onLoadCallback();
        }
        //下一个弹窗
        if (dlgList.Count >= 1)
        {
            // Each close shows the next entry unless StopPopupDialog paused the chain in between;
            // the close also clears isPopuping.
            curDlgView.onClose.AddListener((int detail) =>
            {
                isPopuping = false;
                if (!pausePopupDialog)
                {
                    PopupDialogNext(dlgList);
                }
            });
        }
        else
        {
            GameDebug.Log("Test", "Popup Over, No Possiable Now");
        }
        // Removed right after the listener is registered, so when onClose fires later the
        // following entry is at index 0.
        dlgList.Remove(popDlgDetail);
    }


    /// <summary>
    /// Prints the state of the current list. for debug.在log里打印当前队列的状态
    /// </summary>
    /// <returns>The current list state.</returns>
    /// <param name="dlgList">Interface list.弹窗队列</param>
    private static string PrintCurListState(List<DialogDetail> dlgList)
    {
        string content = string.Empty;
        for (int i = 0; i < dlgList.Count; i++)
        {
            DialogDetail needPopDlg = dlgList[i];
            content += needPopDlg.dlgName + "," + needPopDlg.priority.ToString();
            if (includeAllDetails)
                content += "|from:" + needPopDlg.ownerViewName + ",Priority:" + ((int)needPopDlg.priority) * 1000 + ",Tag:"
                           + needPopDlg.priorityTag + ",N:" + needPopDlg.sortID + "\n";
        }
        return content;
    }

    /// <summary>
    /// Prings all dic. for debug.打印所有（queue）的弹窗列队，以帮助debug
    /// </summary>
    /// <returns>The all dic.</returns>
    public static string PringAllDic()
    {
        string fullStr = string.Empty;
        foreach (string key in dlgDic.Keys)
        {
            fullStr += key + "======>";
            fullStr += PrintCurListState(dlgDic[key]);
            fullStr += "========================\n";
        }
        return fullStr;
    }

    /// <summary>
    /// Popups the priority dialog by def.使用AddPopupPriorityDialogByDef的弹窗方式
    /// </summary>
    /// <param name="dlgDetail">Interface detail.弹窗详细信息</param>
    private static void PopupPriorityDialogByDef(DialogDetail dlgDetail)
    {
        viewManager.PopupPriorityDialogByDef(dlgDetail.dlgName, dlgDetail.priority, dlgDetail.priorityTag, dlgDetail.args);
    }

    /// <summary>
    /// Popups the priority dialog.使用AddPopupPriorityDialog的弹窗方式
    /// </summary>
    /// <param name="dlgDetail">Interface detail.弹窗详细信息</param>
    private static void PopupPriorityDialog(DialogDetail dlgDetail)
    {
        viewManager.PopupPriorityDialog(dlgDetail.dlgName, dlgDetail.effectArgs, dlgDetail.priority, dlgDetail.priorityTag, dlgDetail.args);
    }


    /// <summary>
    /// Adds to list.把需要弹窗的model放进队列
    /// </summary>
    /// <param name="dlgList">Interface list.弹窗队列</param>
    /// <param name="newDlg">New interface.弹窗model</param>
    private static void AddToList(List<DialogDetail> dlgList, DialogDetail newDlg)
    {
        // A request whose name is already queued is dropped, and the earlier entry's args,
        // priority and callback are kept.
        DialogDetail detail = dlgList.Find(p => p.dlgName == newDlg.dlgName);
        if (detail != null)
            return;
        //把弹窗实例根据优先级插在合适的位置
        int insertIdx = GetIdxFromList(dlgList, newDlg);
        dlgList.Insert(insertIdx, newDlg);
    }


    /// <summary>
    /// Gets the index from list.根据优先级获得插入位置
    /// </summary>
    /// <returns>The index from list.</returns>
    /// <param name="dlgList">Interface list.弹窗列队</param>
    /// <param name="newDlg">New interface.弹窗model</param>
    private static int GetIdxFromList(List<DialogDetail> dlgList, DialogDetail newDlg)
    {
        for (int i = 0; i < dlgList.Count; i++)
        {
            // Strict comparison: the new entry goes before the first lower sortID, so equal
            // sortIDs stay in arrival order. For example, with sortIDs 1200, 1100, 1100, a new
            // 1100 goes to index 3 and a new 1150 to index 1.
            if (newDlg.sortID > dlgList[i].sortID)
            {
                return i;
            }
        }
        return dlgList.Count;
    }

    /// <summary>
    /// 清除弹窗列队中的FB弹窗通知类
    /// </summary>
    public static void ClearFBDialogOfList()
    {
        List<DialogDetail> dlgList = GetDialogDetailList(null);
        if (dlgList == null || dlgList.Count == 0)
        {
            return;
        }

        int dlgListCount = dlgList.Count;

        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = dlgListCount - 1; i >= 0; i--)
        {
            string  name = dlgList[i].dlgName;

            if (name == "FBSuccessDialog" || name == "FBFailedDialog")
            {
                dlgList.RemoveAt(i);
            }
        }
    }
}
