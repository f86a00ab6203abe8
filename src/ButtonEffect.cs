/*
 * Gives a UI element a pressed look: pointer down applies the chosen effect to m_Target and
 * pointer up undoes it. isPress links the two, so an up only reverts a down that was applied. Both
 * handlers do nothing while an AY_Button on the same object reports that it is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX;
//用于按钮状态改变
public class ButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    GameObject m_Target;

    /// <summary>
    /// Scale sets a uniform scale, ChangePic swaps the sprite and shifts the children, ChangeColor
    /// tints the Image, and SetSprState shows the target only while pressed.
    /// </summary>
    public enum ButtonEffectType
    {
        Scale,
        ChangePic,
        ChangeColor,
        SetSprState
    }

    [SerializeField]
    Sprite m_normalSprite;

    [SerializeField]
    Sprite m_pressSprite;

    /// <summary>
    /// Local-space distance the target's children move down on press and back up on release in
    /// ChangePic mode, so the shift nets to zero over a full press.
    /// </summary>
    [SerializeField]
    int m_moveDistance;

    [SerializeField]
    float m_ScaleSize = 1.0f;

    [SerializeField]
    Color m_NormalCor = Color.white;

    [SerializeField]
    Color m_PressCor = Color.white;

    [SerializeField]
    ButtonEffectType m_Type;

    bool isPress = false;

    /// <summary>
    /// Objects without an AY_Button count as interactable.
    /// </summary>
    bool IsInteractable()
    {
        AY_Button button = gameObject.GetComponent<AY_Button>();
        bool isInteractable = false;
        if (button != null)
        {
            isInteractable = button.Interactable;
        }
        else
        {
            isInteractable = true;
        }
        return isInteractable;
    }
    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsInteractable())
            return;

        if (m_Target != null)
        {
            if (m_Type == ButtonEffectType.Scale)
            {
                // Sets an absolute scale, not a relative one; the release restores Vector3.one
                // rather than any earlier scale.
                m_Target.transform.localScale = Vector3.one * m_ScaleSize;
            }
            else if (m_Type == ButtonEffectType.ChangePic)
            {
                Image img = m_Target.transform.GetComponent<Image>();
                if (img != null)
                {
                    img.sprite = m_pressSprite;
                }
                for (int i = 0; i < m_Target.transform.childCount; i++)
                {
                    var child = m_Target.transform.GetChild(i);
                    child.localPosition = new Vector2(child.localPosition.x, child.localPosition.y - m_moveDistance);
                }
            }
            else if (m_Type == ButtonEffectType.ChangeColor)
            {
                m_Target.GetComponent<Image>().color = m_PressCor;
            }
            else if (m_Type == ButtonEffectType.SetSprState)
            {
                m_Target.SetActive(true);
            }

            isPress = true;
        }
    }

    #endregion

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!IsInteractable())
            return;


        // Without a matching press an up does nothing, so stray ups cannot shift the children
        // twice.
        if (m_Target != null && isPress)
        {
            if (m_Type == ButtonEffectType.Scale)
            {
                m_Target.transform.localScale = Vector3.one;
            }
            else if (m_Type == ButtonEffectType.ChangePic)
            {
                Image img = m_Target.transform.GetComponent<Image>();
                if (img != null)
                {
                    img.sprite = m_normalSprite;
                }
                for (int i = 0; i < m_Target.transform.childCount; i++)
                {
                    var child = m_Target.transform.GetChild(i);
                    child.localPosition = new Vector2(child.localPosition.x, child.localPosition.y + m_moveDistance);
                }
            }
            else if (m_Type == ButtonEffectType.ChangeColor)
            {
                m_Target.GetComponent<Image>().color = m_NormalCor;
            }
            else if (m_Type == ButtonEffectType.SetSprState)
            {
                m_Target.SetActive(false);
            }

            isPress = false;
        }
    }

    #endregion
}
