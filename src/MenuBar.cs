/*
 * Sets up the top menu bar: Init refreshes the XP bar, and the gem and settings buttons each play
 * the button sound and then pop up the shop or settings dialog by its definition name.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public class MenuBar : MonoBehaviour
{
    public PlayerXpBar playerXpbar;

    public ItemGroupManager itemGroupManager;

    public AY_Button gemBtn;
    public AY_Button settingsBtn;

    private bool inited = false;

    public void Init()
    {
        playerXpbar.Init();
        // The XP bar is refreshed on every call, but group-manager setup and listener binding run
        // only once, so calling Init again adds no duplicate click handlers.
        if (inited)
        {
            return;
        }
        itemGroupManager.Init();
        gemBtn.onClick.AddListener(OnGetBtnClick);
        settingsBtn.onClick.AddListener(OnSettingsClick);

        inited = true;
    }

    private void OnGetBtnClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);
    }

    private void OnSettingsClick(AY_Button arg0)
    {
        AudioHelper.PlaySound("button");
        AY_ViewManager.main.PopupDialogByDef("SettingDialog", null);
    }
}
