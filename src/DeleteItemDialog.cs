/*
 * Confirmation dialog for removing a placed grid item. OnLoad expects a Hashtable holding "item"
 * (the GridItem) and "dlg" (the dialog that opened it), and fills its labels from tip 4000003. It
 * shows either the gold refund or a destroy label. Confirming deletes the item, credits any refund
 * with a coin animation, then closes the opening dialog and itself.
 */
using System.Collections;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class DeleteItemDialog : AY_DialogView
{
    GridItem gridItem;
    public Transform coinTransform;
    int sellGold;
    public TextMeshProUGUI sellText;
    public Image coinImg;
    [HideInInspector]
    public AY_DialogView ownerDlg;
    //文本控件
    public TextMeshProUGUI title;                    //标题
    public TextMeshProUGUI info;                    //信息
    public TextMeshProUGUI btn;                        //按钮
    //文本格式
    private string infoFormat;
    /// <summary>
    /// These defaults are used when the tip entry has fewer than three button strings.
    /// </summary>
    private string sellFormat1 = "+{0}";
    private string sellFormat2 = "Destroy";

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        Hashtable param = args as Hashtable;
        if (param == null)
        {
            return;
        }

        gridItem = param["item"] as GridItem;
        ownerDlg = param["dlg"] as AY_DialogView;

        // The refund is read once at load, so the amount shown and the amount paid on confirm are
        // the same.
        sellGold = gridItem.GetCurSellGold();
        SetInfoDetails(4000003);
        info.text = string.Format(infoFormat, gridItem.gridInfo.name);
        if (sellGold > 0)
        {
            sellText.text = string.Format(sellFormat1, sellGold);
        }
        else
        {
            // With no refund the coin icon is hidden and the label is moved to local x 0.
            sellText.text = string.Format(sellFormat2);
            coinImg.gameObject.SetActive(false);
            Vector3 pos = sellText.transform.localPosition;
            pos.x = 0;
            sellText.transform.localPosition = pos;
        }

    }

    void SetInfoDetails(int tipId)
    {
        TipsConfigInfo tipInfo = GameManager.Instance.infoMgr.GetTipInfo(tipId);
        if (tipInfo == null)
        {
            GameDebug.LogErrorFormat("error", "id:{0} not in tipLibrary!", tipId);
            return;
        }
        if (tipInfo.InfoData.title != null && tipInfo.InfoData.title.Count > 0)
        {
            title.text = tipInfo.InfoData.title[0];
        }

        if (tipInfo.InfoData.text != null && tipInfo.InfoData.text.Count > 0)
        {
            infoFormat = tipInfo.InfoData.text[0];
        }

        // All three button strings are needed before any is used. With two or fewer, the button
        // keeps its text and both sell formats keep their defaults.
        if (tipInfo.InfoData.btnArray != null && tipInfo.InfoData.btnArray.Count > 2)
        {
            btn.text = tipInfo.InfoData.btnArray[0];
            sellFormat1 = tipInfo.InfoData.btnArray[1];
            sellFormat2 = tipInfo.InfoData.btnArray[2];

        }
    }

    void OnBtnDeleteClick()
    {
        if (gridItem == null)
        {
            NormalClose();
            return;
        }

        gridItem.DeleteItem();
        if (sellGold > 0)
        {
            GoodsManager.IncreaseGoods("gold", sellGold, GameItemSourceId.GET_ITEM_SOURCE_SELLPDT);
            MonoSingleton<ItemGroupManager>.Instance.CoinIncrease(coinTransform, sellGold);
        }
        // The dialog that opened this one is closed first, so both go away together after a
        // delete.
        AY_ViewManager.main.CloseDialog(ownerDlg);
        NormalClose();
    }

}
