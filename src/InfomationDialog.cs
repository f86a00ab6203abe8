/*
 * Simple message dialog: OnLoad takes a string key, SetInfo maps it to a tip id, and
 * SetInfoDetails copies that tip's first title, text and button strings into the three labels.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using TMPro;
public class InfomationDialog : AY_DialogView
{


    //文本控件
    public TextMeshProUGUI title;                    //标题
    public TextMeshProUGUI info;                    //信息
    public TextMeshProUGUI btn;                        //按钮
    //文本格式（本来是从ui传入格式化字符串 但是没有注册ui相关的）
    const string Format = "There are not enough\n{0}s.Please try again\nlater.";


    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        string type = args as string;

        SetInfo(type);

    }





    void SetInfo(string type)
    {
        // Keys other than these four match no case, so the labels keep whatever text they already
        // had.
        switch (type)
        {
            case "gold":
                SetInfoDetails(4000005);
                break;
            case "place":
                SetInfoDetails(4000006);
                break;
            case "cantmerge":
                SetInfoDetails(4000004);
                break;

            //ios购买恢复失败
            case "restorefailed":
                SetInfoDetails(4000002);
                break;
        }
    }

    /// <summary>
    /// Each list is used only when present and non-empty; a tip with no button strings, for
    /// example, leaves the button label unchanged. A missing tip id is logged and changes nothing.
    /// </summary>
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
            info.text = tipInfo.InfoData.text[0];
        }

        if (tipInfo.InfoData.btnArray != null && tipInfo.InfoData.btnArray.Count > 0)
        {
            btn.text = tipInfo.InfoData.btnArray[0];
        }
    }

}
