/*
 * Shows a grid item's current level and the sprite for that level, and enlarges the frame for
 * items two cells tall. The Android back button is ignored.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using TMPro;

public class ItemUpgradeDialog : AY_DialogView
{
    public UnlockItem unlockItem;
    public TextMeshProUGUI levelTxt;

    public RectTransform dlgframe;

    public RectTransform biggerFrame;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GridItem gridItem = args as GridItem;
        int curLevel = gridItem.gridData.level;

        levelTxt.text = string.Format("Level {0}", curLevel);
        // resIds is indexed by the level itself, so level 3 reads resIds[3].
        Sprite productSpr = ResourcesManager.Instance.GetResourceSpr(gridItem.gridInfo.resIds[curLevel]);
        unlockItem.Init(productSpr, true);
        //如果是2*3 变成2*4
        if (gridItem.gridInfo.gridSize.Y == 2)
        {
            dlgframe.sizeDelta = biggerFrame.sizeDelta;
        }
    }

    protected override void OnAndroidBackClick()
    {

    }
}
