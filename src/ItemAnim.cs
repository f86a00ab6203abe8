/*
 * Plays a reward pickup animation for gold or gems on a UI canvas. Play converts a screen point
 * into the local start position, sets sprites and the count tag, records start positions, resets
 * the items and starts StartItemFly. StartItemFly fires particles, optionally lifts the items,
 * then launches staggered Move, Scale and Alpha coroutines for each item while ItemGroupManager
 * tweens the counter. PlayTargetCoinParticle then bursts particles and shines the target icon, and
 * EndCoinFly runs the callback, sets available and recycles this object. PlayNoMove skips the
 * flying items and goes straight to the target effects.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class ItemAnim : MonoBehaviour
{
    /// <summary>
    /// Cleared by Play and PlayNoMove, and set back to true only in EndCoinFly after the callback
    /// has run.
    /// </summary>
    public bool available = true;
    public List<RectTransform> items;
    public Sprite coinSpr;
    public Sprite energySpr;
    /// <summary>
    /// Stagger between launches in seconds: the item j places from the end of the list starts j
    /// times this later.
    /// </summary>
    public float timeInternal = 0.5f;
    public RectTransform targetRectTrans;
    /// <summary>
    /// Overwritten by every Move call from that item's distance and clamped to 0.8–1.2 seconds;
    /// StartItemFly and StartNoCoinFly read it for the target effect delay.
    /// </summary>
    public float flyTime = 1f;
    public AnimationCurve moveCurve;
    public AnimationCurve moveCurve2;
    public AnimationCurve scaleCurve;
    public AnimationCurve alphaCurve;
    public List<ParticleSystem> particalsDown;
    /// <summary>
    /// World positions of particalsDown captured in Play, so ResetInfo can undo the random offsets
    /// PlayPartical adds.
    /// </summary>
    private List<Vector3> particleStartPos;
    public List<ParticleSystem> particalsUp;
    public List<ParticleSystem> particalsUpSmall;
    public float afterParticleDelay = 0.2f;
    /// <summary>
    /// Anchored start position per item, built in Play before ResetInfo reads it, and raised in
    /// StartItemFly when the items rise first.
    /// </summary>
    private List<Vector3> startPos;
    public Material shineMat;
    public RectTransform originalTrans;
    public TextMeshProUGUI itemCountText;
    public RectTransform partcleGroup;
    public float delayFactor = 1.25f;
    public float shineSpeed = 2f;
    /// <summary>
    /// Static, so one value is shared by all instances.
    /// </summary>
    public static float ctrlToLineK = 1f;
    private float minCtrlToLineK;
    /// <summary>
    /// Static and shared by all instances; GetControlPoints flips its sign on each call.
    /// </summary>
    public static int dir = 1;
    public float scale = 5f;
    public float origScale = 0.8f; 
    private float k = 0.5f;
    private float maxCtrlToLineK = 1f;
    /// <summary>
    /// Distance in anchored units that maps to a one-second flight before clamping.
    /// </summary>
    private float speed = 1000f;
    private int curReward;
    private bool hasPopupUp;
    public int coinCount = 15;
    public GameObject nomalPrefab;
    public GameObject withNumPrefab;
    /// <summary>
    /// True only when reward is exactly 1; then only the last entry in items is animated.
    /// </summary>
    private bool isSingleCoin;
    
    
    public void Play(Vector3 fromScreenPos, string itemId, int reward = 0, bool needPopupUP = false,UnityAction callback = null
        ,bool hasNumTag = false,bool useAnimUp = false)
    {
        available = false;
        hasPopupUp = needPopupUP;
        if (reward == 1)
        {
            isSingleCoin = true;
        }
        else
        {
            isSingleCoin = false;
        }
        InitTrans(fromScreenPos, itemId);
        curReward = reward;

        // With hasNumTag false the tag is cleared even when reward is positive.
        if (hasNumTag)
        {
            SetTagInfo(reward);
        }
        else
        {
            SetTagInfo(0);
        }

        startPos = new List<Vector3>();
        for (int i = 0; i < items.Count; i++)
        {
            // Items are zeroed locally first, so the recorded anchored start is the position at
            // the parent's origin.
            items[i].localPosition = Vector3.zero;
            startPos.Add(items[i].anchoredPosition);
            Image image = items[i].GetComponent<Image>();
            if (itemId == "gold")
            {
                image.sprite = coinSpr;
            }else if (itemId == "gem")
            {
                image.sprite = energySpr;
            }
            image.SetNativeSize();
            image.transform.localScale = origScale * Vector3.one;
        }
        
        particleStartPos = new List<Vector3>();
        for (int i = 0; i < particalsDown.Count; i++)
        {
            particleStartPos.Add(particalsDown[i].transform.position);
        }
        
        gameObject.SetActive(true);
        // Must follow the two lists built above, since it reads startPos and particleStartPos; it
        // hides the target icon, puts partcleGroup back under originalTrans, returns each item to
        // its start hidden, and moves particles back.
        ResetInfo();
        // Stops coroutines from an earlier run on this object; DOTween tweens are not coroutines
        // and are not stopped by this.
        StopAllCoroutines();
        StartCoroutine(StartItemFly(itemId, callback,useAnimUp));
    }
    
    /// <summary>
    /// Shows only the target counter effects, with no flying items and no count tag; hasNumTag is
    /// not read.
    /// </summary>
    public void PlayNoMove(string itemId, int reward = 0, bool needPopupUP = false,UnityAction callback = null
        ,bool hasNumTag = false)
    {
        
        available = false;
        hasPopupUp = needPopupUP;
        curReward = reward;
        InitSprite(itemId);
        originalTrans.gameObject.SetActive(false);
        // Any id other than gold sends the effect to the energy target.
        targetRectTrans.position = (itemId == "gold" ? ItemGroupManager.Instance.targetCoin : ItemGroupManager.Instance.targetEnergy).transform.position;
       

        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(StartNoCoinFly(itemId, callback));
    }
    
    /// <summary>
    /// Writes the count as x plus the number, so 3 becomes x3; zero or negative clears it, and
    /// nothing happens without a text component.
    /// </summary>
    private void SetTagInfo(int reward)
    {
        if (itemCountText != null)
        {
            if (reward > 0)
            {
                itemCountText.text = "x" + reward.ToString();
            }
            else
            {
                itemCountText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Places originalTrans, the parent of the items, at the screen point in this object's local
    /// space, and moves the target icon over the matching counter; other ids leave the target where
    /// it was.
    /// </summary>
    private void InitTrans(Vector3 fromScreenPos, string itemId)
    {
        Vector3 localPoint = GetLocalPosFromScreenPos(fromScreenPos, transform);
        originalTrans.localPosition = localPoint;
        if (itemId == "gold")
        {
            targetRectTrans.position = ItemGroupManager.Instance.targetCoin.transform.position;
            Image image = targetRectTrans.GetComponent<Image>();
            image.sprite = coinSpr;
            image.SetNativeSize();
        }else if (itemId == "gem")
        {
            targetRectTrans.position = ItemGroupManager.Instance.targetEnergy.transform.position;
            Image image = targetRectTrans.GetComponent<Image>();
            image.sprite = energySpr;
            image.SetNativeSize();
        }
    }
    
    //不播放飞行动画时
    private void InitSprite(string itemId)
    {
        if (itemId == "gold")
        {
            Image image = targetRectTrans.GetComponent<Image>();
            image.sprite = coinSpr;
            image.SetNativeSize();
        }else if (itemId == "gem")
        {
            Image image = targetRectTrans.GetComponent<Image>();
            image.sprite = energySpr;
            image.SetNativeSize(); 
        }
    }

    private Vector3 GetScreenPos(Transform startTransform)
    {
        return RectTransformUtility.WorldToScreenPoint(Camera.main, startTransform.position);
    }

    /// <summary>
    /// Uses Camera.main as the UI camera and returns the point in the parent's local space; parent
    /// must be a RectTransform for the cast.
    /// </summary>
    private Vector3 GetLocalPosFromScreenPos(Vector3 screenPos, Transform parent)
    {
        Vector2 anchorPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent as RectTransform, screenPos, Camera.main, out anchorPos);
        return anchorPos;
    }

    /// <summary>
    /// Total time is the start phase (0.3 s or afterParticleDelay), then flyTime × 0.8, then the
    /// target effects.
    /// </summary>
    private IEnumerator StartItemFly(string itemId, UnityAction callback = null,bool useAnimUp = false)
    {
        if (useAnimUp)
        {
            // The rise goes 75 units above the first item.
            float TargetPosY = items[0].localPosition.y + 75f;
            if (isSingleCoin)
            {
                int lastIndex = items.Count - 1;
                items[lastIndex].gameObject.SetActive(true);
                Image lastImage = items[lastIndex].GetComponent<Image>();
                lastImage.color = new Color(1,1,1,0);
                // The raised height is written back to startPos, so Move begins where the rise
                // tween ends.
                startPos[lastIndex] = new Vector3(startPos[lastIndex].x, TargetPosY, startPos[lastIndex].z);
                items[lastIndex].DOLocalMoveY(TargetPosY, 0.2f);
                lastImage.DOFade(1f, 0.2f);

                PlayPartical(particalsDown, useAnimUp);
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    items[i].gameObject.SetActive(true);
                    Image image = items[i].GetComponent<Image>();
                    image.color = new Color(1,1,1,0);
                    startPos[i] = new Vector3(startPos[i].x, TargetPosY, startPos[i].z);
                    items[i].DOLocalMoveY(TargetPosY, 0.2f);
                    image.DOFade(1f, 0.2f);
                }
                
                PlayPartical(particalsDown, useAnimUp);
            }
            // Gives the 0.2 s rise and fade tweens time to finish before the flight.
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            //播放粒子
            PlayPartical(particalsDown, false);
            yield return new WaitForSeconds(afterParticleDelay);
        }

        //开始移动，缩放，渐变
        if (isSingleCoin)
        {
            int lastIndex = items.Count - 1;
            items[lastIndex].gameObject.SetActive(true);
            StartCoroutine(Move(items[lastIndex], 0, startPos[lastIndex], itemId));
            if (itemId == "gold")
            {
                StartCoroutine(Scale(items[lastIndex], 0));
            }
            StartCoroutine(Alpha(items[lastIndex], 0));
            if (itemId.Equals("gold"))
            {
                AudioHelper.PlaySound("coinsingle",string.Empty);
            }else if (itemId.Equals("gem"))
            {
                AudioHelper.PlaySound("gemsingle",string.Empty);
            }
        }
        else
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].gameObject.SetActive(true);
                // Delay counts from the end of the list: with 15 items and timeInternal 0.5, item
                // 14 starts at once and item 0 after 7 seconds.
                StartCoroutine(Move(items[i], (items.Count - i - 1) * timeInternal, startPos[i], itemId));
                // Only gold shrinks along scaleCurve; gems keep origScale.
                if (itemId == "gold")
                {
                    StartCoroutine(Scale(items[i], (items.Count - i - 1) * timeInternal));
                }
                StartCoroutine(Alpha(items[i], (items.Count - i - 1) * timeInternal));
            }
        }

        // The counter tween starts with the first launches, not when the items land.
        ItemGroupManager.Instance.TextTween(itemId, curReward);
        
        // flyTime here is the value held before this run's Move calls, since each Move recomputes
        // it only after its first yield.
        yield return StartCoroutine(PlayTargetCoinParticle(flyTime * 0.8f));

        EndCoinFly(callback);
    }
    
    /// <summary>
    /// The counter tween runs on the first frame; the rest waits on the same target effect chain as
    /// StartItemFly.
    /// </summary>
    private IEnumerator StartNoCoinFly(string itemId, UnityAction callback = null)
    {
        GameDebug.Log("Test","修改itemId");
        ItemGroupManager.Instance.TextTween(itemId, curReward);
        yield return StartCoroutine(PlayTargetCoinParticle(flyTime * 0.8f));
        EndCoinFly(callback);
    }
    
    /// <summary>
    /// The callback runs before available is set and before the object goes back to
    /// GameObjectManager.
    /// </summary>
    private void EndCoinFly(UnityAction callback = null)
    {
        if (callback != null)
        {
            callback();
        }
        available = true;
        ItemGroupManager.Instance.PopBack(hasPopupUp);
        GameObjectManager.sInstance.Recycle(gameObject);
    }

    private void ResetInfo()
    {
        //targetRectTrans设为隐藏
        Image image = targetRectTrans.GetComponent<Image>();
        image.enabled = false;
        image.material = null;
        partcleGroup.SetParent(originalTrans);
        for (var i = 0; i < items.Count; i++)
        {
            items[i].transform.localScale = Vector3.one;
            items[i].localPosition = startPos[i];
            Image itemImage = items[i].GetComponent<Image>();
            itemImage.color = new Color(1,1,1,0.7f);
            items[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < particleStartPos.Count; i++)
        {
            particalsDown[i].transform.position = particleStartPos[i];
        }
    }

    /// <summary>
    /// 根据起点终点计算控制点，p0-p3起点终点，p1,p2控制点
    /// </summary>
    public Vector3[] GetControlPoints(Vector3 startPos, Vector3 aimPos)
    {
        Vector3 directVec = aimPos - startPos;//两点的方向向量
        float dis = Vector3.Distance(startPos, aimPos);//两点距离
        // Control points sit a sixth of the distance off the line: a 600-unit path gives an offset
        // of 100.
        float offset = dis / 6f;

        if (dir > 0)
        {
            // Re-rolled only when dir is positive before the flip, so each pair of calls shares
            // one factor and bends to opposite sides.
            ctrlToLineK = Random.Range(minCtrlToLineK, maxCtrlToLineK);
        }

        dir = -dir;
        //取pos1
        Vector3 pos1 = startPos + directVec / 3;
        Vector3 control1;
        // (1, -dx/dy, 0) has zero dot product with directVec in the XY plane, so it is a
        // perpendicular.
        Vector3 crossNormal1 = new Vector3(1, -directVec.x / directVec.y, 0);
        control1 = pos1 + dir * crossNormal1.normalized * offset * ctrlToLineK;

        //取pos2
        Vector3 pos2 = startPos + directVec / 3 * 2;
        Vector3 control2;
        Vector3 crossNormal2 = new Vector3(1, -directVec.x / directVec.y, 0);
        control2 = pos2 + dir * crossNormal2.normalized * offset * ctrlToLineK;

        Vector3[] newControlPoints = new Vector3[2];
        // Each control point is passed to RandomPoint.GetRandomPointOfArea with offset as the area
        // size.
        newControlPoints[0] = RandomPoint.GetRandomPointOfArea(control1, offset);
        newControlPoints[1] = RandomPoint.GetRandomPointOfArea(control2, offset);
        return newControlPoints;
    }

    /// <summary>
    /// Flies one item in anchored space from startPos to the target and hides it 0.1 s after
    /// arrival.
    /// </summary>
    private IEnumerator Move(RectTransform moveTrans, float delay, Vector3 startPos, string itemId)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);

        moveTrans.SetAsLastSibling();
        // Subtracting the parent's anchored position puts the target in the same space as the
        // item's anchoredPosition.
        Vector3 aimPos = targetRectTrans.anchoredPosition -
                         (moveTrans.parent as RectTransform).anchoredPosition;
        float dis = Vector3.Distance(moveTrans.anchoredPosition, aimPos);
        
        // With speed 1000, dis 1200 gives 1.16 s, dis 500 gives 0.6 and is clamped to 0.8, and dis
        // 2000 gives 1.8 and is clamped to 1.2.
        flyTime = dis / speed > 1 ? (1 + (dis / speed - 1) * 0.8f) : (1 + (dis / speed - 1) * 0.8f);
        flyTime = Mathf.Clamp(flyTime, 0.8f, 1.2f);

        // This call flips the static dir and may re-roll ctrlToLineK, while the lerp below moves
        // in a straight line.
        Vector3[] controlPoints = GetControlPoints(startPos, aimPos);
        
        // Flight time shrinks with the delay: flyTime 1, delay 0.5 and delayFactor 1.25 leave
        // 0.375 s; once delay × delayFactor reaches flyTime the loop is skipped and the item snaps
        // to the target.
        while (time < flyTime - delay * delayFactor)
        {
            time += Time.deltaTime;

            float t = moveCurve2.Evaluate(time / (flyTime - delay * delayFactor));
            moveTrans.anchoredPosition = Vector3.Lerp(startPos, aimPos,t);
            yield return null;
        }

        if (itemId.Equals("gold"))
        {
            AudioHelper.PlaySound("coinsingle",string.Empty);
        }else if (itemId.Equals("gem"))
        {
            AudioHelper.PlaySound("gemsingle",string.Empty);
            
        }
        // The final position then does not depend on the last frame's curve sample.
        moveTrans.anchoredPosition = aimPos;
        yield return new WaitForSeconds(0.1f);
        moveTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same shortened duration as Move; the last curve sample stays as the scale until
    /// Move hides the item.
    /// </summary>
    private IEnumerator Scale(RectTransform target, float delay)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);
        while (time < flyTime - delay * delayFactor)
        {
            time += Time.deltaTime;

            float t = scaleCurve.Evaluate(time / (flyTime - delay * delayFactor));
            target.localScale = Vector3.one * origScale * t;
            yield return null;
        }

    }

    /// <summary>
    /// Unlike Move and Scale this runs for the full flyTime after its delay, setting alpha from
    /// alphaCurve each frame.
    /// </summary>
    private IEnumerator Alpha(RectTransform target, float delay)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);
        Image image = target.GetComponent<Image>();
        image.color = new Color(0,0,0,0.5f);

        while (time < flyTime)
        {
            time += Time.deltaTime;

            float t = alphaCurve.Evaluate(time / flyTime);
            image.color = new Color(256, 256, 256, t);

            yield return null;
        }
    }

    /// <summary>
    /// One random angle is shared by every system in the list, and each is nudged by up to scale
    /// units on each axis; these nudges add up across calls, and ResetInfo restores only
    /// particalsDown.
    /// </summary>
    private void PlayPartical(List<ParticleSystem> list, bool useAnimUp = false)
    {
        float rot = Random.Range(0, 360);
        if (useAnimUp)
        {
            int lastIndex = items.Count - 1;
            // When rising, the group follows the last item; ResetInfo reparents it to
            // originalTrans on the next Play.
            partcleGroup.SetParent(items[lastIndex]);
        }

        for (int i = 0; i < list.Count; i++)
        {
            list[i].transform.Rotate(Vector3.forward, rot);
            list[i].transform.GetComponent<RectTransform>().anchoredPosition3D += new Vector3((Random.value * 2f - 1) * scale, (Random.value * 2f - 1) * scale, (Random.value * 2f - 1) * scale);
            list[i].Play();
        }
    }

    /// <summary>
    /// Shows the target icon with shineMat and slides the texture offset from -0.5 to 1 at
    /// shineSpeed per second, about 0.75 s at speed 2, then removes the material and fires the
    /// small particles 0.1 s later; without shineMat only the particles play.
    /// </summary>
    private IEnumerator CoinShine()
    {
        Image image = targetRectTrans.GetComponent<Image>();
        image.enabled = true;
        image.material = shineMat;

        float offSet = -0.5f;

        if (shineMat != null)
        {
            offSet += Time.deltaTime * shineSpeed;
            while (offSet < 1f)
            {
                shineMat.SetTextureOffset("_SpeTex", new Vector2(-offSet, offSet));

                offSet += Time.deltaTime * shineSpeed;

                yield return null;
            }
        }
        
        image.material = null;

        yield return new WaitForSeconds(0.1f);
        //粒子
        PlayPartical(particalsUpSmall, false);

    }

    /// <summary>
    /// After the delay: large particles, 0.6 s, a sound, 0.2 s, then the shine runs to its end
    /// before this returns.
    /// </summary>
    private IEnumerator PlayTargetCoinParticle(float delay)
    {
        yield return new WaitForSeconds(delay);
        //粒子
        PlayPartical(particalsUp, false);

        yield return new WaitForSeconds(0.6f);
        AudioHelper.PlaySound("Gethints",string.Empty);
        yield return new WaitForSeconds(0.2f);
        //闪光
        yield return StartCoroutine(CoinShine());
    }
    
    /// <summary>
    /// Editor context-menu action that destroys the current items and builds coinCount new ones
    /// under originalTrans, named from Item0 upward.
    /// </summary>
    [ContextMenu("CreateImageItem")]
    public void CreateImageItems()  
    {
        for (int i = 0; i < items.Count; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
        items = new List<RectTransform>();
        for (int i = 0; i < coinCount; i++)
        {
            GameObject go;
            // The first and last items use withNumPrefab; the last is the one a single reward
            // animates.
            if (i == 0 || i == coinCount - 1)
            {
                go = CommonUtils.CreateObject(withNumPrefab,originalTrans);
            }
            else
            {
                go = CommonUtils.CreateObject(nomalPrefab, originalTrans);
            }

            go.name = "Item" + i;
            items.Add(go.GetComponent<RectTransform>());
        }
    }
}
