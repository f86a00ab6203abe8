/*
 * Moves a sprite from one local position to another in 0.3 seconds, then hides it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SimpleItemAnim : MonoBehaviour
{
    public Image animSpr;
    public bool available = true;

    public void Play(Sprite sprite, Vector3 startLocalPos, Vector3 targetLocalPos)
    {
        // The available flag stays false during the move, and the completion callback sets it back
        // so the object can be reused.
        available = false;
        InitAnim(sprite, startLocalPos);
        gameObject.SetActive(true);
        transform.DOLocalMove(targetLocalPos, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            available = true;
        });
    }

    private void InitAnim(Sprite sprite, Vector3 startLocalPos)
    {
        animSpr.sprite = sprite;
        transform.localPosition = startLocalPos;
    }
}
