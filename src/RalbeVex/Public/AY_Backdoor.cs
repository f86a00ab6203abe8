/*
 * Matches debug command text, ignoring case, against three SDK commands: show FPS, hide FPS and
 * log subscription item validity. Returns true when it handled the command.
 */
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>SDK自己的调试指令，处理了返回true；其余的交给游戏。</summary>
    public static class AY_Backdoor
    {
        public static bool DealCommand(string command)
        {
            switch (command.ToLower())
            {
                case "showfps":
                    AY_FPSInfo.ShowFPS(true);
                    return true;
                case "hidefps":
                    AY_FPSInfo.ShowFPS(false);
                    return true;
                case "showitems":
                    AY_LogHelper.AddLog(AY_ItemMgr.GetSubScriptionItemValidityString());
                    return true;
            }
            // Unknown commands return false so the caller can handle them.
            return false;
        }
    }
}
