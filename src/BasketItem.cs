/*
 * Drags a basket icon over the grid and harvests each GridItem the pointer crosses. OnBeginDrag
 * saves the local position and turns off the icon's raycasting. LateUpdate makes the icon follow
 * the pointer each frame and, when newPlayerState is "1", scrolls scrollRect while the pointer is
 * near a screen edge. OnEndDrag, or the app regaining focus, puts the icon back where it started.
 * A shared isDrag flag links the drag callbacks to LateUpdate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BasketItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Vector3 originalPosition;
    public ScrollRect scrollRect;

    GameObject lastEnter;

    /// <summary>
    /// Divisor that turns pixels past the edge band into a change of normalized scroll position per
    /// frame.
    /// </summary>
    public float k = 5000;

    bool isDrag;

    public void Start()
    {
        // Registers this transform as the hand position only when a NewPlayerDialogController
        // instance exists.
        if (NewPlayerDialogController.sInstance != null)
        {
            NewPlayerDialogController.sInstance.handPos = gameObject.transform;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        OrderPanel orderPanel = MonoSingleton<MapViewController>.Instance.orderPanel;
        orderPanel.HideTip();
        isDrag = true;
        // With raycasting off, pointerEnter reports what lies under the icon rather than the icon
        // itself.
        GetComponent<Image>().raycastTarget = false;
        lastEnter = eventData.pointerEnter;
        originalPosition = transform.localPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        GameObject enterObj = eventData.pointerEnter;
        // Matching is by object name, so any object whose name contains "GridItem" is treated as a
        // harvest target.
        if (enterObj != null && enterObj.name.Contains("GridItem"))
        {//已经销毁的GridItem也会捕捉到
            enterObj.GetComponent<GridItem>().DoHarvest();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        transform.localPosition = originalPosition;
        GetComponent<Image>().raycastTarget = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
   
    public float getLimitX()
    {
        // Screen.width is an int, so this divides as integers: a width of 1080 gives a band of 108
        // pixels.
        return (Screen.width / 10);
    }

    public void LateUpdate()
    {
        if (isDrag == true)
        {
            Vector3 globalMousePos;
            // Moves only when the pointer maps onto the parent's plane, so the icon keeps its last
            // spot otherwise.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent as RectTransform, Input.mousePosition, Camera.main, out globalMousePos))
            {
                transform.position = globalMousePos;
            }

            if (MonoSingleton<GameManager>.Instance.newPlayerState == "1")
            {
                if ((Input.mousePosition).x < getLimitX())
                {
                    // The value is negative here. With width 1080 and the pointer at x=50, x is
                    // 50-108=-58.
                    float x = (Input.mousePosition).x - getLimitX();
                    MoveScrollRect(x);
                }
                else if ((Input.mousePosition).x > Screen.width - getLimitX())
                {
                    // The value is positive here. With width 1080 and the pointer at x=1000, this
                    // passes 1000-1080+108=28.
                    MoveScrollRect((Input.mousePosition).x - Screen.width + getLimitX());
                }
            }          
        }
    }

    private void MoveScrollRect(float x)
    {
        float v = scrollRect.horizontalNormalizedPosition;
        // Scrolls only toward a bound that hasn't been reached yet. With k=5000, x=-58 lowers the
        // position by 0.0116 per frame.
        if (v > 0 && x < 0)
        {
            float newPos = v + (x / k);
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp(newPos, 0.0f, 1.0f);
        }
        else if (v < 1 && x > 0)
        {
            float newPos = v + (x / k);
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp(newPos, 0.0f, 1.0f);
        }
    }

    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            // OnEndDrag ignores its argument, so passing null is enough to end a drag when focus
            // returns.
            OnEndDrag(null);
        }
    }
}
