/*
 * Spins its object about local Z at Speed degrees per second in LateUpdate. When needFade is set,
 * it also pulses lightImg's alpha toward 0.7 and back forever, and delay shifts the pulse start by
 * half an interval.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelfRotation1 : MonoBehaviour
{
    public int Speed;
    public bool delay;
    public float IntervalTime = 1f;

    public Image lightImg;

    public bool needFade = false;

    // Use this for initialization
    void Start()
    {
        float delayT = 0f;
        if (delay)
            delayT = IntervalTime / 2;

        if (needFade)
            lightImg.DOFade(0.7f, IntervalTime).SetLoops(-1, LoopType.Yoyo).SetDelay(delayT);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        //给 GameObject一个z轴旋转
        gameObject.transform.Rotate(Vector3.forward, Speed * Time.deltaTime);
    }
}
