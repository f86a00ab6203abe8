/*
 * A selectable on/off control that shows one of two visual states, each a StateEntity. The chosen
 * state's GameObject is activated, its text color goes to the label, and its Graphic becomes the
 * Selectable's targetGraphic. Left clicks and submit events flip isOn when the control is active
 * and interactable, which reapplies the state and raises onValueChanged. onClick is then raised
 * with the GameObject's name. With m_ChangeValueOnDown off, clicks only raise onClick and leave
 * the state to listeners such as AY_ToggleGroup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AY_Toggle : Selectable, IPointerClickHandler, ISubmitHandler
{
    [SerializeField]
    StateEntity m_normalState;

    [SerializeField]
    Text m_labelText;

    [SerializeField]
    bool m_isOn;
    public bool isOn
    {
        get { return m_isOn; }
        set
        {
            // Equal values are ignored, so no event fires. The visuals are committed before
            // onValueChanged so listeners see the new state.
            if (m_isOn != value)
            {
                m_isOn = value;
                this.CommitState();
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// By default the on state only turns the label grey (0.3, 0.3, 0.3) and has no object or
    /// graphic.
    /// </summary>
    [SerializeField]
    StateEntity m_isOnState = new StateEntity(null, new Color(0.3f, 0.3f, 0.3f));
    [SerializeField]
    string m_label = "Button";
    /// <summary>
    /// When false, pointer clicks do not flip the value; submit still does.
    /// </summary>
    [SerializeField]
    bool m_ChangeValueOnDown = true;

    [SerializeField]
    public ToggleClickedEvent onClick = new ToggleClickedEvent();
    [SerializeField]
    public ToggleEvent onValueChanged = new ToggleEvent();

    [Serializable]
    public class StateEntity
    {
        public GameObject gameObject;
        public Color textColor;
        public Graphic graphic;
        public StateEntity(GameObject go = null, Color textColor = default(Color), Graphic graphic = null)
        {
            this.gameObject = go;
            this.textColor = textColor;
            this.graphic = graphic;
        }
    }

    [Serializable]
    public class ToggleEvent : UnityEngine.Events.UnityEvent<bool> { }

    [Serializable]
    public class ToggleClickedEvent : UnityEngine.Events.UnityEvent<string> { }

    /// <summary>
    /// The normal state is forced first, then CommitState applies the serialized m_isOn, so a
    /// toggle saved as on starts out showing the on state.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (this.m_isOnState.gameObject != null)
            this.m_isOnState.gameObject.SetActive(false);
        if (this.m_normalState.gameObject != null)
            this.m_normalState.gameObject.SetActive(true);
        if (this.m_labelText != null)
            this.m_labelText.color = m_normalState.textColor;
        this.targetGraphic = this.m_normalState.graphic;
        this.CommitState();
    }

    private void InternalToggle()
    {
        if (!this.IsActive() || !this.IsInteractable())
        {
            return;
        }
        this.isOn = !this.isOn;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Right and middle clicks are ignored completely, including onClick.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (m_ChangeValueOnDown)
            InternalToggle();

        // Raised even when InternalToggle made no change because the control is inactive or not
        // interactable.
        this.onClick.Invoke(this.gameObject.name);
    }

    public virtual void OnSubmit(BaseEventData eventData)
    {
        this.InternalToggle();
        this.onClick.Invoke(this.gameObject.name);
    }

    /// <summary>
    /// m_labelText is written only when this setter receives a different value.
    /// </summary>
    public string label
    {
        get { return m_label; }
        set
        {
            if (m_label != value)
            {
                m_label = value;
                if (m_labelText != null)
                {
                    m_labelText.text = m_label;
                }
            }
        }
    }

    void CommitState()
    {
        if (this.m_isOn)
        {
            if (this.m_isOnState.gameObject != null)
                this.m_isOnState.gameObject.SetActive(true);
            if (this.m_normalState.gameObject != null)
                this.m_normalState.gameObject.SetActive(false);
            if (this.m_labelText != null)
                this.m_labelText.color = m_isOnState.textColor;
            this.targetGraphic = m_isOnState.graphic;
        }
        else
        {
            if (this.m_isOnState.gameObject != null)
                this.m_isOnState.gameObject.SetActive(false);
            if (this.m_normalState.gameObject != null)
                this.m_normalState.gameObject.SetActive(true);
            if (this.m_labelText != null)
                this.m_labelText.color = m_normalState.textColor;
            this.targetGraphic = this.m_normalState.graphic;
        }
    }
}
