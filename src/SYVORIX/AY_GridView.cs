/*
 * Shows a scrollable list or grid of data items in Unity UI and creates item GameObjects only for
 * the items that fall inside the viewport. Items that scroll out of view are destroyed. The data
 * lives in a ListCollection of GridItem, whose change events update the selection indices, the
 * measured sizes and the content size, then mark the view dirty. Scrolling and resizing also only
 * set requestUpdateItems. On the next Update, UpdateNow works out the visible indices, creates or
 * destroys item views, shifts the item panel to where the first visible item belongs, and
 * reapplies the selection. Init must run first, because it builds the Viewport/Content/ItemPanel
 * hierarchy the rest relies on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using RalbeVex.Utils;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

namespace SYVORIX
{
    /// <summary>
    /// Nothing is built or laid out until Init is called. InitView then looks up its children by
    /// fixed names ("Viewport", "Viewport/Content", "Scrollbar Vertical", "Scrollbar Horizontal"),
    /// and InitDefaultView and CreateDefaultScrollBar create children with exactly those names.
    /// </summary>
    public class AY_GridView : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// When no prefab is set, item views come from AY_UIAssets.GetGridViewItem instead. In
        /// either case a view that lacks an AY_GridItemViewBase component gets AY_GridItemViewDflt
        /// added.
        /// </summary>
        [SerializeField]
        private GameObject m_itemPrefab;

        /// <summary>
        /// The setter only stores the value. Content size is recomputed at the next collection or
        /// dimension change, and a GridLayoutGroup keeps the cellSize it was given when it was
        /// added.
        /// </summary>
        public Vector2 itemSize
        {
            get
            {
                return m_itemSize;
            }

            set
            {
                m_itemSize = value;
            }
        }

        /// <summary>
        /// This is the fixed size of every item, used in every offset, visibility and content-size
        /// calculation. Its y plus the vertical spacing also becomes the ScrollRect scroll
        /// sensitivity in InitView.
        /// </summary>
        [SerializeField]
        private Vector2 m_itemSize = new Vector2(160, 42);

        /// <summary>
        /// Only the vertical-list paths read this flag. When it is set, per-item heights from
        /// itemsMeasuredSize replace m_itemSize.y. It must already be set when items are added,
        /// because itemsMeasuredSize is indexed by item index and gets one entry per Add or Insert
        /// only while this flag is on.
        /// </summary>
        [SerializeField]
        private bool m_UseMeasuredItemSize = false;

        public Vector2 spacing
        {
            get
            {
                return m_spacing;
            }
        }

        /// <summary>
        /// X is the gap used by horizontal lists and grid columns; y is the gap used by vertical
        /// lists and grid rows. Every extent subtracts one trailing gap, since n items have n-1
        /// gaps between them.
        /// </summary>
        [SerializeField]
        private Vector2 m_spacing = new Vector2(10, 10);

        public RectOffset padding
        {
            get
            {
                return m_padding;
            }
        }

        /// <summary>
        /// The same instance is handed to whichever layout group is created, and also added into
        /// the content-size and preferred-size sums. The layout group applies it inside itemPanel,
        /// so the panel offsets in UpdateItems leave it out.
        /// </summary>
        [SerializeField]
        private RectOffset m_padding;

        /// <summary>
        /// Only y is read, in the vertical list. It widens the visible band below the viewport by
        /// that many units, so items just beyond the bottom edge are created ahead of time.
        /// </summary>
        [SerializeField]
        private Vector2 m_itemsOverflow;

        // In contrast to GridLayoutGroup,the alignment of HorizontalLayoutGroup and VerticalLayoutGroup
        // maybe TextAnchor.UpperLeft,TextAnchor.MiddleLeft,TextAnchor.LowerLeft at the most,and the alignment of
        // GridLayoutGroup is not arbitrary combination,see: https://docs.unity3d.com/ScriptReference/TextAnchor.html for details.
        // So we can only use the horizontal part of it,and consider the vertical part wil be TextAnchor.MiddleCenter.
        // itemAlignment = TextAnchor.UpperLeft or itemAlignment = TextAnchor.MiddleLeft or itemAlignmnet = TextAnchor.LowerLeft
        [SerializeField]
        private TextAnchor m_itemAlignment = TextAnchor.MiddleCenter;

        /// <summary>
        /// When this is false, InitDefaultView adds no ScrollRect. scrollRect then stays null
        /// unless the GameObject already carries one.
        /// </summary>
        [SerializeField]
        private bool m_HasScrollRect = true;

        /// <summary>
        /// InitView maps Auto to AutoHideAndExpandViewport and Show to Permanent. None leaves the
        /// ScrollRect's own visibility setting untouched.
        /// </summary>
        public enum ScrollPolicy
        {
            None,       // Off
            Auto,       // Auto show
            Show,       // Always show
        }
        [SerializeField]
        private ScrollPolicy m_horizontalScroll = ScrollPolicy.None;

        [SerializeField]
        private ScrollPolicy m_verticalScroll = ScrollPolicy.None;

        /// <summary>
        /// This backs scrollEnabled. It is written to scrollRect.enabled in InitView and on every
        /// SetScrollRectEnabled call.
        /// </summary>
        [SerializeField]
        private bool m_ScrollEnabled = true;

        [SerializeField]
        private ScrollRect.MovementType m_scrollMovementType = ScrollRect.MovementType.Elastic;

        [SerializeField]
        private float m_scrollElasticity = 0.1f;

        /// <summary>
        /// These are copied into the layoutVertical and layoutHorizontal properties at the end of
        /// InitView. A pair such as 0 and 1 gives a vertical list, 1 and 0 a horizontal list, and
        /// any value above 1 a grid.
        /// </summary>
        [SerializeField]
        private int m_layoutVertical = 0;
        [SerializeField]
        private int m_layoutHorizontal = 1;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        /// <summary>
        /// Mask uses a sliced Image with a stencil Mask whose graphic is hidden. Mask2D uses
        /// RectMask2D. The choice is applied once, in InitDefaultView.
        /// </summary>
        [SerializeField]
        public MaskType m_maskType = MaskType.Mask2D;

        public enum MaskType
        {
            Mask,
            Mask2D,
        }

        [SerializeField]
        private AnimParam m_AnimParam = new AnimParam();

        // normalizedPosition
        private Vector2 normalizedPosition = Vector2.one;

        // record items'size while commiting data.
        private List<Vector2> itemsMeasuredSize = new List<Vector2>();

        // item gameobject indexed by item
        private Dictionary<GridItem, AY_GridItemViewBase> inViewItemObjectDict = new Dictionary<GridItem, AY_GridItemViewBase>();

        private float activeTime = 0f;
        /// <summary>
        /// This is the full scrollable extent computed by CalcContentSize. SetViewsSize writes it
        /// to content.sizeDelta, and SetScrollRectEnabled compares it with viewportSize.
        /// </summary>
        private Vector2 contentSize;
        /// <summary>
        /// This is measured from the viewport's corners and refreshed in InitView and
        /// OnRectTransformDimensionsChange.
        /// </summary>
        private Vector2 viewportSize;
        /// <summary>
        /// This is the extent of only the visible block of items, padding included, as computed by
        /// CalcInViewItems. SetViewsSize gives itemPanel at least this size so its layout group has
        /// room for the visible subset.
        /// </summary>
        private Vector2 itemPreferredSizeAll;
        private ScrollRect scrollRect;
        private RectTransform viewport;
        private RectTransform content;
        /// <summary>
        /// This child of content holds only the in-view item views and carries the layout group.
        /// UpdateItems moves it by the offset of the first visible item, so the small block lines
        /// up where it would sit in the full list.
        /// </summary>
        private RectTransform itemPanel;
        private RectMask2D viewportMask;

        private LayoutGroup layoutGroup;
        /// <summary>
        /// This hidden instance exists only so OnCollectionChanged can call MeasureSize on it. It
        /// is never shown.
        /// </summary>
        private AY_GridItemViewBase typicalItemView;

        /// <summary>
        /// These are the ascending data indices inside the visible band, rebuilt from scratch by
        /// each CalcInViewItems call.
        /// </summary>
        private List<int> _inViewItemIndices = new List<int>();
        /// <summary>
        /// This is used by grids only. It is the subset of visible indices treated as fully
        /// visible, and it is compared with its previous contents to decide whether
        /// onFullInViewChanged fires.
        /// </summary>
        private List<int> _fullInViewItemIndices = new List<int>();
        /// <summary>
        /// These are the GridItems that match _inViewItemIndices as of the last rebuild.
        /// EqualsItems compares the two lists so that UpdateItems can skip work when the visible
        /// set has not changed.
        /// </summary>
        private List<GridItem> _inViewItems = new List<GridItem>();
        /// <summary>
        /// These are the grid dimensions of the visible block. The scrolling axis gets one more row
        /// or column than fits, to cover partially visible cells.
        /// </summary>
        private int _inViewRow;
        private int _inViewCol;
        private bool viewInited = false;
        /// <summary>
        /// This is the dirty flag. Setters and event handlers only raise it, and Update consumes it
        /// once per frame through UpdateNow.
        /// </summary>
        private bool requestUpdateItems = false;
        /// <summary>
        /// While this is set, OnScrollChagned ignores ScrollRect callbacks, so a programmatic
        /// target from ScrollTo is not overwritten before UpdateNow pushes it.
        /// </summary>
        private bool requestPosScrollRect = false;

        /// <summary>
        /// The defaults 0 and 1 classify as a vertical list.
        /// </summary>
        private int _layoutVertial = 0;
        private int _layoutHorizontal = 1;

        /// <summary>
        /// These names are sent with SendMessage, which also reaches non-public methods. Select and
        /// deselect use DontRequireReceiver; the commit message uses the default options, which
        /// require a receiver such as AY_GridItemViewBase.OnCommitData.
        /// </summary>
        private string itemSelectMethodName = "OnItemSelect";
        private string itemDeselectMethodName = "OnItemDeselect";
        private string itemCommitDataMethodName = "OnCommitData";

        private bool _allowMultipleSelection = false;
        private ListCollection<GridItem> _dataCollection = new ListCollection<GridItem>();
        /// <summary>
        /// These are kept in ascending order in multiple selection. Every change assigns a new
        /// array rather than editing this one.
        /// </summary>
        private int[] _selectedIndices = new int[0];
        /// <summary>
        /// When this is false, pointer-down neither changes the selection nor raises
        /// onItemPointerDown.
        /// </summary>
        public bool allowSelectOnPointerDown = true;

        private bool _interactable = true;

        private CanvasGroup _canvasGroup;
        private float _alpha = 1;
        #endregion

        #region Events
        [Serializable]
        public class GridViewItemEvent : UnityEvent<GridItem>
        {

        }

        [Serializable]
        public class GridViewEvent : UnityEvent<int>
        {

        }

        [Serializable]
        public class GridInViewEvent : UnityEvent<int[]>
        {

        }

        [SerializeField]
        public GridViewItemEvent onItemPointerClick = new GridViewItemEvent();

        [SerializeField]
        public GridViewItemEvent onItemPointerDown = new GridViewItemEvent();

        [NonSerialized]
        public GridViewItemEvent onItemPointerEnter = new GridViewItemEvent();

        [NonSerialized]
        public GridViewItemEvent onItemPointerExit = new GridViewItemEvent();

        /// <summary>
        /// This fires after the view is deactivated and before its GameObject is destroyed, while
        /// ItemToView can still find it.
        /// </summary>
        [NonSerialized]
        public GridViewItemEvent onItemRemoveFromView = new GridViewItemEvent();    // the item removed from view is still valid.

        /// <summary>
        /// This fires once per created view, after the view is registered and before the
        /// OnCommitData message, so listeners can already use ItemToView.
        /// </summary>
        public GridViewItemEvent onItemCommit = new GridViewItemEvent();

        /// <summary>
        /// The argument is selectedIndex, the lowest selected index or -1, not the whole selection.
        /// </summary>
        [SerializeField]
        public GridViewEvent onSelectChanged = new GridViewEvent();

        /// <summary>
        /// This is raised only by grid layouts, with the fully visible indices, and only when their
        /// membership changes.
        /// </summary>
        [NonSerialized]
        public GridInViewEvent onFullInViewChanged = new GridInViewEvent();
        #endregion

        #region Properties

        public Vector2 ContentSize
        {
            get
            {
                return contentSize;
            }
        }

        public Vector2 ViewportSize
        {
            get
            {
                return viewportSize;
            }
        }

        /// <summary>
        /// This returns the live list, which UpdateItems clears and refills in place.
        /// </summary>
        public List<GridItem> inViewItems
        {
            get
            {
                return _inViewItems;
            }
        }

        /// <summary>
        /// Mutations raise OnListChanged only when called through the ListCollection type. Its Add,
        /// Insert, Remove, RemoveAt and Clear hide the List&lt;T&gt; members, so calls through a
        /// List&lt;T&gt; or interface reference run the base methods silently.
        /// </summary>
        public ListCollection<GridItem> DataCollection
        {
            get
            {
                return _dataCollection;
            }
        }
        #endregion

        #region Public Methods
        #region Init Methods
        /// <summary>
        /// InitView is skipped on repeat calls through viewInited, but the OnCollectionChanged
        /// subscription is added on every call. Raising the flag makes the first Update build the
        /// views.
        /// </summary>
        public void Init()
        {
            InitView();
            _dataCollection.OnListChanged += OnCollectionChanged;
            requestUpdateItems = true;
        }

        // As to the default item,we can change it to any widget.
        private void CreateTyItemView() // Create Typical Item View
        {
            GameObject go;

            if (m_itemPrefab)
            {
                go = UnityEngine.Object.Instantiate(m_itemPrefab);
                AY_GameObjectUtils.SetParentAndAlign(go, content.gameObject);
                go.name = m_itemPrefab.name + "_typical";
            }
            else
            {
                go = CreateDefaultItemView(itemPanel.gameObject);
                go.name = "DefaultItem_typical";
            }

            typicalItemView = go.GetComponent<AY_GridItemViewBase>();
            if (typicalItemView == null)
            {
                typicalItemView = go.AddComponent<AY_GridItemViewDflt>();
            }
            go.SetActive(false);
        }

        /// <summary>
        /// The order matters. InitDefaultView must create the children before Find can locate them,
        /// itemPanel must exist before the typical view and layout group use it, and the layout
        /// properties are assigned last so ChangeLayout finds itemPanel ready.
        /// </summary>
        private void InitView()
        {
            if (!viewInited)
            {
                InitDefaultView(gameObject, m_HasScrollRect, m_maskType);

                viewport = transform.Find("Viewport") as RectTransform;
                content = transform.Find("Viewport/Content") as RectTransform;
                // Earlier siblings draw first, so moving the viewport to the front keeps any
                // scrollbars drawn on top of the items.
                viewport.SetAsFirstSibling();
                viewportMask = viewport.GetComponent<RectMask2D>();

                GameObject go = new GameObject("ItemPanel");
                itemPanel = go.AddComponent<RectTransform>();
                itemPanel.SetParent(content);
                SetContTransform(itemPanel);

                CreateTyItemView();

                Transform vTrans = transform.Find("Scrollbar Vertical");
                Transform hTrans = transform.Find("Scrollbar Horizontal");
                scrollRect = gameObject.GetComponent<ScrollRect>();
                if (scrollRect != null)
                {
                    // This starts the ScrollRect at the same normalized position the component
                    // assumes, so both begin in agreement.
                    scrollRect.normalizedPosition = normalizedPosition;
                    scrollRect.viewport = viewport;
                    scrollRect.content = content;
                    // One scroll step is scaled to one item pitch. With the defaults that is 42 +
                    // 10 = 52 units.
                    scrollRect.scrollSensitivity = m_itemSize.y + m_spacing.y;
                    if (vTrans != null)
                    {
                        scrollRect.verticalScrollbar = vTrans.GetComponent<Scrollbar>();
                    }
                    if (hTrans != null)
                    {
                        scrollRect.horizontalScrollbar = hTrans.GetComponent<Scrollbar>();
                    }

                    if (m_horizontalScroll == ScrollPolicy.Auto)
                    {
                        scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                    }
                    else if (m_horizontalScroll == ScrollPolicy.Show)
                    {
                        scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                    }

                    if (m_verticalScroll == ScrollPolicy.Auto)
                    {
                        scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                    }
                    else if (m_verticalScroll == ScrollPolicy.Show)
                    {
                        scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                    }

                    scrollRect.enabled = scrollEnabled;
                    // User scrolling reaches the component only through this listener, which
                    // records the position and marks the view dirty.
                    scrollRect.onValueChanged.AddListener(OnScrollChagned);
                }

                // The size is measured from the corners rather than read from sizeDelta, because
                // the viewport uses stretch anchors with sizeDelta zero.
                viewportSize = GetElementSize(viewport);

                // content size equal view size if layoutVertial set to -1 or 0
                contentSize = new Vector2(viewportSize.x, viewportSize.y);
                itemPreferredSizeAll = new Vector2(viewportSize.x, viewportSize.y);
                SetViewsSize();
                // Each setter runs ChangeLayout. If no layout group exists yet, the add coroutine
                // finishes synchronously inside StartCoroutine. For example, with serialized
                // values 3 and 0, the first call makes a one-column grid on the horizontal axis;
                // the second turns it into a vertical-axis grid with FixedRowCount 3 by updating
                // the existing GridLayoutGroup.
                layoutVertical = m_layoutVertical;
                layoutHorizontal = m_layoutHorizontal;
                viewInited = true;
            }
        }

        private void SetDefaultTransfrom(RectTransform transform)
        {
            transform.localScale = Vector3.one;
            transform.anchorMin = new Vector2(0f, 1f);
            transform.anchorMax = new Vector2(0f, 1f);
        }

        /// <summary>
        /// A top-left anchor and pivot make anchoredPosition measure from content's top-left
        /// corner, with y going negative downward. That matches the (offset, 0) and (0, -offset)
        /// values UpdateItems assigns.
        /// </summary>
        private void SetContTransform(RectTransform transform)
        {
            transform.localScale = Vector3.one;
            transform.anchorMin = new Vector2(0f, 1f);
            transform.anchorMax = new Vector2(0f, 1f);
            transform.pivot = new Vector2(0f, 1f);
            transform.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// GetLocalCorners fills bottom-left, top-left, top-right and bottom-right in that order.
        /// Width comes from corners 0 and 2, height from corners 0 and 1.
        /// </summary>
        private Vector2 GetElementSize(RectTransform transform)
        {
            Vector3[] rectPos = new Vector3[4];
            transform.GetLocalCorners(rectPos);
            return new Vector2(Mathf.Abs(rectPos[0].x - rectPos[2].x), Mathf.Abs(rectPos[0].y - rectPos[1].y));
        }

        // When viewportSize only contains one item then,then resize viewportSize as contentSize
        private void SetViewsSize()
        {
            if (viewInited)
            {
                var viewSize = new Vector2(viewportSize.x, viewportSize.y);
                if (IsGridLayout())
                {
                    if (itemPreferredSizeAll.x > viewSize.x)
                    {
                        viewSize.x = itemPreferredSizeAll.x;
                    }
                    if (itemPreferredSizeAll.y > viewSize.y)
                    {
                        viewSize.y = itemPreferredSizeAll.y;
                    }

                    if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                    {
                        content.sizeDelta = new Vector2(contentSize.x, contentSize.y);
                        itemPanel.sizeDelta = viewSize;
                    }
                    else
                    {
                        content.sizeDelta = new Vector2(contentSize.x, contentSize.y);
                        itemPanel.sizeDelta = viewSize;
                    }
                }
                else if (IsHorizontalLayout())
                {
                    content.sizeDelta = new Vector2(contentSize.x, viewportSize.y);
                    if (itemPreferredSizeAll.x > viewSize.x)
                    {
                        viewSize.x = itemPreferredSizeAll.x;
                    }

                    itemPanel.sizeDelta = viewSize;
                }
                else
                {
                    content.sizeDelta = new Vector2(viewportSize.x, contentSize.y);
                    if (itemPreferredSizeAll.y > viewSize.y)
                    {
                        viewSize.y = itemPreferredSizeAll.y;
                    }
                    itemPanel.sizeDelta = viewSize;
                }
            }
        }

        /// <summary>
        /// Combinations that match none of the three tests, such as 0,0 or 1,1, fall into the
        /// vertical-list else branches of ChangeLayout, CalcContentSize and CalcInViewItems.
        /// ScrollTo and GetItemNormalPosition, however, test this method directly.
        /// </summary>
        private bool IsVertialLayout()
        {
            return layoutVertical <= 0 && layoutHorizontal == 1;
        }

        private bool IsHorizontalLayout()
        {
            return layoutHorizontal <= 0 && layoutVertical == 1;
        }

        private bool IsGridLayout()
        {
            // Either count above 1 means a grid. Which count is fixed is decided by
            // GetGridStartAxis.
            return layoutHorizontal > 1 || layoutVertical > 1;
        }

        /// <summary>
        /// The vertical axis, with rows fixed at layoutVertical and filled top to bottom, is chosen
        /// only when layoutVertical &gt; 1 and layoutHorizontal &lt;= 0. Every other grid fills row
        /// by row with layoutHorizontal columns.
        /// </summary>
        private GridLayoutGroup.Axis GetGridStartAxis()
        {
            if (layoutVertical > 1 && layoutHorizontal <= 0)
            {
                return GridLayoutGroup.Axis.Vertical;
            }
            return GridLayoutGroup.Axis.Horizontal;
        }

        /// <summary>
        /// ChangeLayout removes a mismatched group with DestroyObject, which takes effect at the
        /// end of the frame. The loop therefore yields frame by frame until no LayoutGroup remains,
        /// then adds the new one and marks the view dirty.
        /// </summary>
        private IEnumerator AddHorizontalLayoutGroup()
        {
            // For obtaining right result,we must check whether the component has been removed.
            while (itemPanel.GetComponent<LayoutGroup>() != null)
            {
                yield return null;
            }

            HorizontalLayoutGroup hLayoutGroup = itemPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
            hLayoutGroup.spacing = m_spacing.x;
            hLayoutGroup.padding = m_padding;
            // Without force-expand, children keep their LayoutElement minimum sizes instead of
            // stretching to fill itemPanel.
            hLayoutGroup.childForceExpandWidth = false;
            hLayoutGroup.childForceExpandHeight = false;
            hLayoutGroup.childAlignment = m_itemAlignment;
            layoutGroup = hLayoutGroup;
            requestUpdateItems = true;
        }

        private IEnumerator AddVerticalLayoutGroup()
        {
            // For obtaining right result,we must check whether the component has been removed.
            while (itemPanel.GetComponent<LayoutGroup>() != null)
            {
                yield return null;
            }

            VerticalLayoutGroup vLayoutGroup = itemPanel.gameObject.AddComponent<VerticalLayoutGroup>();
            vLayoutGroup.spacing = m_spacing.y;
            vLayoutGroup.padding = m_padding;
            vLayoutGroup.childForceExpandWidth = false;
            vLayoutGroup.childForceExpandHeight = false;
            vLayoutGroup.childAlignment = m_itemAlignment;
            layoutGroup = vLayoutGroup;
            requestUpdateItems = true;
        }
        private IEnumerator AddGridLayoutGroup()
        {
            // For obtaining right result,we must check whether the component has been removed.
            while (itemPanel.GetComponent<LayoutGroup>() != null)
            {
                yield return null;
            }

            GridLayoutGroup gLayoutGroup = itemPanel.gameObject.AddComponent<GridLayoutGroup>();
            gLayoutGroup.spacing = m_spacing;
            gLayoutGroup.padding = m_padding;
            // The cell size is taken from m_itemSize only here. Later changes through itemSize or
            // InitItemSize do not reach an existing GridLayoutGroup.
            gLayoutGroup.cellSize = m_itemSize;
            gLayoutGroup.childAlignment = m_itemAlignment;
            SetGridLayoutConstraint(gLayoutGroup);
            layoutGroup = gLayoutGroup;
            requestUpdateItems = true;
        }

        /// <summary>
        /// For example, with layoutVertical 3 and layoutHorizontal 0 the group gets FixedRowCount
        /// 3, filling columns top to bottom. With layoutHorizontal 4 it gets FixedColumnCount 4,
        /// filling rows left to right.
        /// </summary>
        private void SetGridLayoutConstraint(GridLayoutGroup layoutGroup)
        {
            layoutGroup.startAxis = GetGridStartAxis();

            if (layoutGroup.startAxis == GridLayoutGroup.Axis.Vertical)
            {
                layoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                layoutGroup.constraintCount = layoutVertical;
            }
            else
            {
                layoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                layoutGroup.constraintCount = layoutHorizontal;
            }
        }
        #endregion

        // We have to call SetScrollRectEnabled every time item's size changed,
        // to avoid viewport masking out the `exceeded` part of item view.
        private void SetScrollRectEnabled()
        {

            if (viewInited && scrollRect != null)
            {
                scrollRect.enabled = scrollEnabled;

                if (contentSize.x <= viewportSize.x)
                {
                    scrollRect.horizontal = false;
                }
                else
                {
                    scrollRect.horizontal = true;
                }

                if (contentSize.y <= viewportSize.y)
                {
                    scrollRect.vertical = false;
                }
                else
                {
                    scrollRect.vertical = true;
                }
            }
        }


        #region Layout Change

        /// <summary>
        /// An existing group of the right type is kept. The grid path destroys a mismatched group
        /// with DestroyImmediate, so the grid group is added within this call. The list paths
        /// destroy with DestroyObject, and their coroutine waits a frame. A grid that stays a grid
        /// only has its constraint rewritten.
        /// </summary>
        private void ChangeLayout()
        {
            if (IsHorizontalLayout())
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is HorizontalLayoutGroup))
                    {
                        UnityEngine.Object.DestroyObject(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                {
                    StartCoroutine(AddHorizontalLayoutGroup());
                }
            }
            else if (IsGridLayout())
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is GridLayoutGroup))
                    {
                        UnityEngine.Object.DestroyImmediate(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                {
                    StartCoroutine(AddGridLayoutGroup());
                }
                else
                {
                    // Set up layout without removing component at first.
                    SetGridLayoutConstraint(layoutGroup as GridLayoutGroup);
                }
            }
            else
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is VerticalLayoutGroup))
                    {
                        UnityEngine.Object.DestroyObject(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                {
                    StartCoroutine(AddVerticalLayoutGroup());
                }
            }
        }

        /// <summary>
        /// This Unity message fires when this RectTransform's size changes. Before init, viewport
        /// is still null, so the message is ignored. Afterwards it re-measures, recomputes the
        /// extent and scroll axes, and marks the view dirty.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            if (viewInited)
            {
                viewportSize = GetElementSize(viewport);
                CalcContentSize();

                SetScrollRectEnabled();

                // recaculate in-view items and reconfig.
                requestUpdateItems = true;
            }
        }

        /// <summary>
        /// Every extent is count × (size + spacing) − spacing + padding. For example, a horizontal
        /// list of 5 items 160 wide with spacing 10 and no padding is 5 × 170 − 10 = 840. A
        /// 4-column grid of 10 items at 160x42 is 670 wide (at least the viewport width) and
        /// ceil(10/4) = 3 rows tall, 3 × 52 − 10 = 146.
        /// </summary>
        private void CalcContentSize()
        {
            if (IsHorizontalLayout())
            {
                contentSize.x = (m_itemSize.x + m_spacing.x) * _dataCollection.Count - m_spacing.x + m_padding.left + m_padding.right;
                contentSize.y = viewportSize.y;
            }
            else if (IsGridLayout())
            {
                if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                {
                    contentSize.y = (m_itemSize.y + m_spacing.y) * layoutVertical - m_spacing.y + m_padding.top + m_padding.bottom;
                    // The fixed axis is clamped up to the viewport, so the grid's fixed dimension
                    // never leaves the content smaller than the viewport.
                    contentSize.y = Mathf.Max(contentSize.y, viewportSize.y);
                    int _viewCol = Mathf.CeilToInt(_dataCollection.Count / (float)layoutVertical);
                    contentSize.x = (m_itemSize.x + m_spacing.x) * _viewCol - m_spacing.x + m_padding.left + m_padding.right;
                }
                else
                {
                    contentSize.x = (m_itemSize.x + m_spacing.x) * layoutHorizontal - m_spacing.x + m_padding.left + m_padding.right;
                    contentSize.x = Mathf.Max(contentSize.x, viewportSize.x);
                    int _viewRow = Mathf.CeilToInt(_dataCollection.Count / (float)layoutHorizontal);
                    contentSize.y = (m_itemSize.y + m_spacing.y) * _viewRow - m_spacing.y + m_padding.top + m_padding.bottom;
                }
            }
            else
            {
                contentSize.x = viewportSize.x;
                // With zero items this starts from −spacing plus padding. The item heights are
                // added next, either the measured ones or count × m_itemSize.y.
                contentSize.y = m_spacing.y * (_dataCollection.Count - 1) + m_padding.top + m_padding.bottom;

                if (m_UseMeasuredItemSize)
                {
                    foreach (Vector2 sz in itemsMeasuredSize)
                    {
                        contentSize.y += sz.y;
                    }
                }
                else
                {
                    // add up sizes of all items
                    contentSize.y += _dataCollection.Count * m_itemSize.y;
                }
            }
        }
        #endregion

        // Handle Committed Items change Events.
        private void OnCollectionChanged(ListChangedKind kind, ListChangedValue value)
        {
            if (kind == ListChangedKind.Remove)
            {
                // Update selection
                if (_selectedIndices.Length > 0)
                {
                    List<int> selectedIndices = new List<int>(_selectedIndices);
                    if (value.index <= selectedIndices[selectedIndices.Count - 1])
                    {
                        // k starts at the first selected index above the removed one. The loop
                        // below moves it to the removed entry's former slot when that entry was
                        // itself selected.
                        int k = selectedIndices.FindIndex(s => s > value.index);
                        if (selectedIndices.IndexOf(value.index) != -1)
                        {
                            // remove item selection
                            for (int i = 0; i < selectedIndices.Count; i++)
                            {
                                if (selectedIndices[i] >= value.index)
                                {
                                    if (selectedIndices[i] == value.index)
                                    {
                                        selectedIndices.RemoveAt(i);
                                    }
                                    k = i;
                                    break;
                                }
                            }
                        }
                        // update others
                        if (selectedIndices.Count > 0)
                        {
                            for (int i = k; i < selectedIndices.Count; i++)
                            {
                                selectedIndices[i] = selectedIndices[i] - 1;
                            }
                        }

                        _selectedIndices = selectedIndices.ToArray();
                        // This fires whenever indices shift, even if selectedIndex itself stays
                        // the same.
                        onSelectChanged.Invoke(selectedIndex);
                    }
                }

                if (m_UseMeasuredItemSize)
                {
                    // Remove resized size info synchronously.
                    itemsMeasuredSize.RemoveAt(value.index);
                }
            }
            else if (kind == ListChangedKind.Add || kind == ListChangedKind.Insert)
            {
                // Update selection
                if (_selectedIndices.Length > 0)
                {
                    List<int> selectedIndices = new List<int>(_selectedIndices);
                    // An append reports index Count − 1, which lies beyond every existing
                    // selection, so only a genuine Insert shifts anything. For example, inserting
                    // at 3 into [2,5] gives [2,6], and inserting at 5 also gives [2,6] because the
                    // old item 5 moves down.
                    if (value.index <= selectedIndices[selectedIndices.Count - 1])
                    {
                        int k = 0;
                        for (int i = 0; i < selectedIndices.Count; i++)
                        {
                            if (selectedIndices[i] >= value.index)
                            {
                                k = i;
                                break;
                            }
                        }
                        for (int i = k; i < selectedIndices.Count; i++)
                        {
                            selectedIndices[i] = selectedIndices[i] + 1;
                        }

                        _selectedIndices = selectedIndices.ToArray();
                        onSelectChanged.Invoke(selectedIndex);
                    }
                }

                if (m_UseMeasuredItemSize)
                {
                    // Add resized size info synchronously,using `typicalItem` to measure the size.
                    itemsMeasuredSize.Insert(value.index, typicalItemView.MeasureSize(value.data as GridItem));
                }
            }
            else if (kind == ListChangedKind.Clear)
            {
                // Clear delivers a null value, so this branch must not read value.
                if (_selectedIndices.Length > 0)
                {
                    _selectedIndices = new int[0];
                    onSelectChanged.Invoke(selectedIndex);
                }
                itemsMeasuredSize.Clear();
            }

            CalcContentSize();

            SetScrollRectEnabled();

            requestUpdateItems = true;
        }

        /// <summary>
        /// This converts a normalized position into a distance from the content's top-left, with y
        /// growing downward because ScrollRect's y = 1 means the top. For example, content 900
        /// tall, viewport 400 and normalized y 0.25 give 0.75 × 500 = 375. When the content is
        /// smaller than the viewport, the clamp yields 0.
        /// </summary>
        private Vector2 CalcScrollPostion(Vector2 normalizedPos)
        {
            Vector2 scrollPos = Vector2.zero;
            scrollPos.x = normalizedPos.x * (contentSize.x - viewportSize.x);
            scrollPos.y = (1 - normalizedPos.y) * (contentSize.y - viewportSize.y);

            // limit scrollpos inrange
            scrollPos.x = Mathf.Max(0, Mathf.Min(contentSize.x - viewportSize.x, scrollPos.x));
            scrollPos.y = Mathf.Max(0, Mathf.Min(contentSize.y - viewportSize.y, scrollPos.y));
            return scrollPos;
        }

        /// <summary>
        /// Called when scrollRect changed.
        /// </summary>
        /// <param name="normalizedPos"></param>
        private void OnScrollChagned(Vector2 normalizedPos)
        {
            if (requestPosScrollRect)
            {
                return;
            }
            if (normalizedPosition.Equals(normalizedPos))
            {
                return;
            }
            normalizedPosition = normalizedPos;
            requestUpdateItems = true;
        }

        private GameObject CreateDefaultItemView(GameObject parent)
        {
            GameObject prefab = AY_UIAssets.GetGridViewItem();
            GameObject go = UnityEngine.Object.Instantiate(prefab);

            AY_GameObjectUtils.SetParentAndAlign(go, parent);
            return go;
        }
        #region Update Cache Methods
        /// <summary>
        /// Whether the array equals and the `items` sorted by itemIndex.
        /// </summary>
        /// <param name="indices"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool EqualsItems(List<int> indices, List<GridItem> items)
        {
            if (indices == null && items != null) { return false; }
            if (indices != null && items == null) { return false; }
            if (indices.Count != items.Count) { return false; }

            for (int k = 0; k < indices.Count; k++)
            {
                if (indices[k] != items[k].itemIndex) { return false; }
            }
            return true;
        }

        /// <summary>
        /// This is an order-insensitive membership test on lists of equal length. It decides
        /// whether onFullInViewChanged fires.
        /// </summary>
        private bool EqualsListInt(List<int> a, List<int> b)
        {
            if (a.Count != b.Count) { return false; }

            for (int i = a.Count - 1; i >= 0; i--)
            {
                if (b.IndexOf(a[i]) < 0) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Fills _inViewItemIndices for the current scroll position and sets itemPreferredSizeAll
        /// to the size of that visible block, for SetViewsSize and the panel offset.
        /// </summary>
        private void CalcInViewItems()
        {
            _inViewItemIndices.Clear();

            Vector2 scrollPos = CalcScrollPostion(normalizedPosition);

            if (IsHorizontalLayout())
            {
                float itemPos = m_padding.left;
                for (int i = 0; i < _dataCollection.Count; i++)
                {
                    // This local, named itemSize, holds the item's far edge, not its size. An item
                    // is kept when its far edge passes the scroll start and its near edge is
                    // within the viewport. The loop stops at the first item beyond the viewport.
                    // For example, with width 160, spacing 10, scroll 200 and viewport 400, items
                    // 1 to 3 are kept.
                    var itemSize = itemPos + m_itemSize.x;

                    if (itemSize > scrollPos.x)
                    {
                        if (itemPos <= scrollPos.x + viewportSize.x)
                        {
                            _inViewItemIndices.Add(i);
                        }
                        else
                        {
                            break;
                        }
                    }

                    itemPos += m_itemSize.x + m_spacing.x;
                }
                itemPreferredSizeAll.y = m_itemSize.y;
                itemPreferredSizeAll.x = m_padding.left + m_padding.right + _inViewItemIndices.Count * (m_itemSize.x + m_spacing.x) - m_spacing.x;
            }
            else if (IsGridLayout())
            {
                int begIdx;
                int endIdx;

                if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                {
                    _inViewRow = layoutVertical;
                    // For example, with a viewport 500 wide, items 160 wide and spacing 10,
                    // ceil(510/170) = 3, plus 1 gives 4 columns. With 3 rows that is 12 slots.
                    // Scroll x = 400 gives floor(400/170) = 2, so begIdx = 6.
                    _inViewCol = Mathf.CeilToInt((viewportSize.x + m_spacing.x) / (m_itemSize.x + m_spacing.x)) + 1;
                    endIdx = _inViewRow * _inViewCol;
                    begIdx = Mathf.FloorToInt(scrollPos.x / (m_itemSize.x + m_spacing.x)) * _inViewRow;
                }
                else
                {
                    _inViewCol = layoutHorizontal;
                    _inViewRow = Mathf.CeilToInt((viewportSize.y + m_spacing.y) / (m_itemSize.y + m_spacing.y)) + 1;
                    endIdx = _inViewRow * _inViewCol;
                    begIdx = Mathf.FloorToInt(scrollPos.y / (m_itemSize.y + m_spacing.y)) * _inViewCol;
                }

                itemPreferredSizeAll.x = m_padding.left + m_padding.right + _inViewCol * (m_itemSize.x + m_spacing.x) - m_spacing.x;
                itemPreferredSizeAll.y = m_padding.top + m_padding.bottom + _inViewRow * (m_itemSize.y + m_spacing.y) - m_spacing.y;

                begIdx = Mathf.Max(0, begIdx);
                // The visible range is truncated to the data. For example, with 10 items, begIdx 6
                // and 12 slots, endIdx becomes 4, giving indices 6 to 9. If begIdx is at or beyond
                // Count, endIdx is zero or negative and no index is added.
                if (endIdx + begIdx > _dataCollection.Count)
                {
                    endIdx = _dataCollection.Count - begIdx;
                }

                for (int i = begIdx; i < endIdx + begIdx; i++)
                {
                    _inViewItemIndices.Add(i);
                }
            }
            else
            {
                float itemPos = m_padding.top;
                for (int i = 0; i < _dataCollection.Count; i++)
                {
                    float itemSize;

                    if (m_UseMeasuredItemSize)
                    {
                        itemSize = itemPos + itemsMeasuredSize[i].y;
                    }
                    else
                    {
                        itemSize = itemPos + m_itemSize.y;
                    }

                    if (itemSize > scrollPos.y)
                    {
                        // m_itemsOverflow.y extends the band below the viewport, so items just
                        // under the bottom edge are created before they scroll in.
                        if (itemPos <= scrollPos.y + viewportSize.y + m_itemsOverflow.y)
                        {
                            _inViewItemIndices.Add(i);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (m_UseMeasuredItemSize)
                    {
                        itemPos += itemsMeasuredSize[i].y + m_spacing.y;
                    }
                    else
                    {
                        itemPos += m_itemSize.y + m_spacing.y;
                    }
                }

                itemPreferredSizeAll.x = m_itemSize.x;
                // With no visible items the count − 1 term leaves −spacing plus padding.
                itemPreferredSizeAll.y = m_padding.top + m_padding.bottom + (_inViewItemIndices.Count - 1) * m_spacing.y;
                if (m_UseMeasuredItemSize)
                {
                    foreach (int k in _inViewItemIndices)
                    {
                        itemPreferredSizeAll.y += itemsMeasuredSize[k].y;
                    }
                }
                else
                {
                    itemPreferredSizeAll.y += _inViewItemIndices.Count * m_itemSize.y;
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns null for items that have no live view, either because they are out of view or
        /// not in this collection.
        /// </summary>
        public AY_GridItemViewBase ItemToView(GridItem item)
        {
            if (inViewItemObjectDict.ContainsKey(item))
            {
                return inViewItemObjectDict[item].GetComponent<AY_GridItemViewBase>();
            }
            return null;
        }
        /// <summary>
        /// Returns null for an index outside the collection. Otherwise it instantiates under
        /// itemPanel, registers the view, binds the item and wires the pointer handlers.
        /// </summary>
        private AY_GridItemViewBase CreateItemView(int itemIndex)
        {
            AY_GridItemViewBase itemView = null;

            if (itemIndex < 0 || itemIndex > _dataCollection.Count - 1)
            {
                return itemView;
            }

            // using default view,since prefab not found.
            GameObject go = null;
            if (m_itemPrefab)
            {
                go = UnityEngine.Object.Instantiate(m_itemPrefab);
                AY_GameObjectUtils.SetParentAndAlign(go, itemPanel.gameObject);
                go.name = m_itemPrefab.name + "_" + _dataCollection[itemIndex].caption;
            }
            else
            {
                go = CreateDefaultItemView(itemPanel.gameObject);
                go.name = "DefaultItem_" + _dataCollection[itemIndex].caption;
            }

            // The min sizes are added only when the object has no ILayoutElement at all. A root
            // with an Image or Text already implements ILayoutElement and keeps its own preferred
            // size.
            ILayoutElement element = go.GetComponent<ILayoutElement>();
            if (element == null)
            {
                element = go.AddComponent<LayoutElement>();
                (element as LayoutElement).minWidth = m_itemSize.x;
                (element as LayoutElement).minHeight = m_itemSize.y;
            }

            GridItem item = _dataCollection[itemIndex];

            itemView = go.GetComponent<AY_GridItemViewBase>();
            if (itemView == null)
            {
                itemView = go.AddComponent<AY_GridItemViewDflt>();
            }

            // add item to inViewObjectDicts
            inViewItemObjectDict[item] = itemView;

            // Set item args  param named 'itemView' for internal use.
            Hashtable tb = item.args as Hashtable;
            // Any args value that is not a Hashtable, including a non-null object of another type,
            // is replaced with a new Hashtable through the setter, which raises
            // OnPropertyChanged("args").
            if (tb == null)
            {
                item.args = new Hashtable();
                tb = item.args as Hashtable;
            }
            // This writes straight to the table, so OnArgsPropertyChanged is not raised for this
            // key.
            tb["itemView"] = itemView;

            // These listeners are added once per created view. UpdateItems removes them before
            // destroying the view.
            itemView.onPointerClick.AddListener(ItemPointerClickHandler);
            itemView.onPointerDown.AddListener(ItemPointerDownHandler);
            itemView.onPointerEnter.AddListener(ItemPointerEnterHandler);
            itemView.onPointerExit.AddListener(ItemPointerExitHandler);

            onItemCommit.Invoke(item);
            // SendMessage reaches every component on the GameObject.
            // AY_GridItemViewBase.OnCommitData stores the item and subscribes to its property
            // changes.
            go.SendMessage(itemCommitDataMethodName, item);
            return itemView;
        }

        /// <summary>
        /// Every live view gets either the select or the deselect message, so each rebuild also
        /// resets the appearance of views outside the selection.
        /// </summary>
        private void UpdateSelection()
        {
            List<int> selectedIndices = new List<int>(_selectedIndices);
            // update item's appearance according to indexes in selectedIndex,
            // and reset other item's appearance
            foreach (KeyValuePair<GridItem, AY_GridItemViewBase> item in inViewItemObjectDict)
            {
                if (selectedIndices.IndexOf(item.Key.itemIndex) != -1)
                {
                    item.Value.SendMessage(itemSelectMethodName, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    item.Value.SendMessage(itemDeselectMethodName, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Update view's items
        /// </summary>
        private void UpdateItems()
        {
            CalcInViewItems();

            SetViewsSize();

            if (!EqualsItems(_inViewItemIndices, _inViewItems))
            {
                int i, n;

                // record items that not found in new generated inViewItems
                List<int> newInViewItems = new List<int>();
                List<GridItem> deleteItems = new List<GridItem>();

                // Keys to delete are gathered first, because a dictionary cannot be modified while
                // it is being enumerated.
                foreach (KeyValuePair<GridItem, AY_GridItemViewBase> item in inViewItemObjectDict)
                {
                    if (_inViewItemIndices.IndexOf(item.Key.itemIndex) < 0)
                    {
                        deleteItems.Add(item.Key);
                    }
                }

                // remove item views that are not in _inViewIndices.
                AY_GridItemViewBase itemView;
                foreach (GridItem item in deleteItems)
                {
                    itemView = inViewItemObjectDict[item].GetComponent<AY_GridItemViewBase>();
                    itemView.onPointerClick.RemoveListener(ItemPointerClickHandler);
                    itemView.onPointerDown.RemoveListener(ItemPointerDownHandler);
                    itemView.onPointerEnter.RemoveListener(ItemPointerEnterHandler);
                    itemView.onPointerExit.RemoveListener(ItemPointerExitHandler);

                    itemView.gameObject.SetActive(false);
                    onItemRemoveFromView.Invoke(item);
                    UnityEngine.Object.DestroyObject(inViewItemObjectDict[item].gameObject);
                    inViewItemObjectDict.Remove(item);
                }

                // find items that needs to be added to view.
                n = _inViewItemIndices.Count;
                for (i = 0; i < n; i++)
                {
                    itemView = ItemToView(_dataCollection[_inViewItemIndices[i]]);
                    if (itemView == null)
                    {
                        newInViewItems.Add(_inViewItemIndices[i]);
                    }
                }

                // create view for items that added to view.
                n = newInViewItems.Count;
                for (i = 0; i < n; i++)
                {
                    // Each index here was just confirmed absent from the dictionary and lies
                    // inside the collection, so CreateItemView returns a view.
                    itemView = CreateItemView(newInViewItems[i]).GetComponent<AY_GridItemViewBase>();
                }

                // Update `siblingindex` for items which are in view.
                n = _inViewItemIndices.Count;
                for (i = 0; i < n; i++)
                {
                    itemView = ItemToView(_dataCollection[_inViewItemIndices[i]]);
                    // Sibling order becomes data order, so the layout group places visible items
                    // in index order, whether they are new or reused.
                    itemView.transform.SetSiblingIndex(i);
                }

                // collect first inview item's position,then calculate itemPanel's anchoredPosition.
                if (_inViewItemIndices.Count > 0)
                {
                    float offset;
                    int _firstInviewItemIndex = _inViewItemIndices[0];

                    if (IsHorizontalLayout())
                    {
                        offset = _firstInviewItemIndex == 0 ? 0 : _firstInviewItemIndex * (m_itemSize.x + m_spacing.x);
                        itemPanel.anchoredPosition = new Vector2(offset, 0);
                    }
                    else if (IsGridLayout())
                    {
                        if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                        {
                            offset = _firstInviewItemIndex == 0 ? 0 : (_firstInviewItemIndex / layoutVertical) * (m_itemSize.x + m_spacing.x);
                            itemPanel.anchoredPosition = new Vector2(offset, 0);
                        }
                        else
                        {
                            offset = _firstInviewItemIndex == 0 ? 0 : (_firstInviewItemIndex / layoutHorizontal) * (m_itemSize.y + m_spacing.y);
                            itemPanel.anchoredPosition = new Vector2(0, -offset);
                        }
                    }
                    else
                    {
                        offset = 0;
                        if (_firstInviewItemIndex > 0)
                        {
                            if (m_UseMeasuredItemSize)
                            {
                                for (i = 0; i < _firstInviewItemIndex; i++)
                                {
                                    offset += itemsMeasuredSize[i].y + m_spacing.y;
                                }

                            }
                            else
                            {
                                offset = _firstInviewItemIndex * (m_itemSize.y + m_spacing.y);
                            }
                        }
                        itemPanel.anchoredPosition = new Vector2(0, -offset);
                    }
                }

                _inViewItems.Clear();
                foreach (int index in _inViewItemIndices)
                {
                    _inViewItems.Add(_dataCollection[index]);
                }

                UpdateSelection();
            }

            // Check for full in view indices changed....
            if (IsGridLayout())
            {
                Vector2 scrollPos = CalcScrollPostion(normalizedPosition);
                if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                {
                    List<int> lastRefIndices = new List<int>(_fullInViewItemIndices);
                    _fullInViewItemIndices.Clear();
                    _fullInViewItemIndices.AddRange(_inViewItemIndices);

                    // Here we must kown that if has you scrolled over 1 column of items or not,
                    // if so,then the remnant inview-index lists will not be changed.
                    int scrolledCols = Mathf.Max(0, Mathf.FloorToInt((scrollPos.x - itemPanel.anchoredPosition.x) / itemSize.x));
                    int colsToRemove = 2 - scrolledCols;  // count of colums to remove.

                    // Remove the columns that not full inview.
                    int fIndicesNums = (_inViewCol - colsToRemove) * _inViewRow; // The maximum number of inview-indices list can handle.
                    if (_fullInViewItemIndices.Count > fIndicesNums)
                    {
                        _fullInViewItemIndices.RemoveRange(fIndicesNums, _fullInViewItemIndices.Count - fIndicesNums);
                    }
                    _fullInViewItemIndices.RemoveRange(0, Mathf.Min(scrolledCols * _inViewRow, _fullInViewItemIndices.Count));

                    if (EqualsListInt(lastRefIndices, _fullInViewItemIndices) == false)
                    {
                        onFullInViewChanged.Invoke(_fullInViewItemIndices.ToArray());
                    }
                }
                else
                {
                    List<int> lastRefIndices = new List<int>(_fullInViewItemIndices);
                    _fullInViewItemIndices.Clear();
                    _fullInViewItemIndices.AddRange(_inViewItemIndices);

                    // For example, a viewport 400 tall with item height 42 and spacing 10 gives
                    // ceil(410/52) + 1 = 9 rows. With 4 columns, (9 − 2) × 4 = 28 indices are
                    // kept.
                    int fIndicesNums = (_inViewRow - 2) * _inViewCol; // The maximum number of inview-indices list can handle.
                    if (_fullInViewItemIndices.Count > fIndicesNums)
                    {
                        // Remove the last irregular row.
                        _fullInViewItemIndices.RemoveRange(fIndicesNums, _fullInViewItemIndices.Count - fIndicesNums);
                    }
                    // anchoredPosition.y is minus the panel offset, so the sum is how far the view
                    // has scrolled into the first row. For example, a scroll of 120 against a
                    // panel at −104 gives 16, which exceeds 10.1, so the first row of 4 is
                    // dropped.
                    if (scrollPos.y + itemPanel.anchoredPosition.y > 0.1f + m_spacing.y)
                    {
                        // Remove an irregular row from the begining if you scrolled the whole `row` item out of view.
                        _fullInViewItemIndices.RemoveRange(0, _inViewCol);  //0.1f added for offset.
                    }

                    if (EqualsListInt(lastRefIndices, _fullInViewItemIndices) == false)
                    {
                        onFullInViewChanged.Invoke(_fullInViewItemIndices.ToArray());
                    }
                }
            }
        }

        #region Item Event Handlers
        /// <summary>
        /// In multiple selection a press toggles the item. In single selection it always selects,
        /// and pressing the selected item changes nothing. onItemPointerDown fires after the
        /// selection has been updated.
        /// </summary>
        private void ItemPointerDownHandler(PointerEventData evtData, GridItem item)
        {
            if (allowSelectOnPointerDown)
            {
                if (allowMultipleSelection)
                {
                    if (ItemInSelection(item))
                    {
                        DeselectItem(item);
                    }
                    else
                    {
                        SelectItem(item);
                    }
                }
                else
                {
                    SelectItem(item);
                }
                onItemPointerDown.Invoke(item);
            }
        }

        private void ItemPointerClickHandler(PointerEventData evtData, GridItem item)
        {
            onItemPointerClick.Invoke(item);
        }

        private void ItemPointerEnterHandler(PointerEventData evtData, GridItem item)
        {
            onItemPointerEnter.Invoke(item);
        }

        private void ItemPointerExitHandler(PointerEventData evtData, GridItem item)
        {
            onItemPointerExit.Invoke(item);
        }
        #endregion

        #region UpdateCall
        /// <summary>
        /// Views are rebuilt before the animation queues are processed, so views created this frame
        /// are already there when PlayItemsEnterAnim runs.
        /// </summary>
        private void Update()
        {
            if (requestUpdateItems)
            {
                UpdateNow();
            }

            UpdateItemsAnim();

            activeTime += Time.deltaTime;
        }

        /// <summary>
        /// Public so callers can rebuild synchronously instead of waiting a frame. The dirty flag
        /// is cleared first. A pending programmatic position is applied after the rebuild, and its
        /// flag is cleared only after the push into the ScrollRect.
        /// </summary>
        public void UpdateNow()
        {
            requestUpdateItems = false;
            UpdateItems();
            if (requestPosScrollRect)
            {
                SetScrollRectEnabled();
                scrollRect.normalizedPosition = normalizedPosition;
                requestPosScrollRect = false;
            }
        }
        #endregion

        #region Collections
        /// <summary>
        /// This is the live list, rewritten on every CalcInViewItems call.
        /// </summary>
        public List<int> inViewItemIndices
        {
            get
            {
                return _inViewItemIndices;
            }
        }
        #endregion

        #region Layout Setter/Getter
        /// <summary>
        /// Every assignment runs ChangeLayout, even when the value is unchanged. The content size
        /// is recalculated only at the next collection or dimension change.
        /// </summary>
        public int layoutVertical
        {
            get
            {
                return _layoutVertial;
            }
            set
            {
                _layoutVertial = value;
                ChangeLayout();
            }
        }

        public int layoutHorizontal
        {
            get
            {
                return _layoutHorizontal;
            }
            set
            {
                _layoutHorizontal = value;
                ChangeLayout();
            }
        }
        #endregion

        #region Selection Setter/Getter
        /// <summary>
        /// Because the indices are sorted in multiple selection, this is the lowest selected index,
        /// or −1 when nothing is selected.
        /// </summary>
        public int selectedIndex
        {
            get
            {
                return _selectedIndices.Length > 0 ? _selectedIndices[0] : -1;
            }
        }
        public GridItem selectedItem
        {
            get
            {
                return GetItem(selectedIndex);
            }
        }

        /// <summary>
        /// Returned sorted indices.
        /// </summary>
        /// <value></value>
        public int[] selectedIndices
        {
            get
            {
                return _selectedIndices;
            }
        }

        /// <summary>
        /// Returned items ordered.
        /// </summary>
        /// <value></value>
        public GridItem[] selectedItems
        {
            get
            {
                // GetItem yields null for an index outside the collection.
                GridItem[] items = new GridItem[_selectedIndices.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = GetItem(_selectedIndices[i]);
                }
                return items;
            }
        }

        /// <summary>
        /// Only allow one item when it's set to `false`,and all of the items will generally be deselected except the first 
        /// item which is in `selectedIndices`.
        /// Default is `false`
        /// </summary>
        public bool allowMultipleSelection
        {
            get
            {
                return _allowMultipleSelection;
            }
            // When this is turned off, only the lowest selected index survives. For example,
            // [2,5,7] deselects items 5 and 7 one at a time, each raising onSelectChanged, and
            // leaves [2]. The items are collected first because DeselectItem replaces
            // _selectedIndices on each call.
            set
            {
                _allowMultipleSelection = value;
                if (value == false)
                {
                    if (_selectedIndices.Length > 0)
                    {
                        List<GridItem> items = new List<GridItem>();
                        if (_selectedIndices.Length > 1)
                        {
                            for (int i = 1; i < _selectedIndices.Length; i++)
                            {
                                items.Add(_dataCollection[_selectedIndices[i]]);
                            }
                            for (int i = 0; i < items.Count; i++)
                            {
                                DeselectItem(items[i]);
                            }
                        }
                        _selectedIndices = new int[] { _selectedIndices[0] };
                    }
                }
            }
        }

        /// <summary>
        /// Out-of-range and already-selected indices are ignored. Multiple selection inserts the
        /// index and re-sorts, so selecting 5 in [2,7] gives [2,5,7]. Single selection replaces the
        /// whole array. The selection event fires after the views are updated.
        /// </summary>
        public void SelectItem(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= _dataCollection.Count)
            {
                return;
            }

            // Do nothing if item it has been selected.
            if (ItemInSelection(_dataCollection[itemIndex]))
            {
                return;
            }

            List<int> selectedIndices = new List<int>(_selectedIndices);
            // if allowMultipleSelection is disabled,then
            // only allow a single item selected.
            if (allowMultipleSelection)
            {
                selectedIndices = new List<int>(_selectedIndices);
                selectedIndices.Add(itemIndex);
                selectedIndices.Sort();
                _selectedIndices = selectedIndices.ToArray();
            }
            else
            {
                _selectedIndices = new int[] { itemIndex };
            }
            UpdateSelection();
            onSelectChanged.Invoke(selectedIndex);
        }

        /// <summary>
        /// An item not in this collection maps to −1, which the range check rejects.
        /// </summary>
        public void SelectItem(GridItem item)
        {
            SelectItem(ItemIndexOf(item));
        }

        /// <summary>
        /// Out-of-range and unselected indices are ignored; otherwise the index is removed, the
        /// views are refreshed and the event fires.
        /// </summary>
        public void DeselectItem(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= _dataCollection.Count)
            {
                return;
            }
            // Do nothing if item has not been selected.
            if (ItemInSelection(_dataCollection[itemIndex]) == false)
            {
                return;
            }

            List<int> selectedIndices = new List<int>(_selectedIndices);
            selectedIndices.Remove(itemIndex);
            _selectedIndices = selectedIndices.ToArray();
            UpdateSelection();
            onSelectChanged.Invoke(selectedIndex);
        }

        public void DeselectItem(GridItem item)
        {
            DeselectItem(ItemIndexOf(item));
        }

        /// <summary>
        /// A foreign item maps to −1, which is never in the selection, so the result is false.
        /// </summary>
        public bool ItemInSelection(GridItem item)
        {
            List<int> selectedIndices = new List<int>(_selectedIndices);
            return selectedIndices.IndexOf(ItemIndexOf(item)) == -1 ? false : true;
        }
        #endregion

        #region Scroll To
        /// <summary>
        /// Get itemIndexer's normalizedPostion
        /// </summary>
        /// <param name="itemIndex"></param>
        public Vector2 GetItemNormalPosition(int itemIndex)
        {
            itemIndex = Mathf.Max(0, Mathf.Min(itemCount - 1, itemIndex));
            Vector2 normalPos = Vector2.one;
            Vector2 itempos = Vector2.zero;
            if (IsVertialLayout())
            {
                // calc itempos
                if (m_UseMeasuredItemSize)
                {
                    for (int i = 0; i < itemIndex; i++)
                    {
                        itempos.y += itemsMeasuredSize[i].y + m_spacing.y;
                    }
                }
                else
                {
                    itempos.y = itemIndex * (m_itemSize.y + m_spacing.y) -
                        m_spacing.y +
                        m_padding.top;

                }
                normalPos.y = 1 - itempos.y / (contentSize.y - viewportSize.y);
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1, normalPos.y));
            }
            return normalPos;
        }
        /// <summary>
        /// Scroll on the right view contardinate
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="isShowTitle"> true On the tittle </param>
        /// <param name="deviation"></param>
        public void ScrollTo(int itemIndex, bool isShowTitle = false, int deviation = 0)
        {
            // itemIndex is not in range,then scrollTo the nearest one.
            itemIndex = Mathf.Max(0, Mathf.Min(itemCount - 1, itemIndex));

            Vector2 normalPos = Vector2.one;
            Vector2 itempos = Vector2.zero;

            if (IsVertialLayout())
            {
                // calc itempos
                if (m_UseMeasuredItemSize)
                {
                    for (int i = 0; i < itemIndex; i++)
                    {
                        itempos.y += itemsMeasuredSize[i].y + m_spacing.y;
                    }
                }
                else
                {
                    itempos.y = itemIndex * (m_itemSize.y + m_spacing.y) -
                        m_spacing.y +
                        m_padding.top;

                }

                // is on top
                if (isShowTitle && itemIndex == 0)
                {
                    itempos.y -= m_padding.top;
                }
                else
                {
                    itempos.y -= deviation;
                }


                normalPos.y = 1 - itempos.y / (contentSize.y - viewportSize.y);
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1, normalPos.y));
            }
            else if (IsHorizontalLayout())
            {
                // The x target is the item's column offset over the scrollable width, clamped to
                // the range 0 to 1.
                normalPos.x = itemIndex * (m_itemSize.x + m_spacing.x) / (contentSize.x - viewportSize.x);
                normalPos.x = Mathf.Max(-0f, Mathf.Min(1, normalPos.x));
            }
            else if (IsGridLayout())
            {
                // ItemLayoutIndexOf returns {column, row}, so offset[0] drives x and offset[1]
                // drives y.
                int[] offset = ItemLayoutIndexOf(itemIndex);
                normalPos.x = offset[0] * (m_itemSize.x + m_spacing.x) / (contentSize.x - viewportSize.x);
                normalPos.y = 1 - offset[1] * (m_itemSize.y + m_spacing.y) / (contentSize.y - viewportSize.y);

                normalPos.x = Mathf.Max(-0f, Mathf.Min(1, normalPos.x));
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1, normalPos.y));
            }

            normalizedPosition = normalPos;
            requestPosScrollRect = true;

            requestUpdateItems = true;
        }

        /// <summary>
        /// The current normalizedPosition is pushed into the ScrollRect again on the next update,
        /// and the views are rebuilt.
        /// </summary>
        public void SetUpdateState()
        {
            requestPosScrollRect = true;
            requestUpdateItems = true;
        }

        /// <summary>
        /// This reads the ScrollRect directly, so it can differ from normalizedPosition while a
        /// ScrollTo is still pending.
        /// </summary>
        public Vector2 GetScrollRectPos()// Output contentPos
        {
            return scrollRect.normalizedPosition;
        }

        public void ScrollTo(GridItem item)
        {
            ScrollTo(ItemIndexOf(item));
        }
        #endregion  //Scroll To
        /// <summary>
        /// Bounce back to top
        /// </summary>
        public void ScrollToZero()
        {
            Vector2 startPos = scrollRect.normalizedPosition;
            DOTween.To((float value) =>
            {
                scrollRect.normalizedPosition = new Vector2(startPos.x, value);
            }, startPos.y, 1, 0.2f);
        }

        #region add|remove|query item methods
        /// <summary>
        /// The owner must be set because itemIndex, rowIndex, colIndex, selected and gameObject all
        /// resolve through it.
        /// </summary>
        private GridItem GenerateGridItem(string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
        {
            GridItem item = new GridItem();
            item.owner = this;
            item.caption = caption;
            item.icon = icon;
            item.desc = desc;
            item.interactable = interactable;
            item.args = args;
            return item;
        }
        public GridItem GetItem(int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < _dataCollection.Count)
            {
                return _dataCollection[itemIndex];
            }
            return null;
        }

        /// <summary>
        /// Goes through ListCollection.Add, so OnCollectionChanged runs synchronously: measured
        /// size, content size and the dirty flag.
        /// </summary>
        public GridItem AddItem(string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
        {
            GridItem item = GenerateGridItem(caption, icon, desc, interactable, args);
            _dataCollection.Add(item);
            return item;
        }
        /// <summary>
        /// Goes through Insert, so selected indices at or after index shift by one.
        /// </summary>
        public GridItem AddItem(int index, string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
        {
            GridItem item = GenerateGridItem(caption, icon, desc, interactable, args);
            _dataCollection.Insert(index, item);
            return item;
        }
        public GridItem UpdateItem(string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
        {
            GridItem item = GenerateGridItem(caption, icon, desc, interactable, args);
            return item;
        }
        public GridItem UpdateItem(int index, string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
        {
            GridItem item = GenerateGridItem(caption, icon, desc, interactable, args);
            return item;
        }

        /// <summary>
        /// An item not in the collection is ignored.
        /// </summary>
        public void RemoveItem(GridItem item)
        {
            _dataCollection.Remove(item);
        }

        /// <summary>
        /// An index outside the collection throws from the list indexer before any event is raised.
        /// </summary>
        public void RemoveItem(int index)
        {
            _dataCollection.RemoveAt(index);
        }

        public int ItemIndexOf(GridItem item)
        {
            return _dataCollection.IndexOf(item);
        }

        public int itemCount
        {
            get
            {
                return _dataCollection.Count;
            }
        }

        /// <summary>
        /// The result is {column, row}, column first. For example, index 7 in a vertical-axis grid
        /// of 3 rows gives row 1, column 2, so {2,1}. In a 4-column grid it gives row 1, column 3,
        /// so {3,1}. An index outside the collection gives {−1,−1}.
        /// </summary>
        public int[] ItemLayoutIndexOf(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex > itemCount - 1)
            {
                return new int[] { -1, -1 };
            }
            int rowIndex, colIndex;

            if (IsHorizontalLayout())
            {
                rowIndex = 0;
                colIndex = itemIndex;
            }
            else if (IsGridLayout())
            {
                if (GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
                {
                    rowIndex = itemIndex % layoutVertical;
                    colIndex = Mathf.FloorToInt(itemIndex / (float)layoutVertical);
                }
                else
                {
                    rowIndex = Mathf.FloorToInt(itemIndex / (float)layoutHorizontal);
                    colIndex = itemIndex % layoutHorizontal;
                }
            }
            else
            {
                rowIndex = itemIndex;
                colIndex = 0;
            }
            return new int[] { colIndex, rowIndex };
        }

        public int[] ItemLayoutIndexOf(GridItem item)
        {
            return ItemLayoutIndexOf(ItemIndexOf(item));
        }
        #endregion

        #region Animation
        public bool autoItemEnterAnim
        {
            get
            {
                return m_AnimParam.autoItemEnterAnim;
            }
            set
            {
                m_AnimParam.autoItemEnterAnim = value;
            }
        }
        #endregion

        #region Operation
        /// <summary>
        /// Toggles interaction and raycast blocking for the whole view through its CanvasGroup,
        /// which is created on first use. Assigning the current value does nothing.
        /// </summary>
        public bool interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                if (_interactable != value)
                {
                    _interactable = value;
                    canvasGroup.interactable = value;
                    canvasGroup.blocksRaycasts = value;
                }
            }
        }

        public float alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                if (_alpha != value)
                {
                    _alpha = value;
                    canvasGroup.alpha = value;
                }
            }
        }

        /// <summary>
        /// Uses an existing CanvasGroup, or adds one on first access, and caches it.
        /// </summary>
        protected virtual CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }

                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }

                return _canvasGroup;
            }
        }
        #endregion
        #endregion //Public Methods

        #region Static Tools Methods
        /// <summary>
        /// Adds a sliced Image to obj using the background sprite of a fresh
        /// DefaultControls.Resources.
        /// </summary>
        public static void InitBackground(GameObject obj)
        {
            DefaultControls.Resources uiObjRes = new DefaultControls.Resources();
            Image image = obj.AddComponent<Image>();

            image.sprite = uiObjRes.background;
            image.type = Image.Type.Sliced;
        }

        /// <summary>
        /// Mask clips by stencil using a sliced Image whose graphic is hidden. Mask2D clips by
        /// rectangle with RectMask2D.
        /// </summary>
        private static void AddViewportMask(GameObject viewportObj, MaskType maskType = MaskType.Mask2D)
        {
            if (maskType == MaskType.Mask)
            {
                Image image = viewportObj.AddComponent<Image>();
                image.sprite = AY_UIAssets.GetMask();
                image.type = Image.Type.Sliced;
                image.fillCenter = true;

                Mask mask = viewportObj.AddComponent<Mask>();
                mask.showMaskGraphic = false;
            }
            else
            {
                viewportObj.AddComponent<RectMask2D>();
            }
        }

        /// <summary>
        /// The viewport stretches over the parent with zero sizeDelta and a top-left pivot. Content
        /// and ContentBg are anchored top-left. The names match the paths InitView passes to Find,
        /// and the ScrollRect is wired to these transforms.
        /// </summary>
        public static void InitDefaultView(GameObject parent, bool addScrollRect = true, MaskType maskType = MaskType.Mask2D)
        {
            GameObject viewportObj = AY_GameObjectUtils.CreateUIObject("Viewport", parent);
            GameObject contentObj = AY_GameObjectUtils.CreateUIObject("Content", viewportObj);
            GameObject bgObj = AY_GameObjectUtils.CreateUIObject("ContentBg", contentObj);

            RectTransform viewportTrans = viewportObj.GetComponent<RectTransform>();
            viewportTrans.anchorMin = Vector2.zero;
            viewportTrans.anchorMax = Vector2.one;
            viewportTrans.sizeDelta = Vector2.zero;
            viewportTrans.pivot = Vector2.up;

            RectTransform cTrans = contentObj.GetComponent<RectTransform>();
            cTrans.anchorMin = Vector2.up;
            cTrans.anchorMax = Vector2.up;
            cTrans.sizeDelta = viewportTrans.sizeDelta;
            cTrans.pivot = Vector2.up;

            AddViewportMask(viewportObj, maskType);

            if (addScrollRect)
            {
                ScrollRect scrollRect = parent.AddComponent<ScrollRect>();
                scrollRect.content = cTrans;
                scrollRect.viewport = viewportTrans;
                scrollRect.horizontalScrollbarSpacing = -0f;
                scrollRect.verticalScrollbarSpacing = -0f;
            }
        }

        /// <summary>
        /// The bar is 16 units thick, anchored along the bottom edge (horizontal) or the right edge
        /// (vertical). The vertical bar runs bottom to top. Its names match InitView's lookups, so
        /// a bar created here under the view is picked up automatically.
        /// </summary>
        public static GameObject CreateDefaultScrollBar(GameObject parent, bool vertical = false)
        {
            DefaultControls.Resources scrollbarUiObjRes = new DefaultControls.Resources();
            scrollbarUiObjRes.standard = AY_UIAssets.GetRoundRect(8, AY_UIAssets.SpriteEffect.None);
            scrollbarUiObjRes.background = AY_UIAssets.GetRoundRect(8, AY_UIAssets.SpriteEffect.None);

            GameObject scrollBarObj;
            RectTransform scrollBarTrans;
            if (vertical == false)
            {
                scrollBarObj = DefaultControls.CreateScrollbar(scrollbarUiObjRes);
                scrollBarObj.name = "Scrollbar Horizontal";
                AY_GameObjectUtils.SetParentAndAlign(scrollBarObj, parent);

                scrollBarTrans = scrollBarObj.GetComponent<RectTransform>();
                scrollBarTrans.anchorMin = Vector2.zero;
                scrollBarTrans.anchorMax = Vector2.right;
                scrollBarTrans.pivot = Vector2.zero;
                scrollBarTrans.sizeDelta = new Vector2(0, 16);

                scrollBarTrans.GetComponent<Image>().color = new UnityEngine.Color(204, 204, 204, .15f);
                scrollBarTrans.Find("Sliding Area").GetComponent<RectTransform>().sizeDelta = new Vector2(-16, -16);
                scrollBarTrans.Find("Sliding Area/Handle").GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
                scrollBarTrans.Find("Sliding Area/Handle").GetComponent<Image>().color = new UnityEngine.Color(255, 255, 255, .5f);
            }
            else
            {
                scrollBarObj = DefaultControls.CreateScrollbar(scrollbarUiObjRes);
                scrollBarObj.name = "Scrollbar Vertical";
                AY_GameObjectUtils.SetParentAndAlign(scrollBarObj, parent);
                scrollBarObj.GetComponent<Scrollbar>().SetDirection(Scrollbar.Direction.BottomToTop, true);

                scrollBarTrans = scrollBarObj.GetComponent<RectTransform>();
                scrollBarTrans.anchorMin = Vector2.right;
                scrollBarTrans.anchorMax = Vector2.one;
                scrollBarTrans.pivot = Vector2.one;
                scrollBarTrans.sizeDelta = new Vector2(16, 0);

                scrollBarTrans.GetComponent<Image>().color = new UnityEngine.Color(204, 204, 204, .15f);
                scrollBarTrans.Find("Sliding Area").GetComponent<RectTransform>().sizeDelta = new Vector2(-16, -16);
                scrollBarTrans.Find("Sliding Area/Handle").GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
                scrollBarTrans.Find("Sliding Area/Handle").GetComponent<Image>().color = new UnityEngine.Color(255, 255, 255, .5f);
            }
            return scrollBarObj;
        }

        /// <summary>
        /// Easing equation function for a sinusoidal (sin(t)) easing out: decelerating
        /// to zero velocity.
        /// </summary>
        /// <param name="start">Start position</param>
        /// <param name="end">Final position</param>
        /// <param name="value">Accumulated distances</param>
        /// <returns></returns>
        private float easeOutSine(float start, float end, float value)
        {
            end -= start;
            return end * Mathf.Sin(value * (Mathf.PI / 2)) + start;
        }
        /// <summary>
        /// This computes start + (end − start)(1 − cos(value·π/2)): slow at first, reaching end at
        /// value 1. For example, end 0.1 and value 0.5 give 0.1 × (1 − 0.7071) ≈ 0.029.
        /// </summary>
        private float easeInSine(float start, float end, float value)
        {
            end -= start;
            return -end * Mathf.Cos(value * (Mathf.PI / 2)) + end + start;
        }
        #endregion
        #region Animation
        public class AnimParam
        {
            public bool autoItemEnterAnim = true;
        }

        /// <summary>
        /// queue collects the views requested since the last frame. waittingQueue holds the views
        /// already scheduled, and intervals runs parallel to it with the seconds to wait before
        /// each one plays.
        /// </summary>
        public class ItemAnimInfo
        {
            public float lastEnterDelay = 0;
            public float lastUpdateTime = 0;
            public List<AY_GridItemViewBase> queue = new List<AY_GridItemViewBase>();
            public List<AY_GridItemViewBase> waittingQueue = new List<AY_GridItemViewBase>();

            public List<float> intervals = new List<float>();
        }

        private ItemAnimInfo enterItemAnimInfo = new ItemAnimInfo();
        private Coroutine enterTweenCoroutine;
        private ItemAnimInfo exitItemAnimInfo = new ItemAnimInfo();
        private Coroutine exitTweenCoroutine;
        /// <summary>
        /// Duplicates are ignored. InitForEnterAnim hides the view at once, so it stays invisible
        /// until its turn in the stagger.
        /// </summary>
        private void AddToEnterAnimQueue(AY_GridItemViewBase itemView)
        {
            if (enterItemAnimInfo.queue.IndexOf(itemView) < 0)
            {
                enterItemAnimInfo.queue.Add(itemView);
                itemView.InitForEnterAnim();
            }
        }
        private void AddToExitAnimQueue(AY_GridItemViewBase itemView)
        {
            if (exitItemAnimInfo.queue.IndexOf(itemView) < 0)
            {
                exitItemAnimInfo.queue.Add(itemView);
            }
        }

        /// <summary>
        /// Plays one view per interval in queue order, skipping views that are destroyed or
        /// inactive. The handle is cleared when the queue empties.
        /// </summary>
        private IEnumerator DoItemEnterTween()
        {
            while (enterItemAnimInfo.waittingQueue.Count > 0)
            {
                yield return new WaitForSeconds(enterItemAnimInfo.intervals[0]);

                if (enterItemAnimInfo.waittingQueue.Count > 0)
                {
                    AY_GridItemViewBase itemView = enterItemAnimInfo.waittingQueue[0];
                    if (itemView != null && itemView.isActiveAndEnabled)
                    {
                        enterItemAnimInfo.waittingQueue[0].PlayEnterAnim();
                    }
                    enterItemAnimInfo.waittingQueue.RemoveAt(0);
                    enterItemAnimInfo.intervals.RemoveAt(0);
                }
            }
            enterTweenCoroutine = null;
        }
        private IEnumerator DoItemExitTween()
        {
            while (exitItemAnimInfo.waittingQueue.Count > 0)
            {
                yield return new WaitForSeconds(exitItemAnimInfo.intervals[0]);

                if (exitItemAnimInfo.waittingQueue.Count > 0)
                {
                    AY_GridItemViewBase itemView = exitItemAnimInfo.waittingQueue[0];
                    if (itemView != null && itemView.isActiveAndEnabled)
                    {
                        exitItemAnimInfo.waittingQueue[0].PlayExitAnim();
                    }
                    exitItemAnimInfo.waittingQueue.RemoveAt(0);
                    exitItemAnimInfo.intervals.RemoveAt(0);
                }
            }
            exitTweenCoroutine = null;
        }

        /// <summary>
        /// Runs every frame. Enter requests take priority over exit requests. When more than one
        /// view is still waiting, they are rescheduled together with the new ones. Delays follow
        /// easeInSine up to (new count − 1) × 0.02 s. For example, 5 new views give cumulative
        /// delays of about 0.004, 0.015, 0.033, 0.055 and 0.08 s, so the gaps lengthen.
        /// </summary>
        private void UpdateItemsAnim()
        {
            ItemAnimInfo animInfo = null;
            if (enterItemAnimInfo.queue.Count > 0)
            {
                animInfo = enterItemAnimInfo;
            }
            else if (exitItemAnimInfo.queue.Count > 0)
            {
                animInfo = exitItemAnimInfo;
            }
            if (animInfo != null)
            {
                List<AY_GridItemViewBase> itemViewList = new List<AY_GridItemViewBase>();
                if (animInfo.waittingQueue.Count > 1)
                {
                    for (int i = 0; i < animInfo.waittingQueue.Count; i++)
                    {
                        itemViewList.Add(animInfo.waittingQueue[i]);
                    }
                    animInfo.waittingQueue.Clear();
                    animInfo.intervals.Clear();
                }

                for (int i = 0; i < animInfo.queue.Count; i++)
                {
                    itemViewList.Add(animInfo.queue[i]);
                }

                float maxAnim = (animInfo.queue.Count - 1) * 0.02f;
                float progress;
                float deltaInterval;
                float currentDelay = 0;
                float delay;
                for (int i = 0; i < itemViewList.Count; i++)
                {
                    progress = (float)(i + 1) / itemViewList.Count;
                    animInfo.waittingQueue.Add(itemViewList[i]);
                    delay = easeInSine(0, maxAnim, progress);

                    // Only the gap since the previous delay is stored, because the coroutine waits
                    // each interval in sequence.
                    deltaInterval = delay - currentDelay;
                    animInfo.intervals.Add(deltaInterval);
                    currentDelay = delay;
                }

                if (enterItemAnimInfo.queue.Count > 0)
                {
                    enterTweenCoroutine = StartCoroutine(DoItemEnterTween());

                }
                else if (exitItemAnimInfo.queue.Count > 0)
                {
                    exitTweenCoroutine = StartCoroutine(DoItemExitTween());
                }
                animInfo.queue.Clear();
            }
        }

        /// <summary>
        /// Cancels any exit stagger and its pending lists, then queues the views now in view.
        /// Scheduling happens in the next Update through UpdateItemsAnim.
        /// </summary>
        public void PlayItemsEnterAnim()
        {
            if (exitTweenCoroutine != null)
            {
                StopCoroutine(exitTweenCoroutine);
            }
            exitItemAnimInfo.waittingQueue.Clear();
            exitItemAnimInfo.intervals.Clear();
            exitItemAnimInfo.queue.Clear();

            if (_inViewItemIndices.Count < 1)
            {
                return;
            }

            for (int i = 0; i < _inViewItemIndices.Count; i++)
            {
                AY_GridItemViewBase itemView = ItemToView(GetItem(_inViewItemIndices[i]));
                if (itemView != null)
                {
                    AddToEnterAnimQueue(itemView);
                }
            }
        }

        /// <summary>
        /// Disables the ScrollRect so content cannot move during the exit, then queues views from
        /// the last visible index to the first. SetScrollRectEnabled applies scrollEnabled again on
        /// a later collection change, resize or positioned update.
        /// </summary>
        public void PlayItemsExitAnim()
        {
            scrollRect.enabled = false;

            if (enterTweenCoroutine != null)
            {
                StopCoroutine(enterTweenCoroutine);
            }
            enterItemAnimInfo.waittingQueue.Clear();
            enterItemAnimInfo.intervals.Clear();
            enterItemAnimInfo.queue.Clear();


            // Reversed to the end
            if (_inViewItemIndices.Count < 1)
            {
                return;
            }

            for (int i = _inViewItemIndices.Count - 1; i >= 0; i--)
            {
                AY_GridItemViewBase itemView = ItemToView(GetItem(_inViewItemIndices[i]));
                if (itemView != null)
                {
                    AddToExitAnimQueue(itemView);
                }
            }
        }
        #endregion
        /// <summary>
        /// Acts only on a change, applying it through SetScrollRectEnabled once the view is
        /// initialised.
        /// </summary>
        public bool scrollEnabled
        {
            get
            {
                return m_ScrollEnabled;
            }
            set
            {
                if (m_ScrollEnabled != value)
                {
                    m_ScrollEnabled = value;
                    SetScrollRectEnabled();
                }
            }
        }

        #region public methods
        /// <summary>
        /// Reset all item's size the same.
        /// </summary>
        public void InitItemSize(Vector2 size)
        {
            m_itemSize = size;
        }

        #endregion

        #region Data Types
        public enum ListChangedKind
        {
            Add,
            Insert,
            Remove,
            Clear,
        }

        public delegate void PropertyChanged(string key, object newValue, object oldValue);

        /// <summary>
        /// index is the affected position; data is the added, inserted or removed element. Clear
        /// sends null instead of an instance.
        /// </summary>
        public class ListChangedValue
        {
            public int index;
            public object data;

            public ListChangedValue(int index = -1, object data = null)
            {
                this.index = index;
                this.data = data;
            }
        }

        /// <summary>
        /// Each event fires after the base list has changed, so handlers see the new contents.
        /// RemoveAt captures the element first, so the Remove event still carries it.
        /// </summary>
        public class ListCollection<T> : List<T>
        {
            public delegate void ListChanged(ListChangedKind kind, ListChangedValue value);

            public event ListChanged OnListChanged;

            public new void Add(T item)
            {
                base.Add(item);
                if (OnListChanged != null)
                {
                    ListChangedValue value = new ListChangedValue(Count - 1, item);
                    OnListChanged.Invoke(ListChangedKind.Add, value);
                }
            }

            public new void Insert(int index, T item)
            {
                base.Insert(index, item);
                if (OnListChanged != null)
                {
                    ListChangedValue value = new ListChangedValue(index, item);
                    OnListChanged.Invoke(ListChangedKind.Insert, value);
                }
            }

            public new void RemoveAt(int index)
            {
                object data = this[index];
                base.RemoveAt(index);
                if (OnListChanged != null)
                {
                    ListChangedValue value = new ListChangedValue(index, data);
                    OnListChanged.Invoke(ListChangedKind.Remove, value);
                }
            }

            /// <summary>
            /// Removing an absent item raises no event.
            /// </summary>
            public new void Remove(T item)
            {
                int index = IndexOf(item);
                if (index < 0)
                {
                    return;
                }
                RemoveAt(index);
            }

            public new void Clear()
            {
                base.Clear();
                if (OnListChanged != null)
                {
                    OnListChanged.Invoke(ListChangedKind.Clear, null);
                }
            }
        }

        /// <summary>
        /// Holds the item's data and raises change events. Index, layout position, selection and
        /// view are computed on each access through owner and are unavailable without one.
        /// </summary>
        public class GridItem
        {
            public AY_GridView owner;
            private string _caption;
            private string _desc;
            private Sprite _icon;
            private object _args;
            private bool _interactable = true;

            public event PropertyChanged OnPropertyChanged;
            public event PropertyChanged OnArgsPropertyChanged;

            public string caption
            {
                get
                {
                    return _caption;
                }
                // Events fire only on a real change. Strings compare by value; icon uses Unity
                // object equality; args compares object references.
                set
                {
                    if (_caption != value)
                    {
                        string oldValue = _caption;
                        _caption = value;
                        if (OnPropertyChanged != null)
                        {
                            OnPropertyChanged.Invoke("caption", value, oldValue);
                        }
                    }
                }
            }

            public string desc
            {
                get
                {
                    return _desc;
                }
                set
                {
                    if (_desc != value)
                    {
                        string oldValue = _desc;
                        _desc = value;
                        if (OnPropertyChanged != null)
                        {
                            OnPropertyChanged.Invoke("desc", value, oldValue);
                        }
                    }
                }
            }

            public Sprite icon
            {
                get
                {
                    return _icon;
                }
                set
                {
                    if (_icon != value)
                    {
                        Sprite oldValue = _icon;
                        _icon = value;
                        if (OnPropertyChanged != null)
                        {
                            OnPropertyChanged.Invoke("icon", value, oldValue);
                        }
                    }
                }
            }

            public object args
            {
                get
                {
                    return _args;
                }
                set
                {
                    if (_args != value)
                    {
                        object oldValue = _args;
                        _args = value;
                        if (OnPropertyChanged != null)
                        {
                            OnPropertyChanged.Invoke("args", value, oldValue);
                        }
                    }
                }
            }

            /// <summary>
            /// Only works when args is a Hashtable. Comparing with == on object checks reference
            /// equality, so two separately boxed equal values count as a change. A missing key
            /// reads as null.
            /// </summary>
            public void SetArgsProperty(string key, object newValue)
            {
                if (!(_args is Hashtable))
                {
                    return;
                }
                Hashtable table = _args as Hashtable;
                object oldValue = table[key];
                if (oldValue == newValue)
                {
                    return;
                }
                table[key] = newValue;
                if (OnArgsPropertyChanged != null)
                {
                    OnArgsPropertyChanged.Invoke(key, newValue, oldValue);
                }
            }

            public bool interactable
            {
                get
                {
                    return _interactable;
                }
                set
                {
                    if (_interactable != value)
                    {
                        bool oldValue = _interactable;
                        _interactable = value;
                        if (OnPropertyChanged != null)
                        {
                            OnPropertyChanged.Invoke("interactable", value, oldValue);
                        }
                    }
                }
            }

            /// <summary>
            /// −1 when there is no owner or the item is no longer in the owner's collection. Each
            /// read searches the whole collection.
            /// </summary>
            public int itemIndex
            {
                get
                {
                    return owner != null ? owner.ItemIndexOf(this) : -1;
                }
            }

            public int rowIndex
            {
                get
                {
                    return owner != null ? owner.ItemLayoutIndexOf(this)[1] : -1;
                }
            }

            public int colIndex
            {
                get
                {
                    return owner != null ? owner.ItemLayoutIndexOf(this)[0] : -1;
                }
            }

            public bool selected
            {
                get
                {
                    return owner != null ? owner.ItemInSelection(this) : false;
                }
            }

            public GameObject gameObject
            {
                get
                {
                    AY_GridItemViewBase itemView = null;
                    if (owner != null)
                    {
                        itemView = owner.ItemToView(this);
                    }
                    return itemView != null ? itemView.gameObject : null;
                }
            }

            public override string ToString()
            {
                return string.Format("{{itemIndex:{0}, caption:{1}, interactable:{2}}}", itemIndex, caption, interactable);
            }
        }
        #endregion

        /// <summary>
        /// Use internally to cache the gameobject enter the viewport.
        /// </summary>
        public class AY_GridItemViewBase : MonoBehaviour, IPointerClickHandler, IPointerDownHandler,
            IPointerEnterHandler, IPointerExitHandler
        {
            private CanvasGroup _canvasGroup;
            private GridItem _data;
            /// <summary>
            /// Reads and writes go through the lazily created CanvasGroup, so the first access adds
            /// one if needed.
            /// </summary>
            public float alpha
            {
                get
                {
                    return canvasGroup.alpha;
                }
                set
                {
                    if (canvasGroup.alpha != value)
                    {
                        canvasGroup.alpha = value;
                    }
                }
            }

            protected virtual CanvasGroup canvasGroup
            {
                get
                {
                    if (_canvasGroup == null)
                    {
                        _canvasGroup = GetComponent<CanvasGroup>();
                    }

                    if (_canvasGroup == null)
                    {
                        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }

                    return _canvasGroup;
                }
            }

            public class GridItemPointerEvent : UnityEvent<PointerEventData, GridItem>
            {

            }

            public GridItemPointerEvent onPointerClick = new GridItemPointerEvent();
            public GridItemPointerEvent onPointerEnter = new GridItemPointerEvent();
            public GridItemPointerEvent onPointerExit = new GridItemPointerEvent();
            public GridItemPointerEvent onPointerDown = new GridItemPointerEvent();

            /// <summary>
            /// Override to refresh visuals when a property of the bound item changes. OnCommitData
            /// wires this method to the item's OnPropertyChanged.
            /// </summary>
            protected virtual void OnDataPropertyChanged(string key, object newValue, object oldValue)
            {

            }

            #region Properties
            public GridItem data
            {
                get
                {
                    return _data;
                }
            }
            #endregion
            #region Data Events
            // Called when data of this view is committed from AY_GridView
            protected virtual void OnCommitData(GridItem item)
            {
                if (_data != null)
                {
                    _data.OnPropertyChanged -= OnDataPropertyChanged;
                }
                _data = item;
                if (_data != null)
                {
                    _data.OnPropertyChanged += OnDataPropertyChanged;
                }
            }
            #endregion
            #region Operation Properties
            private bool _interactable = true;
            protected virtual float noninteractableAlpha
            {
                get
                {
                    return 0.5f;
                }
            }

            /// <summary>
            /// Disabling stops raycasts, so the pointer handlers below no longer fire, and dims the
            /// view to noninteractableAlpha (0.5 in this base class). Enabling restores full alpha.
            /// </summary>
            public bool interactable
            {
                get
                {
                    return _interactable;
                }
                set
                {
                    _interactable = value;
                    if (value)
                    {
                        canvasGroup.interactable = true;
                        canvasGroup.blocksRaycasts = true;
                        alpha = 1;
                    }
                    else
                    {
                        canvasGroup.interactable = false;
                        canvasGroup.blocksRaycasts = false;
                        alpha = noninteractableAlpha;
                    }
                }
            }
            #endregion
            #region Event-Handlers
            #region IPointerClickHandler  Implementation
            /// <summary>
            /// Forwards the event with the bound item, which is null until OnCommitData has run.
            /// AY_GridView listens through ItemPointerClickHandler and its siblings.
            /// </summary>
            public void OnPointerClick(PointerEventData eventData)
            {
                onPointerClick.Invoke(eventData, _data);
            }
            #endregion

            #region IPointerEnterHandler  Implementation
            public void OnPointerEnter(PointerEventData eventData)
            {
                onPointerEnter.Invoke(eventData, _data);
            }
            #endregion

            #region IPointerExitHandler  Implementation
            public void OnPointerExit(PointerEventData eventData)
            {
                onPointerExit.Invoke(eventData, _data);
            }
            #endregion

            #region IPointerDownHandler Implementation
            public void OnPointerDown(PointerEventData eventData)
            {
                onPointerDown.Invoke(eventData, _data);
            }
            #endregion
            #endregion

            /// <summary>
            /// Used for variable-height vertical lists; only the y of the result is read. It is
            /// called on the inactive typical view when items are added or inserted. This base
            /// returns zero.
            /// </summary>
            public virtual Vector2 MeasureSize(GridItem item)
            {
                return Vector2.zero;
            }
            /// <summary>
            /// Animations act on the first child, not the root, so the position and size the layout
            /// group sets on the root are left alone. With no child, every animation below does
            /// nothing.
            /// </summary>
            private GameObject GetAnimGameObject()
            {
                return transform.childCount > 0 ? transform.GetChild(0).gameObject : null;
            }
            /// <summary>
            /// Sets the start state for PlayEnterAnim: 85% scale and zero alpha.
            /// </summary>
            public virtual void InitForEnterAnim()
            {
                GameObject itemGo = GetAnimGameObject();
                if (itemGo == null)
                {
                    return;
                }
                itemGo.transform.localScale = new Vector3(.85f, .85f, 1);
                itemGo.GetCanvasGroup().alpha = 0;
            }
            /// <summary>
            /// Over 0.3 s the child scales back to 1 with an overshooting OutBack ease and fades
            /// in.
            /// </summary>
            public virtual void PlayEnterAnim()
            {
                GameObject itemGo = GetAnimGameObject();
                if (itemGo == null)
                {
                    return;
                }

                itemGo.transform.DOScale(new Vector2(1, 1), .3f)
                    .SetEase(Ease.OutBack);
                itemGo.GetCanvasGroup().DOFade(1, .3f).SetEase(Ease.OutSine);
            }

            /// <summary>
            /// Over 0.2 s the child shrinks to 85%, moves to local y = 100 and fades out.
            /// InitForEnterAnim later resets scale and alpha, but not position.
            /// </summary>
            public virtual void PlayExitAnim()
            {
                GameObject itemGo = GetAnimGameObject();
                if (itemGo == null)
                {
                    return;
                }
                itemGo.transform.DOScale(new Vector2(.85f, .85f), .2f).SetEase(Ease.InSine);
                itemGo.transform.DOLocalMoveY(100, .2f).SetEase(Ease.InSine);

                itemGo.GetCanvasGroup().DOFade(0, .2f).SetEase(Ease.InSine);
            }
        }
    }
}
