/*
 * Text-entry dialog that unlocks and runs cheat codes. The static unlock flag lasts for the whole
 * process, so once the configured "bdcode" value has been entered, later entries in any instance
 * run directly.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

public class CheatDialog : AY_DialogView
{
    public InputField CheatInputField;

    static bool cheatUnlocked = false;

    void OnBtnDoCheatClick()
    {
        CheatInput();
    }

    public static bool CheatUnlocked
    {
        get
        {
            return cheatUnlocked;
        }

        set
        {
            cheatUnlocked = value;
        }
    }

    void CheatInput()
    {
        string password = CheatInputField.text;
        CheatInputField.text = string.Empty;

        if (!cheatUnlocked)
        {
            if (!string.IsNullOrEmpty(password) && password.Equals(AY_Data.GetString("appparams", "bdcode", string.Empty)))
            {
                cheatUnlocked = true;
                SettingDialog.SetCheat(true);
            }
            else
            {
                SettingDialog.SetCheat(false);
                NormalClose();
            }
        }

        // This also runs the text that just unlocked the dialog, since the flag was set above.
        if (cheatUnlocked && !string.IsNullOrEmpty(password))
        {
            GameCheat.ExecuteCheatCode(password);
        }
    }
}
