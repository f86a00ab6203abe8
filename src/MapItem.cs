/*
 * Shows one map tile cell: its price, its lock state and a two-tap purchase. SetData works out the
 * price from how far the tile lies from the origin, then passes the state to SetState. SetState
 * turns the buy badge, the tile sprite and the button on or off. The MapViewController's
 * curSelectItem, shared by every tile, holds the tile that has been tapped once. The first tap on
 * an unlocked tile selects it and shows the tap badge; a second tap on the same tile calls
 * controller.BuyTile.
 */
using SYVORIX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;

public class MapItem : MonoBehaviour,
						IPointerDownHandler,
						IPointerUpHandler
{
	public IntVector2 coorPos;
	public IntVector2 mapPos;
	public Image mapSprite;
	public AY_Button button;
	[HideInInspector]public MapViewController controller;

	//scroll circle tap
	public Image tapSprite;
	public GameObject tapItem;

	public GameObject buyItem;
	public TextMeshProUGUI coinCost;
	public TextMeshProUGUI tapCoinCost;

    public int coin {get; private set;}

	public TileState state;

	public void SetData(IntVector2 coorIndex, IntVector2 mapIndex, int tileState, MapViewController controller)
	{
		coorPos = coorIndex;
		mapPos = mapIndex;
		this.controller = controller;

		var mapInfo = controller.infoMgr.mapInfo;
		// The tier is the larger of the absolute coordinates, so tiles on the same square ring
		// share a price. For example, (3,-5) gives tier 5, and with four tierPrices that is
		// clamped to index 3.
		var tierIndex = Mathf.Max(Mathf.Abs(coorIndex.X), Mathf.Abs(coorIndex.Y));
		tierIndex = Mathf.Clamp(tierIndex, 0, mapInfo.tierPrices.Length-1);
		SetCoinCost(mapInfo.tierPrices[tierIndex]);
		// Any stored value above Bought is treated as Bought.
		if (tileState > (int)TileState.Bought) {
            state = TileState.Bought;
        }
        else {
            state = (TileState) tileState;
        }
		SetState(state);
		// This also resets controller.curSelectItem to null, whichever tile held it.
		CancelTapBuy();
	}

	private void SetCoinCost(int price)
	{
		coin = price;
		coinCost.text = price.ToString();
		tapCoinCost.text = price.ToString();
	}

	public void SetState(TileState state)
	{
		this.state = state;
		switch (state)
		{
			case TileState.Unlocked:
				button.enabled = true;
				// Only Unlocked tiles get a click handler; the other branches remove all
				// listeners.
				button.onClick.AddListener(OnBtnTileClick);
                buyItem.SetActive(true);
                mapSprite.enabled = false;
				break;
			case TileState.Bought:
                mapSprite.enabled = true;
                buyItem.SetActive(false);
                button.enabled = false;
                button.onClick.RemoveAllListeners();
                CancelTapBuy();
				break;
			default:
                mapSprite.enabled = false;
                buyItem.SetActive(false);
				button.enabled = false;
				button.onClick.RemoveAllListeners();
                CancelTapBuy();
                break;
		}
	}

	void OnBtnTileClick(AY_Button arg0)
	{
		GameDebug.Log("Test", controller.curSelectItem == this);
		// A tap on a tile that is not selected moves the selection here; a tap on the already
		// selected tile buys it.
		if (controller.curSelectItem != this) {
			AudioHelper.PlaySound("button");// click sound

			// cancel the other tile click operation
			controller.CancelTapBuy();

			SetTapBuy();
		}
		else {
			controller.BuyTile(this);
		}
	}

	private void SetTapBuy() {
		// While newPlayerState is "0", no tile gets selected, so BuyTile is never reached from a
		// tap.
		if (MonoSingleton<GameManager>.Instance.newPlayerState != "0"){
			controller.curSelectItem = this;
			tapItem.gameObject.SetActive(true);
			buyItem.gameObject.SetActive(false);
		}	
	}

	public void CancelTapBuy() {
		controller.curSelectItem = null;
		tapItem.gameObject.SetActive(false);
		// The buy badge comes back only for Unlocked tiles, because the other states keep it
		// hidden.
		if(state == TileState.Unlocked) {
			buyItem.gameObject.SetActive(true);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		var orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
		orderPanel.HideTip();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Releasing the pointer on any tile other than the selected one clears the current
		// selection.
		if (controller.curSelectItem != this) {
			controller.CancelTapBuy();
		}
	}
}
