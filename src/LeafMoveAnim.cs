/*
 * Makes a UI leaf drift down and across in looping DOTween motions and turns it off after a time
 * based on its parent's height. StartLeafAnim places and starts the leaf, and StopLeafAnim kills
 * its tweens and its timeout coroutine.
 */
using System.Collections;
using SYVORIX;
using DG.Tweening;
using UnityEngine;

public class LeafMoveAnim : MonoBehaviour
{
    public Transform AnimStartPostion;
    public AY_Button buttonComp;
    public GameObject animImage;

    public AnimationCurve HorizontMoveCurve = AnimationCurve.Linear(0, 0, 1, 1); // 水平上升曲线
    public AnimationCurve HightMoveCurve = AnimationCurve.Linear(0, 0, 1, 1); // 升高曲线
    public AnimationCurve rotateCurve = AnimationCurve.Linear(0, 0, 1, 1); // 旋转曲线
    public AnimationCurve swing = AnimationCurve.Linear(0, 0, 1, 1); // 平移回弹曲线
    int deviation = 40;
    int direction = 1;

    public float startAngle;
    public bool isAnimRuning;

    private Coroutine animCoroutine;

    private void SetMoveAnim()
    {
        var hight = transform.localPosition.y;
        animImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        SetHorizontDeviation();

        // Moves the leaf 150 units down over 3 seconds and back, with no end, while its image
        // keeps turning toward -20 degrees and restarting.
        transform.DOLocalMoveY(hight - 150f, 3f).SetEase(HightMoveCurve).SetLoops(-1, LoopType.Yoyo);
        animImage.transform.DOLocalRotate(new Vector3(0, 0, -20f), 3f, RotateMode.Fast).SetEase(rotateCurve).SetLoops(-1, LoopType.Restart);
    }

    private void SetHorizontDeviation()
    {
        var xPos = transform.localPosition.x;

        AnimationCurve moveCurve;
        var val = deviation;
        if (direction != 0)
        {
            // Random.Range with integers leaves out the upper bound, so num is 1, 2 or 3.
            var num = Random.Range(1, 4);
            if (num > 1)
                moveCurve = swing;
            else
                moveCurve = HorizontMoveCurve; // 有三分之一的概率   左右摆动

            val *= direction;
        }
        else
        {
            moveCurve = swing;
        }

        // Each 3 second step moves the leaf 40 units further in the chosen direction and then
        // starts the next step from where it stopped. The chain ends only when DOKill is called on
        // the transform.
        transform.DOLocalMoveX(xPos + val, 3f).SetEase(moveCurve)
           .OnStepComplete(() =>
           {
               SetHorizontDeviation();
           });
    }

    public void StartLeafAnim(int i)
    {
        direction = i;
        //判空 
        if (AnimStartPostion != null)
        {
            int randomNum = Random.Range(-50, 51);
            transform.localPosition = AnimStartPostion.localPosition + new Vector3(randomNum, 0, 0);
        }
        gameObject.SetActive(true);
        buttonComp.enabled = true;
        SetMoveAnim();
        isAnimRuning = true;

        Vector2 curSize = transform.parent.GetComponent<RectTransform>().rect.size;
        // The lifetime is measured in seconds. For example, a parent 500 high gives ceil(700 /
        // 140) * 3 = 15 seconds.
        var curHeight = Mathf.CeilToInt((curSize.y + 200) / 140) * 3;
        animCoroutine = StartCoroutine(CheckLeafAvailable(curHeight));
    }

    public void StopLeafAnim()
    {
        transform.DOKill();
        animImage.transform.DOKill();
        isAnimRuning = false;
        StopCoroutine(animCoroutine);
    }

    private IEnumerator CheckLeafAvailable(float time)
    {
        yield return new WaitForSeconds(time);
        if (isAnimRuning)
        {
            StopLeafAnim();
        }
        gameObject.SetActive(false);
    }

}
