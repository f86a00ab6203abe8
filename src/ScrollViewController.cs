/*
 * Turns a horizontal grid view into a paged carousel with dot indicators and arrow buttons.
 * Pointer down records the page under the viewport. Pointer up picks the neighbouring page when
 * the swipe passes a threshold. Setting currIndex raises onValueChange, which refreshes the dots
 * and arrows, and then ScrollToIndex sets a normalized target that Update eases toward each frame.
 * Drag events go on to the inner ScrollRect, and short clicks are re-sent to the grid cell under
 * the pointer. Init must run after the grid is laid out, since the page count comes from content
 * and viewport widths.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using RalbeVex.Utils;
using SYVORIX;
using SYVORIX.UIFrame;

public  class ScrollViewController : MonoBehaviour ,IPointerDownHandler,IPointerUpHandler,IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    [SerializeField]
    //Cell布局
    private AY_GridView collectionGridView;
    //Cell总数
    private int totalIndex = 0;
    //滑动的目标坐标
    private float targetNormailedPos = 0f;
    /// <summary>
    /// While true, Update leaves the scroll position to the user's drag.
    /// </summary>
    private bool pointerPressed;
    private Vector2 pointerPressedPos = Vector2.zero;
    //滑动中为True 滑动结束之后变为False
    private bool moving;
    //记录滑动上一个Index
    private int _oldIndex;
    //记录当前Index
    private int _currIndex;
    //检测滑动范围
    [SerializeField]
    private float m_SwipeThreshold = 30f;

    //按下Button时的Index
    private int pressedIndex;
    //Index是否已经改变
    private bool currIndexChanged;
    //滑动组件
    private ScrollRect scrollRect;
    private float step;

    private bool inited = false;

    //BarGo
    private Image[] tabBarImages = new Image[0];
    [SerializeField]
    private AY_Button leftArrowBtn;
    [SerializeField]
    private AY_Button rightArrowBtn;
    //左方箭头图
    public Image LeftImg;
    //右方箭头图
    public Image RightImg;
    [SerializeField]
    private Sprite itemPointSprite;
    public Sprite itemPointSelectedSprite;
    public float pointSpacing;
    public Sprite arrowSprite;
    public float arrowspacing;

    //箭头和选择子节点父节点
    [SerializeField]
    private GameObject ArrowBarContainer;

    #region Observers Value Change
    [Serializable]
    public class ValueChangeEvent : UnityEvent<int> { }

    /// <summary>
    /// Raised by ScrollToIndex on every scroll request, including ones that stay on the same page.
    /// </summary>
    public UnityEvent onCurIndexChange = new UnityEvent();

    ValueChangeEvent m_OnValueChange = new ValueChangeEvent();
    public ValueChangeEvent onValueChange
    {
        get
        {
            return m_OnValueChange;
        }
    }
    #endregion

    /// <summary>
    /// Only a different value has any effect: the old page is saved, onValueChange fires with the
    /// new index, then scrolling starts. Assigning the current value does nothing, which is why
    /// callers call ScrollToIndex themselves to snap back.
    /// </summary>
    public int currIndex
    {
        get { return _currIndex; }
        set
        {
            if (_currIndex != value)
            {
                _oldIndex = _currIndex;
                _currIndex = value;
                currIndexChanged = true;
                m_OnValueChange.Invoke(value);
                ScrollToIndex(value);
            }
        }
    }

    /// <summary>
    /// totalIndex is the integer ratio of content to viewport width, e.g. 3000/1000 = 3 pages, with
    /// any fraction dropped. InitTabBar subscribes OnSlideValueChange before the invoke, so the
    /// indicator starts on page 0. _currIndex is set directly so the setter does not fire again.
    /// </summary>
    public void Init()
    {
        totalIndex = (int)(collectionGridView.ContentSize.x/collectionGridView.ViewportSize.x);
        scrollRect = collectionGridView.GetComponentInChildren<ScrollRect>();
        scrollRect.horizontalNormalizedPosition = 0f;
        collectionGridView.ScrollTo(0, false);
        targetNormailedPos = 0f;

        InitTabBar();

        OnSlideValueChange(0);
        m_OnValueChange.Invoke(0);

        step = 1f / totalIndex;
        _currIndex = 0;
        inited = true;
    }

    private void InitTabBar()
    {
        // OnSlideValueChange treats all but the last two images as dots, which matches the child
        // order CreateBar produces: dots first, then the left and right arrows.
        tabBarImages = ArrowBarContainer.GetComponentsInChildren<Image>();
        onValueChange.AddListener(OnSlideValueChange);
    }

    void OnSlideValueChange(int idx)
    {

        // Skips the two arrow images; with six dots and two arrows, indices 0 to 5 are dots.
        int diff = 2;
        for (int i = 0; i < tabBarImages.Length - diff; i++)
        {
            if (i == idx)
                tabBarImages[i].sprite = itemPointSelectedSprite;
            else
                tabBarImages[i].sprite = itemPointSprite;
        }

        //左右边界
        if (leftArrowBtn != null && rightArrowBtn != null)
        {
            // Assigns interactable and tests the assigned value: on the first page the left arrow
            // is disabled and dimmed to 30% alpha.
            if (leftArrowBtn.interactable = (idx == 0) ? false : true)
            {
                LeftImg.color = new Color(1, 1, 1, 1);
            }
            else
            {
                LeftImg.color = new Color(1, 1, 1, 0.3f);
            }

            // The last dot index is Length − 3; with eight images the right arrow disables on page
            // 5.
            if (rightArrowBtn.interactable = (idx == (tabBarImages.Length - diff - 1)) ? false : true)
            {
                RightImg.color = new Color(1, 1, 1, 1);
            }
            else
            {
                RightImg.color = new Color(1, 1, 1, 0.3f);
            }
        }
    }


    void Update()
    {

        if (pointerPressed)
        {
            return;
        }

        if (!inited)
        {
            return;
        }

        if (moving)
        {
            // Moving 25% of the remaining gap per frame gives an ease-out. Once the gap is within
            // 0.001 the position snaps exactly and moving stops.
            if (Mathf.Abs(targetNormailedPos - collectionGridView.GetScrollRectPos().x) > 0.001f)
            {
                scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetNormailedPos, 0.25f);
            }
            else
            {
                scrollRect.horizontalNormalizedPosition = targetNormailedPos;
                moving = false;
                if (currIndexChanged)
                {
                    currIndexChanged = false;
                }
            }
        }
    }

    /// <summary>
    /// Maps the normalized position 0..1 onto pages 0..totalIndex−1 and rounds; with 3 pages, 0.6 ×
    /// 2 = 1.2 rounds to page 1.
    /// </summary>
    private int GetItemIndexInViewport()
    {
        return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (totalIndex - 1));
    }

    //左右滑动
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!AY_ViewManager.main.interactable)
        {
            return;
        }
        if (onDragEvent != null)
        {
            onDragEvent.Invoke();
        }

        // Update returns early while pointerPressed is set, so easing resumes only after release.
        moving = true;
        pointerPressed = true;
        pressedIndex = GetItemIndexInViewport();
        Vector2 pos = Vector2.zero;
        // Uses local coordinates so the swipe distance is in this rect's units, the same units as
        // m_SwipeThreshold.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out pos);
        pointerPressedPos = pos;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!AY_ViewManager.main.interactable)
        {
            return;
        }

        int targetIndex = 0;
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out pos);
        // Past the threshold the page moves by one from where the press began. A rightward drag
        // goes back and a leftward drag goes forward, held at both ends. Pressed on page 2, a
        // release 40 units to the left gives page 3 if it exists; shorter moves stay on the
        // pressed page.
        if (Mathf.Abs(pos.x - pointerPressedPos.x) > m_SwipeThreshold)
        {
            if (onDragEvent != null)
            {
                onDragEvent.Invoke();
            }
            targetIndex = pressedIndex;
            if ((pos.x - pointerPressedPos.x) > 0)
            {
                if (targetIndex > 0)
                {
                    targetIndex--;
                }
            }
            else
            {
                if (targetIndex < totalIndex - 1)
                {
                    targetIndex++;
                }
            }
        }
        else
        {
            targetIndex = pressedIndex;
        }
        pointerPressed = false;
        // When the page is unchanged the setter would do nothing, so ScrollToIndex snaps the
        // content back from wherever the drag left it.
        if (targetIndex != currIndex)
        {
            currIndex = targetIndex;
        }
        else
        {
            ScrollToIndex(targetIndex);
        }
    }

    /// <summary>
    /// Moves by a signed number of pages, held within range; change −1 on page 0 stays at 0 and
    /// only re-centres.
    /// </summary>
    public void DoPageChange(int change)
    {
        int targetIndex = currIndex + change;

        targetIndex = Mathf.Clamp(targetIndex, 0, totalIndex - 1);

        if (targetIndex != currIndex)
        {
            currIndex = targetIndex;
        }
        else
        {
            ScrollToIndex(targetIndex);
        }
    }

    //选中Cell移动到视图中间
    private void ScrollToIndex(int idx)
    {
        // Out-of-range pages are ignored, so neither onCurIndexChange nor movement happens.
        if (idx < 0 || idx > totalIndex - 1)
        {
            return;
        }
        onCurIndexChange.Invoke();
        moving = true;
        // Page idx maps to idx/(totalIndex−1); with 4 pages, page 2 gives 0.667. A single page
        // uses 0 to avoid dividing by zero.
        targetNormailedPos = totalIndex > 1 ? idx * 1.0f / (totalIndex - 1) : 0f;
    }

    /// <summary>
    /// Editor helper that rebuilds the indicator. It removes all children, lays out six dots
    /// centred on the container with pointSpacing gaps and the first one selected, then adds left
    /// and right arrow buttons past each end and stores them in leftArrowBtn and rightArrowBtn.
    /// </summary>
    [ContextMenu("Create Bar")]
    void CreateBar()
    {
        Debug.LogError(ArrowBarContainer.transform.childCount);

        while (ArrowBarContainer.transform.childCount > 0) {
            GameObject.DestroyImmediate(ArrowBarContainer.transform.GetChild(0).gameObject);
        }

        int total = 6;
        // Width used for centring: 20-pixel dots with spacing 10 give (20+10)×6−10 = 170, so dot 0
        // sits at 10−85 = −75.
        float totalLength = (itemPointSprite.textureRect.width + pointSpacing) * total - pointSpacing;

        for (int i = 0; i < total; i++)
        {
            GameObject obj = AY_GameObjectUtils.CreateUIObject("BarItem_" + i, ArrowBarContainer);
            Image img = obj.AddComponent<Image>();
            if (i == 0) {
                img.sprite = itemPointSelectedSprite;
            }
            else {
                img.sprite = itemPointSprite;
            }
            img.SetNativeSize();

            RectTransform rect = obj.GetComponent<RectTransform>();

            rect.anchoredPosition = new Vector2(i * (rect.sizeDelta.x + pointSpacing) + rect.sizeDelta.x / 2 - totalLength / 2, 0);
        }

        // Widened by one arrow plus spacing on each side, so the arrow centres sit at ± half of
        // the result.
        totalLength += (arrowSprite.rect.width + arrowspacing) * 2;
        //Create Arrow Left and right
        for (int i = 0; i < 2; i++)
        {
            GameObject obj = null;
            if (i == 0)
            {
                obj = AY_GameObjectUtils.CreateUIObject("ArrowLeft", ArrowBarContainer);
            }
            else
            {
                obj = AY_GameObjectUtils.CreateUIObject("ArrowRight", ArrowBarContainer);
            }
            Image img = obj.AddComponent<Image>();

            AY_Button btn = obj.AddComponent<AY_Button>();
            if (i == 0)
            {
                leftArrowBtn = btn;
            }
            else
            {
                rightArrowBtn = btn;
            }
            btn.transition = Selectable.Transition.ColorTint;
            ColorBlock colors = btn.colors;
            colors.highlightedColor = new Color(1, 1, 1,1);
            // A white disabled tint keeps the button from dimming a disabled arrow; the dimming
            // comes from the LeftImg and RightImg colours instead.
            colors.disabledColor = new Color(1, 1, 1, 1);
            btn.colors = colors;
            btn.clickMinInterval = 0f;

            if (i == 0)
            {
                img.sprite = arrowSprite;
                // The left arrow is the same sprite mirrored by a 180° turn about Y.
                img.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                img.sprite = arrowSprite;
            }
            img.SetNativeSize();

            RectTransform rect = obj.GetComponent<RectTransform>();

            if (i == 0)
            {
                rect.anchoredPosition = new Vector2(-totalLength / 2,0);
            }
            else
            {
                rect.anchoredPosition = new Vector2(totalLength / 2, 0);
            }
        }
    }

    /// <summary>
    /// Raycasts at the event position and sends the handler to the first hit, other than the
    /// current raycast target, that carries an AY_GridItemViewBase. This lets a click caught by the
    /// carousel still reach the cell beneath it; only one cell receives it.
    /// </summary>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        GameObject go = data.pointerCurrentRaycast.gameObject;

        for (int i = 0; i < results.Count; i++)
        {
            if (go != results[i].gameObject)
            {
                if (results[i].gameObject.GetComponent<AY_GridView.AY_GridItemViewBase>() != null)
                {
                    ExecuteEvents.Execute(results[i].gameObject, data, function);
                    break;
                }
            }
        }
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        if (onDragEvent != null)
        {
            onDragEvent.Invoke();
        }

        // A press and release less than 10 screen pixels apart counts as a tap, and submit is sent
        // before click. Longer moves were swipes and are not forwarded.
        if (Vector2.Distance(eventData.position, eventData.pressPosition) < 10)
        {
            PassEvent(eventData, ExecuteEvents.submitHandler);
            PassEvent(eventData, ExecuteEvents.pointerClickHandler);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Forwarded so the ScrollRect still follows the finger while this component takes the
        // pointer events.
        scrollRect.OnDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onDragEvent != null)
        {
            onDragEvent.Invoke();
        }

        scrollRect.OnEndDrag(eventData);
    }

    /// <summary>
    /// Raised on pointer down, on a swipe past the threshold, on every click and on drag end.
    /// </summary>
    public UnityEvent onDragEvent = new UnityEvent();
}
