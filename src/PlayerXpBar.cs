/*
 * Displays the player's level and XP fill and animates both toward new values; Init passes a list
 * holding just this bar to SetLinkWithUI so it can receive UpdateUIPlayerXP through IUIPlayerXP.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using RalbeVex.Public;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerXpBar : MonoBehaviour, IUIPlayerXP
{
    public VerticalProgressBar progressBar;
    public TextMeshProUGUI levelText;

    private Tweener tween;

    public void Init()
    {

        PlayerDataMgr playerDataMgr = MonoSingleton<GameManager>.Instance.playerDataMgr;

        levelText.text = playerDataMgr.playerData.level.ToString();
        float progress = playerDataMgr.GetCurXpProgress();
        progressBar.SetProgress(progress);
        playerDataMgr.SetLinkWithUI(new List<IUIPlayerXP>(new IUIPlayerXP[] { this }));
    }

    public void UpdateUIPlayerXP(int toLevel, float toProgress)
    {
        if (tween != null)
        {
            // Killing without completing leaves the bar where the old tween stopped, and that
            // value becomes the new start.
            tween.Kill(false);
        }

        float fromProgress = progressBar.GetProgress();
        int fromLevel = 0;
        int.TryParse(levelText.text, out fromLevel);

        // Target expressed as levels past the displayed level plus a fraction: from level 3 at 0.6
        // to level 5 at 0.25 gives 2.25, so the tween runs 0.6 to 2.25 and at 1.4 shows level 4
        // with a 0.4 fill.
        float realProgress = toProgress + toLevel - fromLevel;
        int maxLevel = MonoSingleton<GameManager>.Instance.infoMgr.playerLevelInfo.Count;

        tween = DOTween.To((progress) =>
        {
            int level = Mathf.FloorToInt(progress);
            int progressLevel = Mathf.Clamp(level + fromLevel, 1, maxLevel);
            // At the level cap the bar is shown full instead of the fractional part.
            if (progressLevel == maxLevel)
            {
                progressBar.SetProgress(1);
            }
            else
            {
                progressBar.SetProgress(progress - level);
            }
            levelText.text = progressLevel.ToString();

        }, fromProgress, realProgress, 0.5f);
    }
}
