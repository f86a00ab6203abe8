/*
 * Purchase failure dialog: OnLoad fills its texts from tip 4000001 and keeps the buy id passed as
 * args. "Try again" retries that buy through GoodsManager.TryBuyAgain, and NormalClose cancels it
 * through GoodsManager.CancelBuy.
 */
using SYVORIX;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using SelbeRix.IAP;
using TMPro;
// ShopFailedDialog

public class ShopFailedDialog : AY_DialogView
{
    public AY_Button tryAgainBtn;
    public AY_Button laterBtn;

    private int  id;
    public TextMeshProUGUI title;
    public TextMeshProUGUI info;
    public TextMeshProUGUI btn1;
    public TextMeshProUGUI btn2;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        SetInfoDetails(4000001);
        // args must be a boxed int; any other type makes this cast throw.
        id = (int)args;
    }

    /// <summary>
    /// Uses the first title and text entries, and sets both button labels only when at least two
    /// are given. A missing tip is logged and leaves the texts as they are.
    /// </summary>
    void SetInfoDetails(int tipId)
    {
        TipsConfigInfo tipInfo = MonoSingleton<GameManager>.Instance.infoMgr.GetTipInfo(tipId);
        if (tipInfo == null)
        {
            GameDebug.LogErrorFormat("error", "id:{0} not in tipLibrary!", tipId);
            return;
        }
        // title
        if (tipInfo.InfoData.title != null && tipInfo.InfoData.title.Count > 0)
        {
            title.text = tipInfo.InfoData.title[0];
        }
        // content
        if (tipInfo.InfoData.text != null && tipInfo.InfoData.text.Count > 0)
        {
            info.text = tipInfo.InfoData.text[0];
        }
        // btn
        if (tipInfo.InfoData.btnArray != null && tipInfo.InfoData.btnArray.Count > 1)
        {
            btn1.text = tipInfo.InfoData.btnArray[0];
            btn2.text = tipInfo.InfoData.btnArray[1];
        }
    }

    void OnBtnLaterClick()
    {
        NormalClose();
    }

    void OnBtnTryAgainClick()
    {
        AY_ViewManager.main.SetDisable();
        WaitForSecondsDo(0.1f, BtnStoreTryAgin);
    }

    void BtnStoreTryAgin()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        AY_ViewManager.SetLoadingHud(true, 8f);
        GameUtils.WaitForFramesDo(1, delegate ()
        {
            GoodsManager.TryBuyAgain(id);
        });  
    }

    protected override void NormalClose()
    {
        // _closing stops a second close from running. The buy is cancelled and the dialog closed
        // only if _closeCancelled is still false after onBeginClose.
        if (!_closing)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
            if (!_closeCancelled)
            {
                GoodsManager.CancelBuy(id);
                viewManager.CloseDialog(this, GetEffectParam(null, null, AY_DialogView.DIALOG_CLOSE));
            }
        }
    }
}
