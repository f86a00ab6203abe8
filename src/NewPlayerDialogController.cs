/*
 * Runs the new-player tutorial dialog. OnLoad registers the static instance, stops the dialog from
 * blocking raycasts and enters step 0. OnEnterEnd then lets touches pass through the shared
 * overlay. Each frame, Update picks the hand's start and target from the player's grid data and
 * slides the hand between them. Step 0 moves on to step 1 once no grid has collectCount 0. Step 2
 * is reached only through a call to MakeOverStep(2); it clears sInstance, makes the overlay catch
 * raycasts again, sets newPlayerState to "1" and closes the dialog.
 */
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导(NewPlayerDialog): 0 用篮子收获两株植物, 1 合成两株植物, 2 结束.
/// 引导期间手指从起点移向目标, 遮罩与对话框不挡触摸.
/// </summary>
public class NewPlayerDialogController : AY_DialogView
{
    public static NewPlayerDialogController sInstance;

    private const float HandMoveTime = 1.5f;

    public RectTransform hand;
    public GameObject harvestTip;
    public GameObject mergeTip;

    [HideInInspector]
    public Transform handPos;

    public int NowState { get; private set; }

    private Image overlayImage;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        sInstance = this;
        canvasGroup.blocksRaycasts = false;
        // This runs before OnEnterEnd, so overlayImage is still null here; only step 2 uses it.
        MakeOverStep(0);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        //引导要拖动下层的篮子和植物: 遮罩只变暗, 不挡触摸
        overlayImage = viewManager.GetDialogGroup(this).overlay.GetComponent<Image>();
        overlayImage.raycastTarget = false;
    }

    public void MakeOverStep(int step)
    {
        NowState = step;
        harvestTip.SetActive(step == 0);
        mergeTip.SetActive(step == 1);
        if (step == 2)
        {
            sInstance = null;
            overlayImage.raycastTarget = true;
            MonoSingleton<GameManager>.Instance.newPlayerState = "1";
            NormalClose();
        }
    }

    protected override void Update()
    {
        base.Update();
        List<BaseGridData> plants = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.gridDatas;
        Transform from;
        Transform to;
        if (NowState == 0)
        {
            BaseGridData next = plants.Find(p => p.collectCount == 0);
            if (next == null)
            {
                MakeOverStep(1);
                return;
            }
            from = handPos;
            to = next.gridItem.transform;
        }
        else if (NowState == 1)
        {
            // Step 1 needs at least two entries in gridDatas, and it points from the first grid to
            // the second.
            from = plants[0].gridItem.transform;
            to = plants[1].gridItem.transform;
        }
        else
        {
            return;
        }
        //篮子可能早于引导创建, 那时没有手指起点
        if (from != null)
        {
            // The fraction of the loop repeats every HandMoveTime. For example, at Time.time 4.0
            // it is 4.0 % 1.5 / 1.5 ≈ 0.67, so the hand is two thirds of the way to the target,
            // and it snaps back to the start when the remainder wraps to 0.
            hand.position = Vector3.Lerp(from.position, to.position, Time.time % HandMoveTime / HandMoveTime);
        }
    }

    /// <summary>
    /// The empty override makes back presses do nothing in this dialog.
    /// </summary>
    protected override void OnAndroidBackClick()
    {

    }
}
