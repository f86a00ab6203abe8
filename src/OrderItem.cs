/*
 * Shows one customer order inside the order panel: Init fills the requirement slots, reward
 * labels, vehicle sprite and completed state from an OrderData. UpdateState swaps between normal
 * and completed visuals. The claim button completes the order through the order data manager and
 * starts a coin animation. Tapping the item toggles the panel's shared tip. PlayParticle and
 * StopParticle switch the wheel particle, with a short guard against restarting it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using RalbeVex.Public;
using SYVORIX;
using System.Collections;
using System.Collections.Generic;

public class OrderItem : MonoBehaviour, IPointerClickHandler
{
    public List<ProductSimpleItem> requireProducts;
    public Image carImg;
    public AY_ClickUp btn_Claim;
    public TextMeshProUGUI goldClaim;
    public TextMeshProUGUI goldTip;
    public GameObject wheelParticle;
    public GameObject cmplParticle;
    public GameObject tipCmpl;
    public GameObject tipNormal;

    [HideInInspector]
    public OrderPanel orderPanel;

    public OrderData orderData
    {
        private set;
        get;
    }

    /// <summary>
    /// Cached completed state; UpdateState compares against it to skip redundant visual updates.
    /// </summary>
    private bool isCmpl = false;
    private bool isPlaying = false;
    public float autoStopTime = 0.2f;

    public void Init(OrderData orderData, OrderPanel panel)
    {
        this.orderData = orderData;
        orderPanel = panel;

        btn_Claim.onClick.AddListener(OnBtnClaimClick);

        // Requirement keys fill the slots in the dictionary's key enumeration order; slots beyond
        // the key count are hidden, and keys beyond the slot count are not shown.
        Dictionary<int, int> reqDic = orderData.requirements;
        List<int> keys = new List<int>(reqDic.Keys);
        for (int i = 0; i < requireProducts.Count; i++)
        {
            if (i < keys.Count)
            {
                requireProducts[i].gameObject.SetActive(true);
                requireProducts[i].InitData(keys[i], reqDic[keys[i]]);
            }
            else
            {
                requireProducts[i].gameObject.SetActive(false);
            }
        }

        // Integer division drops the remainder: 2500 shows as "2k", while 999 shows as "999".
        if (orderData.rewardGold >= 1000)
        {
            int goldReward = orderData.rewardGold / 1000;
            goldClaim.text = string.Format("{0}k", goldReward);
            goldTip.text = string.Format("{0}k", goldReward);
        }
        else
        {
            goldClaim.text = orderData.rewardGold.ToString();
            goldTip.text = orderData.rewardGold.ToString();
        }

        int iconResourceId = MonoSingleton<GameManager>.Instance.infoMgr.GetOrderIconIdByOrderId(orderData.customerId);
        carImg.sprite = ResourcesManager.Instance.GetResourceSpr(iconResourceId);

        isCmpl = MonoSingleton<GameManager>.Instance.orderDataMgr.IsOrderComplete(orderData);
        // ignoreChange is true so the visuals are applied even when the computed state equals the
        // field's initial false.
        UpdateState(isCmpl, true);
    }

    public void UpdateState(bool cmpl, bool ignoreChange = false)
    {
        if (isCmpl != cmpl || ignoreChange)
        {
            //状态有变化
            isCmpl = cmpl;
            btn_Claim.gameObject.SetActive(cmpl);
            cmplParticle.SetActive(cmpl);
            tipNormal.SetActive(!cmpl);
            tipCmpl.SetActive(cmpl);
        }
    }

    private void OnBtnClaimClick(AY_ClickUp arg0)
    {
        // The reward is read before CompleteOrder so the coin animation uses this order's gold.
        int gold = orderData.rewardGold;

        MonoSingleton<GameManager>.Instance.orderDataMgr.CompleteOrder(orderData);
        GameDebug.Log("Test", "增加飞金币动画:" + gold + "个.");
        MonoSingleton<ItemGroupManager>.Instance.CoinIncrease(btn_Claim.transform, gold, true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioHelper.PlaySound("button");
        if (orderPanel.rewardVideoBtn != null)
        {
            orderPanel.rewardVideoBtn.HideTip();
        }

        // Tapping the item whose tip is already open closes that tip instead of reopening it.
        if (orderPanel.selectItem == this)
        {
            orderPanel.HideTip();
            return;
        }

        orderPanel.ShowTip(orderData, this);
    }

    public void PlayParticle()
    {
        // While the flag is set (for autoStopTime seconds) further calls are ignored; the
        // coroutine only clears the flag, so the particle stays visible until StopParticle hides
        // it.
        if (isPlaying)
        {
            return;
        }
        StartCoroutine(PlayParticleCor());
    }

    private IEnumerator PlayParticleCor()
    {
        isPlaying = true;
        wheelParticle.gameObject.SetActive(true);
        yield return new WaitForSeconds(autoStopTime);
        isPlaying = false;
    }

    public void StopParticle()
    {
        isPlaying = false;
        wheelParticle.gameObject.SetActive(false);
    }
}
