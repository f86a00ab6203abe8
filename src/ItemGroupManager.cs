/*
 * Drives the coin and gem counters of the top bar and the reward animations that fly into them.
 * Each ItemIncrease variant takes a fresh ItemAnim, raises AnimCount, moves the stored end value
 * for the item through CalcTextEnd, and can lift the bar's canvas with PopupBtns before it starts
 * the animation. PopBack brings both counters down and restores the canvas once neither counter is
 * above zero. TextTween counts a label from its displayed number to the stored end value. All
 * counters, end values and tweeners are static, so they are shared by all callers, and Init must
 * run first because it sets the canvas and the label texts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemGroupManager : MonoSingleton<ItemGroupManager>
{
    /// <summary>
    /// End values the labels are counting toward. A value of -1 means not yet set, and CalcTextEnd
    /// and TextTween(int, float) then take the start from the displayed text or from GoodsManager
    /// instead of adding to it.
    /// </summary>
    public static SNum coinTextEnd = new SNum(-1);
    public static SNum gemTextEnd = new SNum(-1);
    /// <summary>
    /// PopupCount and AnimCount count the raised bars and the running animations. PopBack restores
    /// the bar only when both are at zero or below.
    /// </summary>
    public static int PopupCount = 0;
    public static int AnimCount = 0;
    /// <summary>
    /// Seconds left in the latest count-up started by the private TextTween. TextTween(int, float)
    /// reads it to finish a restarted coin tween on the same schedule.
    /// </summary>
    public static float leftTime = -1;
    /// <summary>
    /// Each tweener is non-null only while its count-up runs, and its completion callback sets it
    /// back to null. Other methods check it before they write a label directly.
    /// </summary>
    public static Tweener coinTweener = null;
    public static Tweener gemTweener = null;
    public GameObject itemPrefab;
    public GameObject simpleItemPrefab;
    public RectTransform itemContainer;
    public RectTransform simpleItemContainer;
    public GameObject targetCoin;
    public GameObject targetEnergy;

    public UnityEvent OnEndEvent = new UnityEvent();

    private List<ItemAnim> animGoList = new List<ItemAnim>();
    private List<SimpleItemAnim> simpleAnimGoList = new List<SimpleItemAnim>();

    private Transform coinTrans;

    [SerializeField]
    private TextMeshProUGUI coinText;
    [SerializeField]
    private TextMeshProUGUI gemText;
    [SerializeField]
    private Image plusSign;
    public Transform canvasTf;

    [SerializeField]
    private SYVORIX.AY_Button btn_Gem;
    public int cacheItemCount = 3;
    public int cacheSimpleItemCount = 3;

    /// <summary>
    /// Ids given to the tweens so DOTween.Kill can stop a running count-up by id.
    /// </summary>
    public const string coinTweenID = "textTweenCoin";
    public const string gemTweenID = "textTweenGem";
    /// <summary>
    /// Sorting order taken at Init, which PopBackMethod restores after PopupBtns raised it to 900.
    /// </summary>
    int defaultSortingOrder;
    Canvas canvas;
    private static TweenCallback ex;

    int curAnimNum = 0;

    public void Init()
    {
        // Without a Canvas on canvasTf, one is added with override sorting at order 100, so the
        // bar's order can be changed on its own.
        Canvas temp = canvasTf.GetComponent<Canvas>();
        if (null == temp)
        {
            temp = canvasTf.gameObject.AddComponent<Canvas>();
            temp.overrideSorting = true;
            temp.sortingOrder = 100;
        }
        canvas = temp;

        defaultSortingOrder = temp.sortingOrder;
        CacheItemAnimGo();
        InitCoinText();
        InitGemText();

        // Spending is pushed into the labels here, so they drop without a call from the spender.
        GoodsManager.onGoodsDecrease.AddListener(OnGoodsCountChanged);
    }

    /// <summary>
    /// count is the amount spent. When a count-up is already running, a new tween starts from the
    /// displayed number toward the new total, so the label never jumps. When none is running, the
    /// label is set directly.
    /// </summary>
    private void OnGoodsCountChanged(int count, string itemId)
    {
        if (itemId == "gem")
        {
            AudioHelper.PlaySound("costgem", string.Empty);
            gemTextEnd = GoodsManager.gemCount;
            if (gemTweener != null)
            {
                TextTween("gem", -count);
            }
            else
            {
                gemText.text = string.Format("{0:N0}", GoodsManager.gemCount.GetInt());
            }
        }
        else if (itemId == "gold")
        {
            coinTextEnd = GoodsManager.coinCount;
            if (coinTweener != null)
            {
                TextTween("gold", -count);
            }
            else
            {
                coinText.text = string.Format("{0:N0}", GoodsManager.coinCount.GetInt());
            }
        }
    }

    private void InitGemText()
    {
        var startVal = GoodsManager.gemCount;
        gemText.text = string.Format("{0:N0}", GoodsManager.gemCount.GetInt());
        gemTextEnd = startVal;
    }

    private void InitCoinText()
    {
        var startVal = GoodsManager.coinCount;
        coinText.text = string.Format("{0:N0}", startVal.GetInt());
        coinTextEnd = startVal;
    }

    /// <summary>
    /// Skips any label whose tween is running, so a count-up in progress is not overwritten.
    /// </summary>
    public void UpdateCoinTextImmediately()
    {
        if (coinTweener == null)
        {
            coinText.text = string.Format("{0:N0}", GoodsManager.coinCount.GetInt());
        }
        if (gemTweener == null)
        {
            gemText.text = string.Format("{0:N0}", GoodsManager.gemCount.GetInt());
        }
    }

    public bool IsAnimIng()
    {
        return AnimCount > 0;
    }

    public void CoinIncrease(Transform startTransform, int reward = 0, bool needPopupUp = false, UnityAction callback = null, bool interactable = false, bool hasNumTag = false)
    {
        ItemIncrease(startTransform, "gold", reward, needPopupUp, callback, interactable, hasNumTag);
    }

    public void GemIncrease(Transform startTransform, int reward = 0, bool needPopupUp = false, UnityAction callback = null, bool interactable = false, bool hasNumTag = false)
    {
        ItemIncrease(startTransform, "gem", reward, needPopupUp, callback, interactable, hasNumTag);
    }

    /// <summary>
    /// The start is the world position of startTransform, turned into screen coordinates with
    /// Camera.main before it is passed to Play.
    /// </summary>
    public void ItemIncrease(Transform startTransform, string itemId, int reward = 0, bool needPopupUp = false, UnityAction callback = null, bool interactable = false, bool hasNumTag = false)
    {
        GameDebug.Log("itemanim", startTransform + "      curReward:" + reward);
        ItemAnim availableAnim = GetAvailableAnimGo();
        GameDebug.Assert(availableAnim != null);

        AnimCount++;

        // The returned number is just reward. The useful effect is that the stored end value moves
        // forward before the animation starts.
        int targetNum = CalcTextEnd(itemId, reward);

        // Each raise adds one to PopupCount. PopBack must later be called with hasPopup true for
        // the bar to drop again.
        if (needPopupUp)
        {
            PopupCount++;
            PopupBtns(interactable);
        }
        availableAnim.Play(GetScreenPos(startTransform), itemId, targetNum, needPopupUp, callback, hasNumTag, hasNumTag);
    }

    public void ItemIncrease(Transform startTransform, Vector3 offSet, string itemId, int reward = 0, bool needPopupUp = false, UnityAction callback = null, bool interactable = false, bool hasNumTag = false)
    {
        GameDebug.Log("itemanim", startTransform);
        ItemAnim availableAnim = GetAvailableAnimGo();
        GameDebug.Assert(availableAnim != null);

        AnimCount++;

        int targetNum = CalcTextEnd(itemId, reward);

        if (needPopupUp)
        {
            PopupCount++;
            GameDebug.LogError("itemanim", "PopupUP ---> CurPopCount = " + PopupCount + ", CurAnimCount = " + AnimCount);
            PopupBtns(interactable);
        }
        else
        {
            GameDebug.LogError("itemanim", "PopupUP ---> CurPopCount = " + PopupCount + ", CurAnimCount = " + AnimCount);
        }

        Vector3 pos;

        // offSet is taken in the local space of startTransform. For example, (0, 50, 0) starts the
        // animation 50 units above it along its own up axis. A zero offset uses the transform's
        // position.
        if (offSet != Vector3.zero)
        {
            pos = startTransform.TransformPoint(offSet);
        }
        else
        {
            pos = startTransform.position;
        }

        availableAnim.Play(GetScreenPos(pos), itemId, targetNum, needPopupUp, callback, hasNumTag, hasNumTag);
    }

    /// <summary>
    /// The position is already in screen space, so it goes to Play as it is.
    /// </summary>
    public void ItemIncrease(Vector3 screenPos, string itemId, int reward = 0, bool needPopupUp = false, UnityAction callback = null, bool interactable = false, bool hasNumTag = false)
    {
        GameDebug.LogError("itemanim", "ScreenPos =>　" + screenPos);
        ItemAnim availableAnim = GetAvailableAnimGo();
        GameDebug.Assert(availableAnim != null);

        AnimCount++;

        int targetNum = CalcTextEnd(itemId, reward);

        if (needPopupUp)
        {
            PopupCount++;
            GameDebug.LogError("itemanim", "PopupUP ---> CurPopCount = " + PopupCount + ", CurAnimCount = " + AnimCount);
            PopupBtns(interactable);
        }
        else
        {
            GameDebug.LogError("itemanim", "PopupUP ---> CurPopCount = " + PopupCount + ", CurAnimCount = " + AnimCount);
        }

        availableAnim.Play(screenPos, itemId, targetNum, needPopupUp, callback, hasNumTag, hasNumTag);
    }

    public void GemIncreaseNoMoveAnim(int reward, bool needPopupUp = false, UnityAction callback = null, bool interactable = false)
    {
        ItemIncreaseNoMoveAnim("gem", reward, needPopupUp, callback, interactable);
    }

    /// <summary>
    /// Does the same bookkeeping as ItemIncrease but calls PlayNoMove, so no start position is
    /// needed.
    /// </summary>
    public void ItemIncreaseNoMoveAnim(string itemId, int reward, bool needPopupUp = false, UnityAction callback = null, bool interactable = false)
    {
        ItemAnim availableAnim = GetAvailableAnimGo();
        GameDebug.Assert(availableAnim != null);

        AnimCount++;

        int targetNum = CalcTextEnd(itemId, reward);

        if (needPopupUp)
        {
            PopupCount++;
            PopupBtns(interactable);
        }
        availableAnim.PlayNoMove(itemId, targetNum, needPopupUp, callback, false);
    }

    /// <summary>
    /// OnEndEvent fires on every call, even when other animations are still running. For example,
    /// two rewards with a popup and one without give AnimCount 3 and PopupCount 2. The bar is
    /// restored only after the third PopBack, when both counters reach 0.
    /// </summary>
    public void PopBack(bool hasPopup = false)
    {
        if (OnEndEvent != null)
            OnEndEvent.Invoke();
            
        AnimCount--;
        if (hasPopup)
        {
            PopupCount--;
        }

        if (AnimCount <= 0 && PopupCount <= 0)
        {
            PopBackMethod();
        }
    }

    /// <summary>
    /// Restores the bar at once and zeroes both counters, whatever animations are still in flight.
    /// </summary>
    public void PopBackManually()
    {
        GameDebug.Log("itemanim", "ForcePopBack & Clear PopCount AnimCount");
        PopBackMethod();
    }

    public void PopupBtnsManually(bool interactable = false)
    {
        PopupBtns(interactable);
    }

    /// <summary>
    /// Order 900 puts the bar above canvases with a lower order, so flying items land on a visible
    /// counter. interactable decides whether the gem button and its breath effect stay active while
    /// the bar is raised.
    /// </summary>
    public void PopupBtns(bool interactable = false)
    {
        canvas.overrideSorting = true;
        canvas.sortingOrder = 900;

        if (interactable)
        {
            if (plusSign != null)
                plusSign.color = Vector4.one;

            btn_Gem.interactable = true;
            btn_Gem.GetComponent<BreathEffect>().enabled = true;

        }
        else
        {
            if (plusSign != null)
            {
                Color curColor = plusSign.color;
                plusSign.color = curColor;
            }
            btn_Gem.GetComponent<BreathEffect>().enabled = false;

            btn_Gem.interactable = false;

        }

    }

    public void TextTween(string itemId, int reward)
    {
        if (itemId == "gold")
        {
            TextTween(itemId, coinTweener, coinText, coinTweenID, coinTextEnd, reward);
        }
        else if (itemId == "gem")
        {
            TextTween(itemId, gemTweener, gemText, gemTweenID, gemTextEnd, reward);
        }
    }

    /// <summary>
    /// The tween parameter is only tested for null. Any running tween is stopped by its id, and the
    /// new tween is stored back into the static field for that item.
    /// </summary>
    private void TextTween(string itemId, Tweener tween, TextMeshProUGUI UItext, string tweenId, SNum textEnd, int reward)
    {
        // Labels are shown in N0 format, so the commas are removed before parsing. For example,
        // "12,345" becomes 12345. Text that is not a plain integer once the commas are gone makes
        // int.Parse throw.
        string curText = UItext.text.Replace(",", string.Empty);
        int startVal = int.Parse(curText);

        if (tween != null)
        {
            DOTween.Kill(tweenId);
            GameDebug.Log("Test", "Kill Tween & Start :" + startVal + "           end:" + textEnd.GetValue() + " , Add=> " + (textEnd.GetInt() - startVal));
        }
        else
        {
            GameDebug.Log("Test", "No Kill Tween & Start :" + startVal + "           end:" + textEnd.GetValue() + " , Add=> " + (textEnd.GetInt() - startVal));
        }


        // Clears the static tweener, so UpdateCoinTextImmediately and OnGoodsCountChanged see that
        // no count-up is running.
        TweenCallback callback = () =>
        {
            GameDebug.Log("itemanim", "tweener completed");
            if (itemId == "gold") coinTweener = null; else gemTweener = null;
        };

        // leftTime goes down by the frame time on each update, so it ends near 0 when the 0.8
        // second tween finishes.
        leftTime = 0.8f;
        int endVal = int.Parse(textEnd.GetValue());
        GameDebug.Log("Test", "TweenDetails: start:" + startVal + ", end: " + endVal);
        tween = DOTween.To(num =>
        {
            leftTime -= Time.deltaTime;
            int curNum = Mathf.RoundToInt(num);
            UItext.text = string.Format("{0:N0}", curNum);
        }, startVal, endVal, 0.8f)
            .OnComplete(callback)
            .SetId(tweenId);

        if (itemId == "gold")
        {
            coinTweener = tween;
        }
        else if (itemId == "gem")
        {
            gemTweener = tween;
        }
    }

    /// <summary>
    /// Lowers the coin end value by useCoinCount. If a count-up still has time left, it is
    /// restarted from the displayed value to the new end over the remaining leftTime. Otherwise the
    /// labels are set from GoodsManager.
    /// </summary>
    public void TextTween(int useCoinCount, float delayTime)
    {
        // With the -1 end value, subtracting would count from the wrong base, so the current coin
        // count is taken instead.
        if (coinTextEnd.GetInt() < 0)
            coinTextEnd = GoodsManager.coinCount;
        else
            coinTextEnd -= useCoinCount;

        if (coinTweener != null)
        {
            DOTween.Kill(coinTweenID);
            float lftTime = leftTime;
            if (lftTime > 0f)
            {
                TweenCallback callback = () =>
                {
                    coinTweener = null;
                };
                DOTween.Kill(coinTweenID);
                int curVal = 0;
                int.TryParse(coinText.text.Replace(",", string.Empty), out curVal);

                coinTweener = DOTween.To(num =>
                {
                    int curNum = Mathf.RoundToInt(num);
                    coinText.text = string.Format("{0:N0}", curNum);
                }, curVal, coinTextEnd.GetInt(), lftTime)
                    .OnComplete(callback)
                    .SetId(coinTweenID);

            }
            else
            {
                UpdateCoinTextImmediately();
            }
        }
        else
        {
            UpdateCoinTextImmediately();
        }
    }

    /// <summary>
    /// Hides the pooled ItemAnim objects but keeps them in animGoList. SimpleItemAnim objects are
    /// not touched.
    /// </summary>
    public void DisableAll()
    {
        for (int i = 0; i < animGoList.Count; i++)
        {
            animGoList[i].gameObject.SetActive(false);
        }
    }

    public void ClearAll()
    {
        for (int i = 0; i < animGoList.Count; i++)
        {
            // Destroyed at once, and the list is cleared afterwards so it holds no references to
            // destroyed objects.
            DestroyImmediate(animGoList[i].gameObject);
        }
        animGoList.Clear();
    }

    /// <summary>
    /// Zeroes both counters and turns the gem button and its breath effect back on, whatever
    /// interactable state PopupBtns set.
    /// </summary>
    private void PopBackMethod()
    {
        PopupCount = 0;
        AnimCount = 0;

        btn_Gem.interactable = true;
        btn_Gem.GetComponent<BreathEffect>().enabled = true;
        canvas.sortingOrder = defaultSortingOrder;
    }

    /// <summary>
    /// Only gold and gem have a label and an end value. Any other id returns reward without
    /// changing anything.
    /// </summary>
    private int CalcTextEnd(string itemId, int reward)
    {
        SNum textEnd = null;
        string text = null;
        int originalVal = 0;
        if (itemId == "gold")
        {
            text = coinText.text;
            textEnd = coinTextEnd;
        }
        else if (itemId == "gem")
        {
            text = gemText.text;
            textEnd = gemTextEnd;
        }
        else if (itemId == "hint")
        {
            Debug.LogError("暂未处理");
        }
        if ((object)textEnd == null || text == null)
            return reward;
        int.TryParse(text.Replace(",", string.Empty), out originalVal);

        // The first reward after an unset (-1) end value only takes the displayed number, and the
        // reward is not added. For example, with a label of "1,200" the end becomes 1200.
        if (textEnd.GetInt() < 0)
        {
            GameDebug.LogError("itemanim", "textEnd < 0 ===> from: " + coinTextEnd + " -> Set to = " + originalVal);
            textEnd.SetValue(new SNum(originalVal));
        }
        else
        {
            GameDebug.LogError("itemanim", "textEnd Increase ===> from : " + coinTextEnd + " -> Set to = " + (coinTextEnd + reward));
            // Adds the reward to the stored end. For gems the sum is capped at MaxGemCount. For
            // example, with an end of 950, a reward of 100 and a cap of 999, the end becomes 999.
            // The result is written with SetValue on the object the static field refers to.
            var temp = textEnd + reward;
            if (itemId == "gem")
            {
                if (temp.GetInt() > GameManager.Instance.infoMgr.initInfo.MaxGemCount)
                {
                    temp.num = GameManager.Instance.infoMgr.initInfo.MaxGemCount.ToString();
                }
            }
            textEnd.SetValue(temp);
        }

        GameDebug.Log("itemanim", itemId + "  text:" + textEnd.GetValue() + " coinText: " + coinTextEnd.GetValue());
        return reward;
    }

    /// <summary>
    /// Turns a world position into screen pixels with Camera.main.
    /// </summary>
    private Vector2 GetScreenPos(Transform trans)
    {
        return RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
    }

    private Vector2 GetScreenPos(Vector3 wordPosition)
    {
        return RectTransformUtility.WorldToScreenPoint(Camera.main, wordPosition);
    }

    private void CacheItemAnimGo()
    {
    }

    /// <summary>
    /// The new object starts inactive and is added to animGoList, so DisableAll and ClearAll can
    /// reach it.
    /// </summary>
    private ItemAnim CreateAnimGo()
    {
        var tmp = CommonUtils.CreateObject(itemPrefab, itemContainer).transform;
        tmp.gameObject.SetActive(false);
        var item = tmp.GetComponent<ItemAnim>();
        animGoList.Add(item);
        return item;
    }

    private SimpleItemAnim CreateSimpleAnimGo()
    {
        var tmp = CommonUtils.CreateObject(simpleItemPrefab, simpleItemContainer).transform;
        tmp.gameObject.SetActive(false);
        var item = tmp.GetComponent<SimpleItemAnim>();
        simpleAnimGoList.Add(item);
        return item;
    }

    /// <summary>
    /// Creates a new animation object on every call rather than reusing one from animGoList.
    /// </summary>
    private ItemAnim GetAvailableAnimGo()
    {
        return CreateAnimGo();
    }

    /// <summary>
    /// Reuses the first pooled object whose available flag is set and creates one only if none is
    /// free.
    /// </summary>
    private SimpleItemAnim GetAvailableSimpleAnimGo()
    {
        for (int i = 0; i < simpleAnimGoList.Count; i++)
        {
            if (simpleAnimGoList[i].available == true)
            {
                return simpleAnimGoList[i];
            }
        }

        return CreateSimpleAnimGo();
    }
}
