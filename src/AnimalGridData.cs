/*
 * Tracks an animal grid object through construction, a timed active period and repeated harvests.
 * OnCreate starts it in isBuilding, and UpdateData adds to timer until build time is reached. The
 * level setter in BaseGridData then calls DoBuildCmpl, which leaves the grid idle. SetCurRecipeId
 * opens an active period of activeDuration seconds, during which one unit accrues per yieldTime up
 * to storage capacity. DoHarvest pays out units and then either resumes growing or resets. When
 * the period ends, any pending output stays collectable until it is harvested, and with nothing
 * pending the grid resets at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimalGridData : BaseGridData
{
    public DateTime activeTime;
    /// <summary>
    /// Seconds added to the real elapsed time in GetActiveTimeSinceStart, so raising it shortens
    /// the remaining active period; it is cleared when a recipe starts, a build completes or the
    /// data resets.
    /// </summary>
    public float speedUpTime;

    public AnimalGridData()
    {
    }

    public AnimalGridData(int IdNum, int level, IntVector2 gridPosition, System.DateTime startTime) : base(IdNum, level, gridPosition, startTime)
    {

    }

    public override void OnCreate()
    {
        base.OnCreate();
        // Construction is timed by timer in UpdateData; SetCurRecipeId later overwrites startTime
        // to begin the active period.
        this.startTime = DateTime.Now;
        this.status = GridStatus.isBuilding;
    }

    protected override void DoBuildCmpl()
    {
        // Clearing timer here lets the same field, which just counted build time, start counting
        // production from zero.
        base.DoBuildCmpl();
        GameDebug.Log("Test", string.Format("动物建筑{0}:{1}建造完成", this.IdNum, this.gridInfo.name));
        this.status = GridStatus.None;
        this.timer = 0;
        this.speedUpTime = 0;
        if (this.gridItem != null)
        {
            this.gridItem.DoBuildCmpl(base.level);
        }
    }

    /// <summary>
    /// Also rebuilds curRecipe, which is not saved, from curRecipeId; an id of 0 means no recipe
    /// and leaves status untouched.
    /// </summary>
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

        // Restarting startTime and clearing speedUpTime gives the new recipe a full
        // activeDuration.
        this.startTime = DateTime.Now;
        this.activeTime = DateTime.Now;
        this.speedUpTime = 0;
        this.LoadRecipe();

        if (this.gridItem != null)
        {
            this.gridItem.SetOutPutImg();
        }
    }

    public override void UpdateData(float deltaTime)
    {
        base.UpdateData(deltaTime);
        // A None grid waits for SetCurRecipeId to load a recipe; a Full grid waits for DoHarvest
        // to set Growing again.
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
            // Setting level 1 from 0 runs DoBuildCmpl through the level setter; if the level is
            // already non-zero, the setter does nothing.
            if (timer >= gridInfo.buildTime)
            {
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

        // Capacity is read at index level, while the active duration uses level - 1, clamped to 0.
        int maxAmount = this.gridInfo.storageCapcity[level];
        int timeSinceActived = (int)GetActiveTimeSinceStart();
        int index = Mathf.Max(0, level - 1);
        if (timeSinceActived < this.gridInfo.activeDuration[index])
        {
            // timer stops at yieldTime * maxAmount; for example, yieldTime 10, maxAmount 3 and
            // timer 25 give curAmount 2, which the setter turns into CanCollect.
            if (timer < curRecipe.yieldTime * maxAmount)
            {
                timer += Time.deltaTime;
                if (this.status == GridStatus.None)
                {
                    this.status = GridStatus.Growing;
                }
                curAmount = Mathf.FloorToInt(timer / curRecipe.yieldTime);
            }
            else
            {
                // Full is assigned after curAmount because the curAmount setter switches any
                // positive amount to CanCollect.
                curAmount = maxAmount;
                this.status = GridStatus.Full;
            }
        }
        else
        {
            // The period is over, so pending output is capped at capacity: timer 47, yieldTime 10
            // and maxAmount 3 give 3.
            int amount = Mathf.FloorToInt(timer / curRecipe.yieldTime);
            if (amount > maxAmount)
            {
                amount = maxAmount;
            }
            curAmount = amount;
            // Keeps the recipe and amount for a later harvest but stops updates via None;
            // startTime MinValue makes elapsed time enormous, so the next DoHarvest treats the
            // period as expired and resets.
            if (curAmount > 0)
            {
                this.status = GridStatus.None;
                this.startTime  = DateTime.MinValue;
                this.speedUpTime = 0;
                this.timer = 0;
            }
            else
            {
                ResetData();
            }
        }

    }

    /// <summary>
    /// For example, 100 seconds after startTime with speedUpTime 30 returns 130.
    /// </summary>
    public float GetActiveTimeSinceStart()
    {
        return (float)(GameManager.GetCurTime() - startTime).TotalSeconds + speedUpTime;
    }

    public override void DoHarvest()
    {
        base.DoHarvest();
        int amount = curAmount;
        if (amount > 0)
        {
            GameDebug.Log("Test","CollectionTime :"+DateTime.Now);
            collectCount += amount;
            curAmount = 0;
            int count = amount;
            if (GameManager.Instance.playerDataMgr.playerData.CanDoubleHarvest())
            {
                count *= 2;
            }
            ProductUtils.AddProduct(curRecipe.outputId, count);
            // Partial progress carries over: timer 25, yieldTime 10 and two units harvested leave
            // 5 seconds toward the next unit.
            this.timer -= amount * curRecipe.yieldTime;
            if (this.timer < 0)
            {
                this.timer = 0;
            }
            int timeSinceActived = 0;
            float elapsedTime = GetActiveTimeSinceStart();
            // After an expired period startTime can be DateTime.MinValue, which puts the seconds
            // far above Int32.MaxValue, so the value is clamped before the int cast.
            if (elapsedTime > Int32.MaxValue)
            {
                timeSinceActived = Int32.MaxValue;
            }
            else
            {
                timeSinceActived = (int) elapsedTime;
            }
            int index = Mathf.Max(0, level - 1);
            if (this.gridItem != null)
            {
                gridItem.DoCollectionAnim(amount, curRecipe);
            }
            // Status is set explicitly because clearing curAmount to 0 does not change it.
            if (timeSinceActived < this.gridInfo.activeDuration[index])
            {
                this.status = GridStatus.Growing;
            }
            else
            {
                ResetData();
            }
        }
    }

    private void ResetData()
    {
        this.timer = 0;
        this.collectCount = 0;
        this.curAmount = 0;
        this.curRecipeId = 0;
        this.curRecipe = null;
        this.speedUpTime = 0;
        this.status = GridStatus.None;
    }

    /// <summary>
    /// Runs for any level change other than 0 to 1 or 2, and discards the recipe and any production
    /// in progress.
    /// </summary>
    protected override void DoLevelUp()
    {
        base.DoLevelUp();
        GameDebug.Log("Test", string.Format("动物建筑升级"));
        ResetData();
        if (this.gridItem != null)
        {
            this.gridItem.DoLevelUp(base.level);
        }
    }

    /// <summary>
    /// recipeId is read in strides of maxLevel starting at player level - 1: with maxLevel 5 and
    /// player level 2 the indices are 1, 6, 11 and so on; unknown ids are skipped.
    /// </summary>
    public override List<RecipeInfo> GetCurUnlockRecipes()
    {
        var playerLvl = GameManager.Instance.playerDataMgr.GetPlayerLevel();
        var infoMgr = GameManager.Instance.infoMgr;
        var recipes = new List<RecipeInfo>();
        int index = playerLvl - 1;
        for (int i = index; i < gridInfo.recipeId.Length; i+=gridInfo.maxLevel)
        {
            RecipeInfo info =  infoMgr.GetRecipeInfo(gridInfo.recipeId[i]);
            if (info != null)
            {
                recipes.Add(info);
            }
        }
        return recipes;
    }

    /// <summary>
    /// Idle grids can merge, Full grids only once their active period has run out, and growing or
    /// collectable grids never.
    /// </summary>
    public override bool CanDoMerge()
    {
        if (status == GridStatus.None)
        {
            return true;
        }
        else if (status == GridStatus.Full)
        {
            int index = Mathf.Max(0, level - 1);
            int timeSinceActived = (int) GetActiveTimeSinceStart();
            return timeSinceActived >= this.gridInfo.activeDuration[index];
        }
        return false;
    }

    /// <summary>
    /// The argument is not consulted; only idle versus any other status is reported.
    /// </summary>
    public override RecipeStatus GetRecipeStatus(RecipeInfo recipeInfo = null)
    {
        if (status == GridStatus.None)
        {
            return RecipeStatus.Idle;
        }
        else
        {
            return RecipeStatus.Active;
        }
    }
}
