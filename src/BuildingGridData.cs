/*
 * Runs a production building: OnCreate starts construction, and UpdateData counts build time and
 * then completes the build through the level setter. A chosen recipe produces a batch of outputNum
 * units, one per yieldTime seconds. curAmount holds units produced but not yet collected, and
 * collectCount those already taken. The grid becomes Full once the whole batch is produced;
 * harvesting a Full grid clears the recipe, while an earlier harvest resumes growth. Remaining
 * time and recipe states for the view are derived from timer and the current recipe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class BuildingGridData : BaseGridData
{
    public BuildingGridData()
    {

    }

    public BuildingGridData(int IdNum, int level, IntVector2 gridPosition, System.DateTime startTime) : base(IdNum, level, gridPosition, startTime)
    {

    }

    public override void OnCreate()
    {
        base.OnCreate();
        this.startTime = DateTime.Now;
        this.status = GridStatus.isBuilding;
    }

    protected override void DoBuildCmpl()
    {
        base.DoBuildCmpl();
        GameDebug.Log("Test", string.Format("建筑{0}:{1}建造完成", this.IdNum, this.gridInfo.name));
        this.status = GridStatus.None;
        // ResetData clears timer after it has counted build time, so production starts from zero.
        this.ResetData();

        if (this.gridItem != null)
        {
            this.gridItem.DoBuildCmpl(base.level);
        }
    }

    public override void LoadRecipe()
    {
        base.LoadRecipe();

        if (curRecipeId == 0)
        {
            return;
        }
        this.status = GridStatus.Growing;
        var infoMgr = GameManager.Instance.infoMgr;
        curRecipe = infoMgr.GetRecipeInfo(curRecipeId);
    }
    
    public void SetCurRecipeId(int recipeId)
    {
        this.curRecipeId = recipeId;

        // Production below is timed by timer alone; startTime is only recorded.
        this.startTime = DateTime.Now;

        this.LoadRecipe();

        if (this.gridItem != null)
        {
            this.gridItem.SetOutPutImg();
        }
    }

    private void ResetData()
    {
        this.timer = 0;
        this.collectCount = 0;
        this.curAmount = 0;
        this.curRecipeId = 0;
        this.curRecipe = null;
        this.status = GridStatus.None;
    }

    public override void UpdateData(float deltaTime)
    {
        base.UpdateData(deltaTime);
        if (this.status == GridStatus.Full || this.status == GridStatus.None)
        {
            return;
        }
        if (this.status == GridStatus.isBuilding)
        {
            if (timer < gridInfo.buildTime)
            {
                timer += Time.deltaTime;
            }
            else
            {
                // Reached on the update after timer reaches buildTime; setting level 1 from 0 runs
                // DoBuildCmpl, which resets the data.
                this.status = GridStatus.None;
                this.curAmount = 0;
                this.level = 1;
            }
            return;
        }
        if (curRecipe == null)
        {
            return;
        }

        // collectCount records units already harvested from this batch, so the batch ends when
        // produced plus collected reaches outputNum.
        int maxAmount = this.curRecipe.outputNum;
        if (curAmount + collectCount < maxAmount)
        {
            if (timer < curRecipe.yieldTime * maxAmount)
            {
                timer += Time.deltaTime;
            }
            // Produced units minus harvested ones: yieldTime 10, outputNum 4, timer 35 and
            // collectCount 2 give curAmount 1.
            curAmount = Mathf.FloorToInt(timer / curRecipe.yieldTime) - collectCount;
            if (curAmount + collectCount >= maxAmount)
            {
                // Full is set after curAmount so it overrides the CanCollect applied by the
                // setter.
                this.status = GridStatus.Full;
            }
        }
        else
        {
            this.status = GridStatus.Full;
        }

    }

    public override void DoHarvest()
    {
        base.DoHarvest();
        int amount = curAmount;

        if (amount > 0)
        {
            GameDebug.Log("Test", "CollectionTime :"+DateTime.Now);
            collectCount += amount;
            curAmount = 0;
            int count = amount;
            if (GameManager.Instance.playerDataMgr.playerData.CanDoubleHarvest())
            {
                count *= 2;
            }
            ProductUtils.AddProduct(curRecipe.outputId, count);
            if (this.gridItem != null)
            {
                gridItem.DoCollectionAnim(amount, curRecipe);
            }
        }
        else
        {
            return;
        }

        // A Full grid has produced its whole batch, so harvesting clears the recipe; otherwise it
        // keeps growing, because clearing curAmount leaves status as it was.
        if (this.status == GridStatus.Full)
        {
            ResetData();
        }
        else
        {
            this.status = GridStatus.Growing;
        }
    }

    protected override void DoLevelUp()
    {
        base.DoLevelUp();
        GameDebug.Log("Test", string.Format("建筑升级"));
        // Only the recipe is dropped here; timer, collectCount and status are kept.
        this.curRecipeId = 0;
        this.curRecipe = null;
        if (this.gridItem != null)
        {
            this.gridItem.DoLevelUp(base.level);
        }
    }

    public override List<RecipeInfo> GetCurUnlockRecipes()
    {
        var playerLvl = GameManager.Instance.playerDataMgr.GetPlayerLevel();
        var infoMgr = GameManager.Instance.infoMgr;
        var recipes = new List<RecipeInfo>();
        // Strides of maxLevel start at grid level - 1: with maxLevel 3 and level 2 the indices are
        // 1, 4, 7; recipes above the player's level and unknown ids are skipped.
        int index = this.level - 1;
        if (index < 0)
        {
            index = 0;
        }
        for (int i = index; i < gridInfo.recipeId.Length; i+=gridInfo.maxLevel)
        {
            RecipeInfo info =  infoMgr.GetRecipeInfo(gridInfo.recipeId[i]);
            if (info != null && info.unlockLevel <= playerLvl)
                recipes.Add(info);
        }
        return recipes ;
    }

    public override bool CanDoMerge()
    {
        return this.status == GridStatus.None || this.status == GridStatus.Full;
    }

    public override RecipeStatus GetRecipeStatus(RecipeInfo recipeInfo)
    {
        // Idle when no recipe is set or the batch is done; otherwise Active only for the recipe in
        // use, compared with ==, and InActive for others.
        if (curRecipe == null || this.status == GridStatus.Full)
        {
            return RecipeStatus.Idle;
        }
        if (curRecipe == recipeInfo)
        {
            return RecipeStatus.Active;
        }
        return RecipeStatus.InActive;
    }

    /// <summary>
    /// 获得剩余秒数
    /// </summary>
    public float GetAllLeftTime()
    {
        if (curRecipe == null)
        {
            return 0;
        }
        var maxAmount = curRecipe.outputNum;
        // Total batch seconds minus elapsed: yieldTime 10, outputNum 4 and timer 15 give 25.
        return curRecipe.yieldTime * maxAmount - timer;
    }

    internal float GetCurProgress()
    {
        if (curRecipe == null)
        {
            return 0;
        }
        // Returns the same remaining seconds as GetAllLeftTime, not a fraction.
        var maxAmount = curRecipe.outputNum;
        return (curRecipe.yieldTime * maxAmount - timer);
    }
}
