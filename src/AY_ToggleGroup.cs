/*
 * Keeps a fixed array of AY_Toggle children in step with one selected index. Start subscribes to
 * each toggle's onClick and turns on only the toggle at m_SelectedIndex; -1 leaves all of them
 * off. A click is mapped back to an index by GameObject name. A new index goes through
 * ChangedSelected, which plays the "button" sound, clears the others unless multi-selection is
 * allowed, turns the new toggle on and raises onValueChanged with the index.
 */
using UnityEngine;

/// <summary>
/// 单选列表容器
/// <para>AY_ToggleGroup只是一个单选列表容器，其子项为AY_Toggle，</para>
/// <para>子项在被按下时自动切换选择状态。</para>
/// <para>默认情况下只允许单选，指定allowMultiSelection=true允许多选。</para>
/// <para>在单选模式下单个子项可固定在选中状态，不响应选择变更</para>
/// </summary>
public class AY_ToggleGroup : MonoBehaviour
{
    [SerializeField]
    bool m_allowMultiSelection;
    [SerializeField]
    AY_Toggle[] m_Toggles = new AY_Toggle[0];

    [SerializeField]
    int m_SelectedIndex = -1;

    public ChangedValueEvent onValueChanged = new ChangedValueEvent();

    void Start()
    {
        for (int i = 0; i < m_Toggles.Length; i++)
        {
            m_Toggles[i].onClick.AddListener(this.OnToggleClick);
            if (i == m_SelectedIndex)
                m_Toggles[i].isOn = true;
            else
                m_Toggles[i].isOn = false;
        }
    }

    /// <summary>
    /// Returns the first toggle with a matching name, so duplicate names resolve to the lower
    /// index; no match gives -1.
    /// </summary>
    int GetToggleIndex(string name)
    {
        int idx = -1;
        for (int i = 0; i < m_Toggles.Length; i++)
        {
            if (m_Toggles[i].name == name)
            {
                idx = i;
                break;
            }
        }
        return idx;
    }

    void ChangedSelected(int newIdx)
    {
        AudioHelper.PlaySound("button");

        if (!this.m_allowMultiSelection)
        {
            for (int i = 0; i < m_Toggles.Length; i++)
            {
                m_Toggles[i].isOn = false;
            }
        }

        if (newIdx >= 0)
            m_Toggles[newIdx].isOn = true;
        this.m_SelectedIndex = newIdx;

        onValueChanged.Invoke(newIdx);
    }

    /// <summary>
    /// Unlike ChangedSelected, it plays no sound, and its second loop turns off every toggle other
    /// than newIdx even when multi-selection is allowed.
    /// </summary>
    void ChangedSelectedSingle(int newIdx)
    {
        if (!this.m_allowMultiSelection)
        {
            for (int i = 0; i < m_Toggles.Length; i++)
            {
                m_Toggles[i].isOn = false;
            }
        }

        for (int i = 0; i < m_Toggles.Length; i++)
        {
            if (i == newIdx)
            {
                m_Toggles[i].isOn = true;
                this.m_SelectedIndex = newIdx;
            }
            else
            {
                m_Toggles[i].isOn = false;
            }
        }

        onValueChanged.Invoke(newIdx);
    }

    /// <summary>
    /// Re-clicking the selected toggle forces it back on, because the toggle's own click handler
    /// may already have flipped it off; clicking it therefore never clears the selection.
    /// </summary>
    void OnToggleClick(string name)
    {
        int idx = GetToggleIndex(name);
        if (idx != this.m_SelectedIndex)
        {
            this.ChangedSelected(idx);
        }
        else
        {
            m_Toggles[idx].isOn = true;
        }
    }

    public int SelectedIndex
    {
        get { return m_SelectedIndex; }
        set
        {
            GameDebug.Log("Test", m_SelectedIndex);
            // Assigning the current index does nothing: no sound and no event.
            if (this.m_SelectedIndex != value)
            {
                this.ChangedSelected(value);
            }
        }
    }

    public int SelectedIndexSingle
    {
        get { return m_SelectedIndex; }
        set
        {
            if (this.m_SelectedIndex != value)
            {
                this.ChangedSelectedSingle(value);
            }
        }
    }

    public int ItemCount
    {
        get { return m_Toggles.Length; }
    }

    public class ChangedValueEvent : UnityEngine.Events.UnityEvent<int> { }
}
