/*
 * Fills a detail panel for one grid item and keeps its progress and countdown current. Init
 * chooses the sprite from the item type and level, writes a production-rate line from the first
 * recipe, and fills the info or description text from the tip library. UpdateState then refreshes
 * the storage fraction and the remaining time. UpdateTimer sends the remaining seconds to the
 * owner dialog, which uses them for the gem cost and, once time runs out, to switch its container
 * and button state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SimpleGridDetailItem : BaseGridDetailItem
{
	public Text progressTxt;

	public Image itemImg;

	public BaseGridDataInfoDialog owner;

	public TextMeshProUGUI timeText;

	public TextMeshProUGUI SpeedInfo;

	/// <summary>
	/// This is set only at the end of Init. Seed, Leaf and Decorate items return early, so
	/// UpdateState never does anything for them.
	/// </summary>
	private bool inited = false;

	private GridItem gridItem;

	public Image timeImg;

	public TextMeshProUGUI infoText;

	public TextMeshProUGUI descText;

	private InfoMgr infoMgr
	{
		get
		{
			return MonoSingleton<GameManager>.Instance.infoMgr;
		}
	}

	public override void Init(GridItem gridItem, BaseGridDataInfoDialog owner)
	{
		this.owner = owner;
		this.gridItem = gridItem;

		var gridInfo = gridItem.gridInfo;
		var level = gridItem.gridData.level;

		SetInfoText();

		switch (gridInfo.type)
		{
			case GridType.Building:
				// Level 0 is raised to 1, so such items use resIds[1] instead of resIds[0].
				var building_level = Mathf.Max(1, level);
				itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[building_level]);
				break;
			case GridType.Animal:
				var animal_level = Mathf.Max(1, level);
				itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[animal_level]);
				break;
			case GridType.Plant:
                // If the grid data is not PlantGridData, the sprite is left unchanged.
                var plantGridData = gridItem.gridData as PlantGridData;
				if (plantGridData != null)
				{
                    if (plantGridData.undefined)
                    {
                        var newResourcesId = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.undefineSingle;
                        var playerData = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData;
                        // The double sprite is used when doubleSeedsEnabled is set or
                        // doubleSeedsTimer is still positive.
                        if (playerData.doubleSeedsEnabled || playerData.doubleSeedsTimer > 0)
                        {
                            newResourcesId = MonoSingleton<GameManager>.Instance.infoMgr.initInfo.undefineDouble;
                        }
                        itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(newResourcesId);
                        SpeedInfo.gameObject.SetActive(false);
					}
					else if (plantGridData.hasSeedSpeedUp)
					{
						// A plant with seed speed-up always shows the last sprite in resIds,
						// whatever its level.
						var max_resId = gridInfo.resIds[gridInfo.resIds.Length-1];
						itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(max_resId);
					}
					else
					{
						itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[level]);
					}
				}
				break;
			default:
				itemImg.sprite = ResourcesManager.Instance.GetResourceSpr(gridInfo.resIds[level]);
				break;
		}
		// This resizes the image to fit the sprite just assigned.
		itemImg.SetNativeSize();

        if (gridItem.gridData.status == GridStatus.isBuilding)
        {
            SpeedInfo.gameObject.SetActive(false);
        }

        if (gridInfo.type == GridType.Seed 
			|| gridInfo.type == GridType.Leaf 
			|| gridInfo.type == GridType.Decorate)
		{
			timeText.gameObject.SetActive(false);
			timeImg.gameObject.SetActive(false);
			SpeedInfo.text = string.Empty;
			return;
		}
		else
		{
			if(gridInfo.recipeId != null){
				// Only the first recipe is read for the rate text.
				var recipe = infoMgr.GetRecipeInfo(gridInfo.recipeId[0]);
				var id = infoMgr.GetProductInfo(recipe.outputId).DictionariesID;
				// The unit is plural above 1. For example, yieldTime 30 gives "1 X per 30 secs",
				// and 1 gives "1 X per 1 sec".
				if (recipe.yieldTime > 1){
					SpeedInfo.text = "1 " + infoMgr.GetDictionaryStr(id) + " per " + recipe.yieldTime + " secs";
				}else{
					SpeedInfo.text = "1 " + infoMgr.GetDictionaryStr(id) + " per " + recipe.yieldTime + " sec";
				}
			}
		}
		inited = true;
	}

	public override void UpdateState()
	{
		if (!inited)
		{
			return;
		}
		
		var level = gridItem.gridData.level;
		var current = gridItem.gridData.curAmount;
		var gridInfo = gridItem.gridInfo;

		// Capacity is indexed by level, so a level-2 item holding 4 shows "4/" followed by
		// storageCapcity[2].
		progressTxt.text = String.Format("{0}/{1}", current, gridInfo.storageCapcity[level]);
		if(gridItem.gridData.status == GridStatus.Full) {
			timeText.enabled = false;
		}
		else {
			timeText.enabled = true;
		}
		// For example, buildTime 120 and timer 45 leave 75 seconds, which shows as "01:15".
		var leftSeconds = gridInfo.buildTime - gridItem.gridData.timer;
		UpdateTimer(leftSeconds);
	}

	private void UpdateTimer(float leftSeconds)
	{
		// The time is rounded before formatting, so 74.6 seconds also shows "01:15".
		int seconds = Mathf.RoundToInt(leftSeconds);
		string fmtStr = "{0:D2}:{1:D2}";
		string result = String.Format(fmtStr, seconds / 60, seconds % 60);
		timeText.text = result;
		owner.UpdateGemCost(leftSeconds);
		// When time has run out or the status is None, animals get the feed button and every other
		// type gets the no-speed button.
		if (leftSeconds < 0 || gridItem.gridData.status == GridStatus.None)
		{
			owner.SetContainerState();
			if (gridItem.gridInfo.type == GridType.Animal)
			{
				owner.SetButtonState(ButtonState.ShowFeed);
			}
			else
			{
				owner.SetButtonState(ButtonState.ShowNoSpeed);
			}
		}
	}

	 void SetInfoText() {
		// Plant and the default case use fixed tip ids and show infoText. Decorate, Leaf and Seed
		// use the item's own tipId and show descText instead.
		switch (gridItem.gridInfo.type) {
			case GridType.Plant:
				SetInfoDetails(4000007);
				infoText.gameObject.SetActive(true);
				descText.gameObject.SetActive(false);
				break;
			case GridType.Decorate:
			case GridType.Leaf:
			case GridType.Seed:
				SetInfoDetails(gridItem.gridInfo.tipId);
				infoText.gameObject.SetActive(false);
				descText.gameObject.SetActive(true);
				break;
			default:
				SetInfoDetails(4000008);
				infoText.gameObject.SetActive(true);
				descText.gameObject.SetActive(false);
				break;
		}
	}

	void SetInfoDetails(int tipId) {
		var libInfo = MonoSingleton<GameManager>.Instance.infoMgr.GetTipInfo(tipId);
		// An unknown tip id logs an error and leaves both texts unchanged.
		if (libInfo == null)
		{
			GameDebug.LogErrorFormat("error", "id:{0} not in tipLibrary!", tipId);
			return;
		}
		// Only the first tip line is used, and it is written to both text fields.
		if (libInfo.InfoData.text != null && libInfo.InfoData.text.Count >= 1) {          
			infoText.text = libInfo.InfoData.text[0];
			descText.text = libInfo.InfoData.text[0];
		}
	}
}
