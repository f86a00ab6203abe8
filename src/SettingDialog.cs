/*
 * Settings dialog: two toggles flip the sound and music mute flags on AY_AudioMgr and log each
 * change, and buttons open rating, sharing, support and purchase restore. A hidden button unlocks
 * a cheat entry after rapid repeated taps. The unlock lives in the static ifCheat, so once it is
 * set by DealCheat or SetCheat it survives closing the dialog, and SetCheatMode reapplies it on
 * every OnLoad. Restore and share both block input while they run and re-enable it from their
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix;
using SYVORIX.UIFrame;
using SelbeRix.Common;
using static SelbeRix.Analytics.GameAnalytics;
using SelbeRix.Analytics;

public class SettingDialog : AY_DialogView
{
    public GameObject CheatBtn;
    public AY_Toggle SoundToggle;
    public AY_Toggle BGMToggle;
    public Text SoundText;
    /// <summary>
    /// True only while the share call runs inside OnBtnShareClick's delayed callback.
    /// </summary>
    private bool isShare = false;
    /// <summary>
    /// Taps counted in the current 15 second window; zero means the next tap opens a new window.
    /// </summary>
    private int cheatCount = 0;
    /// <summary>
    /// Time.time of the tap that opened the current window.
    /// </summary>
    private float timer;
    public int ShowCheatClickCount = 30;
    /// <summary>
    /// Static, so every instance shares the unlock and it outlasts this dialog.
    /// </summary>
    private static bool ifCheat = false;

    public override void OnInit()
    {
        base.OnInit();
        // A toggle shows on when its mute flag is false; both are set before the listeners below
        // are attached.
        SoundToggle.isOn = !RalbeVex.Public.AY_AudioMgr.soundMute;
        BGMToggle.isOn = !RalbeVex.Public.AY_AudioMgr.musicMute;
        UpdateSoundText();
        SoundToggle.onClick.AddListener(OnSoundToggleClick);
        BGMToggle.onClick.AddListener(OnBGMToggleClick);
    }

     public override void OnLoad(object args)
    {
        base.OnLoad(args);
        SetCheatMode();
    }

    void UpdateSoundText()
    {
        if (SoundText != null)
        {
            if (RalbeVex.Public.AY_AudioMgr.soundMute)
            {
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOff", "SOUND OFF");
            }
            else
            {
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOn", "SOUND ON");
            }
        }
    }

    void OnSoundToggleClick(string name)
    {
        // Mute is the inverse of the toggle. The click sound plays only after unmuting, and muting
        // also stops sounds already playing.
        RalbeVex.Public.AY_AudioMgr.soundMute = !SoundToggle.isOn;
        UpdateSoundText();
        if(!RalbeVex.Public.AY_AudioMgr.soundMute)
        {
            AudioHelper.PlaySound("button", string.Empty);
        }else{
            RalbeVex.Public.AY_AudioMgr.StopSound();
        }
        TrackService.LogToggleEvent("SoundToggle", SoundToggle.isOn);
    }

     void OnBGMToggleClick(string name)
    {
        RalbeVex.Public.AY_AudioMgr.musicMute = !BGMToggle.isOn;
        AudioHelper.PlaySound("button", string.Empty);
        // Background music restarts, with a 0.7 fade-in argument, only when both music and sound
        // are unmuted.
        if (RalbeVex.Public.AY_AudioMgr.musicMute == false && RalbeVex.Public.AY_AudioMgr.soundMute == false)
        {
            AudioHelper.PlayResMusicFadein("background", string.Empty, true, 0.7f);
        }
        TrackService.LogToggleEvent("BGMToggle", BGMToggle.isOn);
    }

    void OnBtnRateClick()
    {
        // Records that rating was tapped before the rate call is made.
        RalbeVex.Public.AY_Data.SetBool("apprecorder", "HaveClickRate", true);
        RalbeVex.Public.AY_RalbeVex.RateApp();
    }

    void OnBtnShareClick()
    {
        AudioHelper.PauseMusic();
        if(!isShare)
        {
            // Input stays disabled through the 0.2 s wait and the share call, and music resumes
            // 0.2 s after input is re-enabled.
            SetDisable();
            WaitForSecondsDo(0.2f, delegate()
            {
                isShare = true;
                SelbeRix.Facebook.FacebookUtils.ShareLink(
                    RalbeVex.Public.AY_Share.GetBaseShareLink("app", 0),
                    null,
                    "I'm playing Hi Farm now!",
                    "Tap to plant, merge to grow. Download Now, and enjoy super merge", null);
                isShare = false;
                SetEnable();

                GameUtils.WaitForSecondsDo(0.2f, delegate()
				{
                    AudioHelper.ResumeMusic();
				});
            });
        }
    }

    void OnBtnContactClick()
    {
        RalbeVex.Public.AY_WebView.ShowSupport();
    }

    void OnBtnRestoreClick()
    {
        // The loading HUD and its disabled state both get an 8 second value. The view manager is
        // disabled a frame later, and the restore callback re-enables everything whatever the
        // result. A failed restore is only logged here.
        AY_ViewManager.SetLoadingHud(true, 8f);
        AY_ViewManager.loadingInstance.SetDisable(8f);
        GameUtils.WaitForFramesDo(1, delegate() 
		{
            viewManager.SetDisable();
            RalbeVex.Public.AY_ItemMgr.Restore(delegate(SelbeRix.IAP.RestoreResult success) 
            {
                viewManager.SetEnable();
                AY_ViewManager.loadingInstance.SetEnable();
                AY_ViewManager.SetLoadingHud(false, 8f);
                if (success!= SelbeRix.IAP.RestoreResult.Success)
                {
                    GameDebug.Log("Test", "restore failed, need popup faileddialog");
                }
            });
        });
    }

    public static void SetCheat(bool value)
    {
        ifCheat = value;
    }

    private void DealCheat()
    {
        if (ifCheat == true)
        {
            return;
        }

        // The window is measured from the first tap, not the latest. With ShowCheatClickCount 30,
        // reaching 30 taps between t=0 and t=15 unlocks. A tap at t=16 resets the count to 0
        // without counting itself, and the next tap starts a new window.
        if (cheatCount == 0)
        {
            cheatCount++;
            timer = Time.time;
        }
        else
        {
            // Negative elapsed time is treated like an expired window.
            if ((Time.time - timer <= 15f) && (Time.time - timer >= 0f))
            {
                cheatCount++;
            }
            else
            {
                cheatCount = 0;
            }
        }
        if (cheatCount >= ShowCheatClickCount)
        {
            ifCheat = true;
            SetCheatMode();
        }
    }

    /// <summary>
    /// Shows CheatBtn only while ifCheat is set.
    /// </summary>
    void SetCheatMode()
    {
        if (ifCheat)
        {
            OpenCheatMode();
            return;
        }
        CloseCheatMode();
    }

    void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }

    void OpenCheatMode()
    {
        CheatBtn.SetActive(true);
    }

    void OnBtnCheatClick()
    {
        DealCheat();
    }

    void OnBtnCheatDialogClick()
    {
        viewManager.PopupDialog("CheatDialog", AY_EffectType.None, null);
    }

    protected override void NormalClose()
    {
        base.NormalClose();
    }
}
