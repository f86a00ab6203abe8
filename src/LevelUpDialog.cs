/*
 * Level-up reward dialog. OnLoad shows the grid items that unlock at the player's current level in
 * a fixed set of slots. It then reads that level's gold and gem rewards from the player level
 * table and credits both at once. The matching coin and gem fly animations play only in
 * NormalClose. The Android back button does nothing.
 */
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelUpDialog : AY_DialogView
{
    public List<UnlockItem> unlockItems;
    public HorizontalLayoutGroup horiLayout;

    public TextMeshProUGUI rewardGold;

    public TextMeshProUGUI rewardGem;

    public Image goldImg;
    public Image gemImg;

    PlayerLevelInfo playerLevelInfo;

    public override void OnLoad (object args)
    {
        base.OnLoad (args);
        int curLevel = MonoSingleton<GameManager>.Instance.playerDataMgr.GetPlayerLevel();
        InfoMgr infoMgr = MonoSingleton<GameManager>.Instance.infoMgr;
        List<BaseGridInfo> gridInfos = new List<BaseGridInfo> (infoMgr.gridItemInfo.Values);
        List<BaseGridInfo> filterInfos = new List<BaseGridInfo> ();
        for (int i = 0; i < gridInfos.Count; i++) {
            if (gridInfos [i].unlockLevel == curLevel) {
                filterInfos.Add (gridInfos [i]);
            }
        }
        // Slots beyond the number of unlocked items are hidden, and unlocked items beyond the
        // number of slots are not shown.
        for (int i = 0; i < unlockItems.Count; i++) {
            if (i < filterInfos.Count) {
                unlockItems [i].gameObject.SetActive (true);
                //把数据塞入unlockItem中
                if (filterInfos [i].resIds != null && filterInfos [i].resIds.Length >= 2) {
                    //产品图标使用comm_icon+productid
                    if (i == 0) {
                        // Both branches sit behind the check for two or more resIds. Only the
                        // first slot uses the product icon looked up from the grid info; later
                        // slots read resIds[1].
                        int productId = infoMgr.GetProductIdByPlantGridInfo (filterInfos [i]);
                        GameDebug.Log ("Test", productId);
                        Sprite productSpr = ResourcesManager.Instance.GetResourceSpr (infoMgr.GetProductInfo (productId).ResourcesID);
                        unlockItems [i].Init (productSpr, i == 0);
                    } else {
                        Sprite productSpr = ResourcesManager.Instance.GetResourceSpr (filterInfos [i].resIds [1]);
                        unlockItems [i].Init (productSpr, false);
                    }

                }
                else {
                    GameDebug.LogError ("error", "no spr");
                }

            } else {
                unlockItems [i].gameObject.SetActive (false);
            }
        }
        //强制更新布局后设置体力钻石
        horiLayout.SetLayoutHorizontal ();
        // The reward row is the level minus 2, clamped between 0 and the table size minus 2. Level
        // 5 with 10 rows gives row 3, and level 1 gives row 0.
        int targetIdx = curLevel - 2;
        int clampMaxIdx = MonoSingleton<GameManager>.Instance.infoMgr.playerLevelInfo.Count - 1;
        targetIdx = Mathf.Clamp (targetIdx, 0, clampMaxIdx - 1);
        playerLevelInfo = MonoSingleton<GameManager>.Instance.infoMgr.playerLevelInfo [targetIdx];

        rewardGold.text = playerLevelInfo.coinReward.ToString ();
        rewardGem.text = playerLevelInfo.gemReward.ToString ();
        // Rewards are credited here at load; NormalClose only plays the coin and gem animations
        // for the same amounts.
        GoodsManager.IncreaseGoods ("gem", playerLevelInfo.gemReward, GameItemSourceId.GET_ITEM_SOURCE_LEVELUP);
        GoodsManager.IncreaseGoods ("gold", playerLevelInfo.coinReward, GameItemSourceId.GET_ITEM_SOURCE_LEVELUP);
    }

    public override void OnEnterEnd ()
    {
        base.OnEnterEnd ();
    }

    protected override void NormalClose () { 
        // This stays null until OnLoad reaches the reward lookup, and then no animation is played.
        if (playerLevelInfo != null) {
            MonoSingleton<ItemGroupManager>.Instance.CoinIncrease (goldImg.transform, playerLevelInfo.coinReward);
            MonoSingleton<ItemGroupManager>.Instance.GemIncrease (gemImg.transform, playerLevelInfo.gemReward);
        }
        base.NormalClose ();
    }

    protected override void OnAndroidBackClick ()
    {

    }
}
