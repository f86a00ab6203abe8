/*
 * Holds the saved state of one placed grid object plus its runtime links, and defines the hooks
 * its subclasses override. Plain fields are serialized, while gridInfo, gridItem and the resolved
 * recipe are JsonIgnore and restored at runtime. The level, curAmount, collectCount and status
 * setters ignore unchanged values and log real changes. level dispatches to DoBuildCmpl or
 * DoLevelUp, status forwards to gridItem, and a positive curAmount switches status to CanCollect.
 * UpdateData resolves gridInfo lazily, so subclass overrides call it before reading configuration.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class BaseGridData
{

    protected const string GridLogTag = "grid";
    public int IdNum;
    /// <summary>
    /// Serialized backing for level; assigning it directly, as deserialization does, skips the
    /// build and level-up callbacks in the level setter.
    /// </summary>
    public int m_level = 0;
    /// <summary>
    /// Seconds accumulated by subclasses, first toward build time and then toward production.
    /// </summary>
    public float timer = 0.0f;
    public IntVector2 gridPosition;
    public System.DateTime startTime;
    private int m_curAmount;

    public int curRecipeId = 0;
    /// <summary>
    /// Not saved; subclasses rebuild it from curRecipeId in LoadRecipe.
    /// </summary>
    [JsonIgnore] private RecipeInfo m_curRecipe;
    public int m_collectCount;
    public GridStatus m_status;
    /// <summary>
    /// View object that mirrors status changes; it can be null, and callers here check it before
    /// use.
    /// </summary>
    [JsonIgnore] public GridItem gridItem;
    
    [JsonIgnore] public BaseGridInfo gridInfo;

    public BaseGridData()
    {
    }

    public BaseGridData(int IdNum, int level, IntVector2 gridPosition, System.DateTime startTime)
    {
        this.IdNum = IdNum;
        this.m_level = level;
        this.gridPosition = gridPosition;
        this.startTime = startTime;
        GameDebug.Log(GridLogTag, string.Format("数据端创建{0},开始时间为{1}", IdNum, startTime.ToString()));
    }

    /// <summary>
    /// Leaves level at 0, so the first assignment of 1 or 2 counts as build completion.
    /// </summary>
    public BaseGridData(int IdNum, IntVector2 gridPosition)
    {
        this.IdNum = IdNum;
        this.gridPosition = gridPosition;
    }

    [JsonIgnore]
    public int level
    {
        get { return this.m_level; }
        set
        {
            if (value == this.m_level)
            {
                return;
            }
            // gridInfo must already be resolved, since the tracking below reads its type after the
            // callbacks run.
            int lastLevel = this.m_level;
            GameDebug.Log(GridLogTag, string.Format("数据端设置{0}升级到: {1}", IdNum, value.ToString()));
            this.m_level = value;
            // 0 to 1 or 2 is build completion; any other change, such as 0 to 3 or a drop, is
            // treated as a level-up.
            if (lastLevel == 0 && (value == 1 || value == 2))
            {
                DoBuildCmpl();
            }
            else
            {
                DoLevelUp();
            }
            // Tracking
            if (this.gridInfo.type ==GridType.Plant&&this.m_level == 5)
            {
                // Plants are logged only on reaching level 5, while buildings and animals are
                // logged on every level change.
                GTATrackHelper.LogItemPlant(this.gridInfo.Id.ToString(), GameManager.Instance.playerDataMgr.GetCurGridLevel(this.gridInfo.Id), (int)this.gridInfo.type);
            }
            else if(this.gridInfo.type == GridType.Building||this.gridInfo.type == GridType.Animal)
            {
                GTATrackHelper.LogItemPlant(this.gridInfo.Id.ToString(), GameManager.Instance.playerDataMgr.GetCurGridLevel(this.gridInfo.Id), (int)this.gridInfo.type);
            }
        }
    }

    [JsonIgnore]
    public RecipeInfo curRecipe
    {
        get { return this.m_curRecipe; }
        protected set
        {
            if (this.m_curRecipe != value)
            {
                this.m_curRecipe = value;
            }
        }
    }

    public int curAmount
    {
        get { return this.m_curAmount; }
        set
        {
            if (value == this.m_curAmount)
            {
                return;
            }
            GameDebug.Log(GridLogTag, string.Format("数据端设置{0}当前果实总数为: {1}", IdNum, value.ToString()));
            this.m_curAmount = value;
            // Setting 0 leaves status unchanged, so callers that clear the amount set status
            // themselves.
            if (m_curAmount > 0)
              {
                  this.status = GridStatus.CanCollect;
              }
        }
    }

    public int collectCount
    {
        get { return this.m_collectCount; }
        set
        {
            if (value == this.m_collectCount)
            {
                return;
            }
            this.m_collectCount = value;
            GameDebug.Log(GridLogTag, string.Format("数据端设置{0}收集数为: {1}", this.IdNum, value.ToString()));
        }
    }

    public GridStatus status
    {
        get { return this.m_status; }
        set
        {
            if (value == this.m_status)
            {
                return;
            }

            GameDebug.Log(GridLogTag, string.Format("数据端设置{0}状态为: {1}", this.IdNum, value.ToString()));
            this.m_status = value;
            // Only actual changes reach the view, because equal values return above.
            if (this.gridItem != null)
            {
                this.gridItem.SetStatus(this.m_status);
            }
        }
    }

    protected virtual void DoBuildCmpl()
    {
    }

    protected virtual void DoLevelUp()
    {

    }

    public virtual void LoadRecipe()
    {

    }

    /// <summary>
    /// Subclasses call this first so gridInfo is available before they read it.
    /// </summary>
    public virtual void UpdateData(float deltaTime)
    {
        if (this.gridInfo == null)
            SetGridInfo();
    }

    public virtual void OnCreate()
    {

    }

    private void SetGridInfo()
    {
        if (this.gridInfo == null)
        {
            this.gridInfo = GameManager.Instance.infoMgr.GetGridInfo(this.IdNum);
            if (this.gridInfo == null)
            {
                // gridInfo stays null, and the lookup repeats on the next update.
                Debug.LogError(this.IdNum);
            }
        }

    }

    public virtual bool NeedShowTime()
    {
        return false;
    }

    public virtual bool CanDoMerge()
    {
        return false;
    }

    public virtual void DoHarvest()
    {

    }

    public virtual List<RecipeInfo> GetCurUnlockRecipes()
    {
        return null;
    }

    public void Print()
    {
        string str = string.Empty;
        AnimalGridData animalGridData = this as AnimalGridData;
        if (animalGridData != null)
        {
            str = ", speedUpTime = " + animalGridData.speedUpTime;
        }
        GameDebug.Log("Test", string.Format("id:{0} rcpId:{1} timer: {2} startTime:{3}, status:{4}, level:{5}, m_level:{6}, curAmount:{7}, collectionCnt:{8} {9}", 
            IdNum, curRecipeId, timer, startTime.ToString(), status, level,m_level, curAmount, collectCount, str));
    }

    public virtual RecipeStatus GetRecipeStatus(RecipeInfo recipeInfo = null)
    {
        return RecipeStatus.Idle;
    }

    

    
}
