/*
 * Holds a plant tile's data and moves the plant through building, growing, filling and harvest.
 * UpdateData drives it on each tick. At level 0 it counts timer up to gridInfo.buildTime and then
 * sets the level. From level 1 on it turns elapsed time into curAmount until the storage limit for
 * the level is reached, and then marks the tile Full. DoHarvest sends curAmount to the warehouse
 * through ProductUtils and winds timer back. The recipe always comes from gridInfo.recipeId[level
 * - 1] and is reloaded when building completes and on level up.
 */
using System;
using UnityEngine;

[Serializable]
public class PlantGridData : BaseGridData
{
    /// <summary>
    /// 种子合成的幼苗, 长成前不显示品种
    /// </summary>
    public bool undefined;
    /// <summary>
    /// 双倍种子: 长成即为 2 级
    /// </summary>
    public bool hasSeedSpeedUp;

    public PlantGridData()
    {
    }

    public PlantGridData(int IdNum, int level, IntVector2 gridPosition, DateTime startTime, bool undefined, bool hasSeedSpeedUp)
        : base(IdNum, level, gridPosition, startTime)
    {
        this.undefined = undefined;
        this.hasSeedSpeedUp = hasSeedSpeedUp;
        if (level > 0)
        {
            // Level 0 has no recipe; level 3, for example, uses recipeId[2].
            this.curRecipeId = GameManager.Instance.infoMgr.GetGridInfo(IdNum).recipeId[level - 1];
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // A newly created plant starts building from the current time.
        this.startTime = DateTime.Now;
        this.status = GridStatus.isBuilding;
    }

    protected override void DoBuildCmpl()
    {
        base.DoBuildCmpl();
        this.undefined = false;
        this.timer = 0;
        this.LoadRecipe();
        this.status = GridStatus.Growing;
        if (this.gridItem != null)
        {
            this.gridItem.DoBuildCmpl(base.level);
        }
    }

    protected override void DoLevelUp()
    {
        base.DoLevelUp();
        this.LoadRecipe();
        if (this.gridItem != null)
        {
            this.gridItem.DoLevelUp(base.level);
        }
    }

    /// <summary>
    /// 配方随等级: recipeId[level - 1]
    /// </summary>
    public override void LoadRecipe()
    {
        base.LoadRecipe();
        this.curRecipeId = this.gridInfo.recipeId[level - 1];
        curRecipe = GameManager.Instance.infoMgr.GetRecipeInfo(curRecipeId);
    }

    public override void UpdateData(float deltaTime)
    {
        base.UpdateData(deltaTime);
        if (this.level == 0)
        {
            if (timer < gridInfo.buildTime)
            {
                timer += deltaTime;
            }
            else
            {
                // Building ends on the first tick after timer reaches buildTime. Double seeds skip
                // level 1 and go straight to level 2.
                this.level = hasSeedSpeedUp ? 2 : 1;
            }
            return;
        }
        if (this.status == GridStatus.Full || curRecipe == null)
        {
            return;
        }

        // storageCapcity is indexed by level, not by level - 1. With yieldTime 10 and a limit of
        // 3, growth stops once timer reaches 30.
        int maxAmount = this.gridInfo.storageCapcity[level];
        if (timer < curRecipe.yieldTime * maxAmount)
        {
            timer += deltaTime;
            // Only whole yields count: timer 25 with yieldTime 10 gives amount 2.
            int amount = Mathf.FloorToInt(timer / curRecipe.yieldTime);
            if (amount > curAmount)
            {
                curAmount = amount;
            }
        }
        else
        {
            // Full makes the check near the top of this method skip every later tick until a
            // harvest.
            curAmount = maxAmount;
            this.status = GridStatus.Full;
        }
    }

    public override void DoHarvest()
    {
        base.DoHarvest();
        int amount = curAmount;
        if (amount > 0)
        {
            collectCount += amount;
            curAmount = 0;
            int count = amount;
            if (GameManager.Instance.playerDataMgr.playerData.CanDoubleHarvest())
            {
                // Only the products added are doubled; collectCount and the collection animation
                // use the undoubled amount.
                count *= 2;
            }
            ProductUtils.AddProduct(curRecipe.outputId, count);
            // Subtracting only the time that was used up keeps any partial progress. For example,
            // timer 25, yieldTime 10 and amount 2 leave timer at 5.
            this.timer -= amount * curRecipe.yieldTime;
            if (this.timer < 0)
            {
                this.timer = 0;
            }
            if (this.gridItem != null)
            {
                gridItem.DoCollectionAnim(amount, curRecipe);
            }
            // Setting the status back to Growing lets UpdateData fill storage again after the
            // plant was Full.
            this.status = GridStatus.Growing;
        }
    }

    public override bool CanDoMerge()
    {
        // Seedlings that are still at level 0 cannot be merged.
        return this.level > 0;
    }
}
