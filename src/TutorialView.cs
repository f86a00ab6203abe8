/*
 * Drives a tutorial panel around a SlideView. For each page it shows a localized title and body
 * looked up from the current item's v1 and v2 under m_OwnerDialog. It highlights one dot per page
 * in a tab bar and disables the arrow at either end. Init wires both arrows to page by one and
 * subscribes to the slide view's immediate onValueChange event. Editor context-menu builders
 * create the dots and the two arrow buttons. Arrow clicks tell direction by whether the button
 * name contains "0", which matches the "ArrowItem_0" name given to the left arrow.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using RalbeVex.Utils;

public class TutorialView : MonoBehaviour
{
    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private Text m_ContentText;

    [SerializeField]
    private SlideView m_SlideView;

    [SerializeField]
    private TabBarParam m_TabBarParam;
    /// <summary>
    /// Filled in Init from the tab container's Images in hierarchy order, so dot i must correspond
    /// to page i.
    /// </summary>
    private Image[] tabBarImages = new Image[0];

    [SerializeField]
    private ArrowBarParam m_ArrowBarParam;

    [SerializeField]
    private SYVORIX.AY_Button leftArrowBtn;
    [SerializeField]
    private SYVORIX.AY_Button rightArrowBtn;

    private ArrowButtonGroup leftArrowGroup;
    private ArrowButtonGroup rightArrowGroup;

    [SerializeField]
    private string m_OwnerDialog = "HowToPlayDialog1";

    /// <summary>
    /// When false, Init is not run on Start and runs at the end of CreateTabBar instead.
    /// </summary>
    [SerializeField]
    private bool initOnStart = true;

    #region temp button group
    /// <summary>
    /// Pairs an arrow button with its Image. Setting interactable forwards the value to the button.
    /// </summary>
    public class ArrowButtonGroup
    {
        public SYVORIX.AY_Button btn;
        public Image img;

        private bool _interactable;
        public bool interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                btn.interactable = value;
            }
        }
    }
    #endregion

    [System.Serializable]
    public class TabBarParam
    {
        public RectTransform container;
        public Sprite itemSprite;
        public Sprite itemSelectedSprite;
        public float spacing;
    }

    [System.Serializable]
    public class ArrowBarParam
    {
        public RectTransform container;
        public Sprite leftSprite;
        public Sprite rightSprite;
        public float spacing;
    }

    void Start()
    {
        if (initOnStart) Init();
    }

    private void Init()
    {
        // setup tab bar
        tabBarImages = m_TabBarParam.container.GetComponentsInChildren<Image>();

        // setup arrow button
        if (leftArrowBtn != null && rightArrowBtn != null)
        {
            leftArrowBtn.onClick.AddListener((btn) =>
            {
                OnBtnArrowClick(btn);
            });
            rightArrowBtn.onClick.AddListener((btn) =>
            {
                OnBtnArrowClick(btn);
            });

            leftArrowGroup = GetArrowButtonGroup(leftArrowBtn);
            rightArrowGroup = GetArrowButtonGroup(rightArrowBtn);
        }

        // setup text
        if (m_TitleText)
        {
            // Reading currItem requires the slide view to have at least one item.
            m_TitleText.text = AY_Localization.GetViewText(m_OwnerDialog, m_SlideView.currItem.v1);
        }

        if (m_ContentText)
        {
            m_ContentText.text = AY_Localization.GetViewText(m_OwnerDialog, m_SlideView.currItem.v2);
        }

        // add event
        m_SlideView.onValueChange.AddListener(OnSlideValueChange);
    }

    private ArrowButtonGroup GetArrowButtonGroup(SYVORIX.AY_Button btn)
    {
        return new ArrowButtonGroup()
        {
            btn = btn,
            img = btn.GetComponent<Image>()
        };
    }

    private void OnSlideValueChange(int idx)
    {
        // The slide view's currIndex is already updated when this event fires, so currItem below
        // matches idx.
        idx = Mathf.Clamp(idx, 0, m_SlideView.itemCount);

        // text
        if (m_TitleText)
        {
            m_TitleText.text = AY_Localization.GetViewText(m_OwnerDialog, m_SlideView.currItem.v1);
        }

        if (m_ContentText)
        {
            m_ContentText.text = AY_Localization.GetViewText(m_OwnerDialog, m_SlideView.currItem.v2);
        }

        // tab bar
        for (int i = 0; i < tabBarImages.Length; i++)
        {
            if (i == idx)
            {
                tabBarImages[i].sprite = m_TabBarParam.itemSelectedSprite;
            }
            else
            {
                tabBarImages[i].sprite = m_TabBarParam.itemSprite;
            }
        }

        // arrow group
        if (leftArrowBtn != null && rightArrowBtn != null)
        {
            // The left arrow is disabled on the first page and the right on the last dot. With 4
            // dots, idx 3 disables the right arrow.
            leftArrowGroup.interactable = idx != 0;
            rightArrowGroup.interactable = idx != (tabBarImages.Length - 1);
        }
    }

    #region UI builder

    [ContextMenu("Create Tab Bar")]
    public void CreateTabBar()
    {
        RectTransform tabBarContainer = m_TabBarParam.container;

        // Clears existing children first, so the bar can be rebuilt repeatedly.
        while (tabBarContainer.childCount > 0)
        {
            DestroyImmediate(tabBarContainer.GetChild(0).gameObject);
        }

        int itemCount = m_SlideView.itemCount;
        // Width of all dots with gaps between them: sprite width 20, spacing 10 and 3 items give
        // 30*3-10 = 80.
        float totalWidth = (m_TabBarParam.itemSprite.rect.width + m_TabBarParam.spacing) * itemCount - m_TabBarParam.spacing;

        for (int i = 0; i < itemCount; i++)
        {
            GameObject go = AY_GameObjectUtils.CreateUIObject("BarItem_" + i, tabBarContainer.gameObject);
            Image bar = go.AddComponent<Image>();

            if (i == 0)
            {
                bar.sprite = m_TabBarParam.itemSelectedSprite;
            }
            else
            {
                bar.sprite = m_TabBarParam.itemSprite;
            }

            bar.SetNativeSize();

            RectTransform rt = go.GetComponent<RectTransform>();
            // Centers the row on the container: with the numbers above, dot x positions are -30, 0
            // and 30.
            rt.anchoredPosition = new Vector2(i * (rt.sizeDelta.x + m_TabBarParam.spacing)
                + rt.sizeDelta.x / 2 - totalWidth / 2, 0);
        }

        if (!initOnStart)
        {
            Init();
        }
    }

    [ContextMenu("Create Arrow Bar")]
    private void CreateArrowBar()
    {
        RectTransform container = m_ArrowBarParam.container;

        while (container.childCount > 0)
        {
            DestroyImmediate(container.GetChild(0).gameObject);
        }

        // Both arrows are sized from leftSprite's width: width 40 and spacing 20 give 100, placing
        // the arrows at -30 and 30.
        float totalWidth = m_ArrowBarParam.leftSprite.rect.width * 2 + m_ArrowBarParam.spacing;

        for (int i = 0; i < 2; i++)
        {
            GameObject go = AY_GameObjectUtils.CreateUIObject("ArrowItem_" + i, container.gameObject);
            Image bar = go.AddComponent<Image>();

            SYVORIX.AY_Button btn = go.AddComponent<SYVORIX.AY_Button>();
            if (i == 0)
            {
                leftArrowBtn = btn;
            }
            else
            {
                rightArrowBtn = btn;
            }
            // Disabled arrows keep their colors but drop to 30% alpha, and clicks are not
            // rate-limited.
            btn.transition = Selectable.Transition.ColorTint;

            ColorBlock colors = btn.colors;
            colors.disabledColor = new Color(1f, 1f, 1f, 0.3f);
            btn.colors = colors;
            btn.clickMinInterval = 0f;

            if (i == 0)
            {
                bar.sprite = m_ArrowBarParam.leftSprite;
                // The left arrow is mirrored by a 180-degree Y rotation.
                bar.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                bar.sprite = m_ArrowBarParam.rightSprite;
            }
            bar.SetNativeSize();

            RectTransform rt = go.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(i * (rt.sizeDelta.x + m_ArrowBarParam.spacing)
                + rt.sizeDelta.x / 2 - totalWidth / 2, 0);
        }
    }

    #endregion

    #region event handler

    /// <summary>
    /// Plays the "button" sound if the button is set to. A name containing "0" pages back, and any
    /// other name pages forward.
    /// </summary>
    private void OnBtnArrowClick(SYVORIX.AY_Button btn)
    {
        if (btn.playClickAudio)
        {
            AudioHelper.PlaySound("button", string.Empty);
        }

        if (btn.name.Contains("0"))
        {
            m_SlideView.DoPageChange(-1);
        }
        else
        {
            m_SlideView.DoPageChange(1);
        }
    }

    #endregion
}
