/*
 * Base for detail rows whose Init and UpdateState do nothing until a subclass overrides them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseGridDetailItem : MonoBehaviour
{
    public virtual void Init(GridItem gridItem, BaseGridDataInfoDialog owner)
    {

    }

    public virtual void UpdateState()
    {

    }
}
