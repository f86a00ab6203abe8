/*
 * On enable, DOTween scales the object to scale over duration and back, looping forever; on
 * disable, that tween is killed where it stands and the scale reset to one.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 呼吸效果: 启用时循环缩放, 停用时复原.
/// </summary>
public class BreathEffect : MonoBehaviour
{
    public float scale = 1.1f;
    public float duration = 0.6f;

    private Tweener tween;

    private void OnEnable()
    {
        tween = transform.DOScale(scale, duration).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDisable()
    {
        tween.Kill(false);
        transform.localScale = Vector3.one;
    }
}
