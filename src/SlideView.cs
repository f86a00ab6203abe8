/*
 * Pages horizontally through a ScrollRect, one page per OptionData entry. Pressing stops the snap
 * animation and lets the drag update the index live. Releasing picks a target page from the swipe
 * distance or the tap side. The currIndex setter is the central path: it fires onValueChange at
 * once and calls ScrollToIndex. ScrollToIndex sets a normalized target, and LateUpdate eases
 * toward it. onValueChanged fires only once the position settles. CreateItems builds the
 * Viewport/Content hierarchy and item views from a template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.Events;

using RalbeVex.Utils;

public class SlideView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private NavigatorView m_TemplateItem;

    private ScrollRect scrollRect;
    private HorizontalLayoutGroup hLayoutGroup;

    /// <summary>
    /// Target horizontalNormalizedPosition in 0..1 that LateUpdate eases toward.
    /// </summary>
    private float targetNormailedPos;

    /// <summary>
    /// While true, LateUpdate does not animate, and scroll changes update currIndex directly.
    /// </summary>
    private bool pointerPressed;
    private Vector2 pointerPressedPos = Vector2.zero;
    /// <summary>
    /// Page nearest the viewport at pointer down, which is the base for the swipe or tap decision
    /// on release.
    /// </summary>
    private int pressedIndex;

    private bool moving;

    private float lastX;

    private int _oldIndex;
    private int _currIndex;

    /// <summary>
    /// Defers onValueChanged until LateUpdate has snapped to the new page.
    /// </summary>
    private bool currIndexChanged;

    [SerializeField]
    private float m_LongDragThreshold = 500;
    [SerializeField]
    private float m_SwipeThreshold = 30;

    [SerializeField]
    private OptionDataList m_Values = new OptionDataList();

    /// <summary>
    /// Fires after the slide animation settles. The unserialized m_OnValueChange below fires
    /// immediately on each index change, and once with 0 in Start.
    /// </summary>
    [SerializeField]
    private ValueChangeEvent m_OnValueChanged = new ValueChangeEvent();
    private ValueChangeEvent m_OnValueChange = new ValueChangeEvent();

    /// <summary>
    /// Invoked at the start of every ScrollToIndex call, even when the index did not change or is
    /// out of range.
    /// </summary>
    public UnityEvent onCurIndexChange = new UnityEvent();

    public ValueChangeEvent onValueChanged
    {
        get { return m_OnValueChanged; }
    }

    public ValueChangeEvent onValueChange
    {
        get { return m_OnValueChange; }
    }

    #region inherit function override

    [System.Serializable]
    public class ValueChangeEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class OptionData
    {
        [SerializeField]
        string m_Caption;
        [SerializeField]
        string m_Source;

        [SerializeField]
        int m_Tag;

        [SerializeField]
        string m_V1;
        [SerializeField]
        string m_V2;

        public OptionData()
        {
        }

        public OptionData(string name, string path)
        {
            caption = name;
            source = path;
        }

        public string caption { get { return m_Caption; } set { m_Caption = value; } }
        public string source { get { return m_Source; } set { m_Source = value; } }
        public int tag { get { return m_Tag; } set { m_Tag = value; } }

        public string v1 { get { return m_V1; } set { m_V1 = value; } }
        public string v2 { get { return m_V2; } set { m_V2 = value; } }
    }

    [System.Serializable]
    public class OptionDataList
    {
        [SerializeField]
        private List<OptionData> m_Values;

        public OptionDataList()
        {
            values = new List<OptionData>();
        }

        public List<OptionData> values { get { return m_Values; } set { m_Values = value; } }
    }

    private Vector2 mOffset;

    public void OnPointerDown(PointerEventData eventData)
    {
        // When the view manager is not interactable, the press is ignored entirely.
        if (!SYVORIX.UIFrame.AY_ViewManager.main.interactable)
        {
            return;
        }
        moving = true;
        pointerPressed = true;

        pressedIndex = GetIndexInViewport();

        Vector2 localMousePosition = Vector2.zero;
        // Stores the press in this RectTransform's local space, relative to its pivot, to compare
        // with the release point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out localMousePosition);
        pointerPressedPos = localMousePosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!SYVORIX.UIFrame.AY_ViewManager.main.interactable)
        {
            return;
        }
        int destIndex = 0;

        Vector2 localMousePosition = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out localMousePosition);

        // Swipe: moving right steps to the previous page and moving left to the next, clamped at
        // both ends. With a threshold of 30, pressing at x=10 and releasing at x=-50 gives -60, so
        // the view steps to the next page.
        if (Mathf.Abs(localMousePosition.x - pointerPressedPos.x) > m_SwipeThreshold)
        {
            // swipe to next or prev
            destIndex = pressedIndex;

            if ((localMousePosition.x - pointerPressedPos.x) > 0)
            {
                // swipe prev
                if (destIndex > 0)
                {
                    destIndex--;
                }
            }
            else
            {
                // swipe next
                if (destIndex < (items.Count - 1))
                {
                    destIndex++;
                }
            }
        }
        else
        {
            // Tap: a release left of the pivot goes to the previous page, right of it to the next
            // page, and exactly on it keeps pressedIndex.
            destIndex = pressedIndex;
            if (localMousePosition.x < 0)
            {
                if (destIndex > 0)
                {
                    destIndex--;
                }
            }
            else if (localMousePosition.x > 0)
            {
                if (destIndex < (items.Count - 1))
                {
                    destIndex++;
                }
            }
        }

        pointerPressed = false;

        // A new index scrolls through the setter. An unchanged one is scrolled directly so a
        // partial drag snaps back to its page.
        if (destIndex != currIndex)
        {
            currIndex = destIndex;
        }
        else
        {
            ScrollToIndex(destIndex);
        }
    }

    /// <summary>
    /// Moves by change pages, clamped to 0..max(0, itemCount-1). With 4 items at index 3, +1 clamps
    /// back to 3, so the view just re-snaps to page 3.
    /// </summary>
    public void DoPageChange(int change)
    {
        int targetIndex = currIndex + change;
        targetIndex = Mathf.Clamp(targetIndex, 0, Mathf.Max(0, itemCount - 1));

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
    /// Pages are spaced evenly over 0..1: with 5 items, index 2 targets 0.5. A single item targets
    /// 0, and an out-of-range index returns after the event without moving.
    /// </summary>
    private void ScrollToIndex(int idx)
    {
        onCurIndexChange.Invoke();

        if (idx < 0 || idx > itemCount - 1)
            return;

        moving = true;
        targetNormailedPos = items.Count > 1 ? (float)idx / (items.Count - 1) : 0;
    }

    public int GetCurrIndex()
    {
        return _currIndex;
    }

    public int GetItemCount()
    {
        return m_Values.values.Count;
    }

    public int currIndex
    {
        // Acts only on a real change. It fires onValueChange before starting the scroll, and
        // LateUpdate later fires onValueChanged.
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

        get { return _currIndex; }
    }

    public OptionData currItem
    {
        get
        {
            // Indexes the live list directly, so an empty list throws.
            return items[currIndex];
        }
    }

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();

        // _currIndex already starts at 0, so the setter would not fire. Index 0 is therefore
        // announced directly to onValueChange listeners.
        scrollRect.horizontalNormalizedPosition = 0;
        this.targetNormailedPos = 0;
        m_OnValueChange.Invoke(0);

        scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
    }

    private void OnScrollRectValueChanged(Vector2 arg0)
    {
        // Only drags update the index. Movement after release is driven by LateUpdate toward the
        // chosen target.
        if (pointerPressed)
        {
            int idx = GetIndexInViewport();
            if (currIndex != idx)
            {
                currIndex = idx;
            }
        }
    }

    private void LateUpdate()
    {
        if (!pointerPressed)
        {
            if (moving)
            {
                // Each frame covers 25% of the remaining distance: from 0 toward 1 it goes 0.25,
                // 0.4375, and so on. Within 0.001 it snaps, stops moving, and reports a pending
                // index change.
                if (Mathf.Abs(targetNormailedPos - scrollRect.horizontalNormalizedPosition) > 0.001f)
                {
                    scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition,
                        targetNormailedPos, 0.25f);
                }
                else
                {
                    scrollRect.horizontalNormalizedPosition = targetNormailedPos;
                    moving = false;

                    if (currIndexChanged)
                    {
                        currIndexChanged = false;
                        onValueChanged.Invoke(currIndex);
                    }
                }
            }
        }
    }

    private int GetIndexInViewport()
    {
        // Rounds the position to the nearest page: with 5 items, position 0.6 gives 2.4, which
        // rounds to 2. With one item it is always 0.
        return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (items.Count - 1));
    }

    #endregion

    #region interface

    /// <summary>
    /// Returns the serialized list itself, so changes made through it affect the view.
    /// </summary>
    public List<OptionData> items { get { return m_Values.values; } }
    public int itemCount { get { return items.Count; } }

    #endregion

    #region ui builder

    /// <summary>
    /// Rebuilds the hierarchy from scratch. Any existing Viewport child is destroyed immediately,
    /// and a RectMask2D and ScrollRect are added if missing, with vertical scrolling off. The
    /// viewport stretches over this object, and content is anchored and pivoted at the top-left.
    /// </summary>
    public void CreateItems()
    {
        Transform viewport = transform.Find("Viewport");
        if (viewport != null)
        {
            DestroyImmediate(viewport.gameObject);
        }

        GameObject viewportObj = AY_GameObjectUtils.CreateUIObject("Viewport", gameObject);
        GameObject contentObj = AY_GameObjectUtils.CreateUIObject("Content", viewportObj);

        RectTransform viewportRT = viewportObj.GetComponent<RectTransform>();
        viewportRT.anchorMin = Vector2.zero;
        viewportRT.anchorMax = Vector2.one;
        viewportRT.sizeDelta = Vector2.zero;
        viewportRT.pivot = Vector2.up;

        RectTransform contentRT = contentObj.GetComponent<RectTransform>();
        contentRT.anchorMin = Vector2.up;
        contentRT.anchorMax = Vector2.up;
        // The viewport sizeDelta is zero here, so the content has no size until the last line sets
        // it.
        contentRT.sizeDelta = viewportRT.sizeDelta;
        contentRT.pivot = Vector2.up;

        RectMask2D mask = gameObject.GetComponent<RectMask2D>();
        if (mask == null)
        {
            mask = gameObject.AddComponent<RectMask2D>();
        }

        scrollRect = gameObject.GetComponent<ScrollRect>();
        if (scrollRect == null)
        {
            scrollRect = gameObject.AddComponent<ScrollRect>();
        }
        scrollRect.content = contentRT;
        scrollRect.viewport = viewportRT;
        scrollRect.horizontalScrollbarSpacing = -0;
        scrollRect.verticalScrollbarSpacing = -0;
        scrollRect.vertical = false;

        hLayoutGroup = contentObj.AddComponent<HorizontalLayoutGroup>();

        hLayoutGroup.spacing = 0;
        hLayoutGroup.padding = new RectOffset(0, 0, 0, 0);
        hLayoutGroup.childForceExpandWidth = false;
        hLayoutGroup.childForceExpandHeight = false;
        hLayoutGroup.childAlignment = TextAnchor.MiddleCenter;

        for (int i = 0; i < m_Values.values.Count; i++)
        {
            OptionData data = m_Values.values[i];

            // Each item is a copy of the template, activated, filled via SetData, and given a
            // LayoutElement with the template's width and this object's height.
            GameObject itemObject = GameObject.Instantiate(m_TemplateItem.gameObject);
            itemObject.SetActive(true);

            itemObject.transform.SetParent(contentObj.transform);
            itemObject.transform.localScale = Vector2.one;
            itemObject.transform.localPosition = Vector2.zero;
            itemObject.name = "ItemView_" + data.caption;
            NavigatorView itemDelegate = itemObject.GetComponent<NavigatorView>();
            itemDelegate.SetData(data);

            LayoutElement le = itemObject.AddComponent<LayoutElement>();
            le.minWidth = (m_TemplateItem.transform as RectTransform).sizeDelta.x;
            le.minHeight = (transform as RectTransform).sizeDelta.y;
        }

        // Content width is template width times item count: a 200-wide template with 3 items gives
        // 600. If the viewport is also 200 wide, the scroll range is 400, and pages sit at 0, 0.5
        // and 1 as ScrollToIndex expects.
        contentRT.sizeDelta = new Vector2((m_TemplateItem.transform as RectTransform).sizeDelta.x * (m_Values.values.Count), (transform as RectTransform).sizeDelta.y);
    }

    #endregion

}
