/*
 * A ScrollRect that hides the order panel's tip whenever a drag starts; Init must run first, since
 * OnBeginDrag calls the stored panel.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 订单栏的滚动区域: 拖动时收起订单提示.
/// </summary>
public class DragScrollRect : ScrollRect
{
    private OrderPanel orderPanel;

    public void Init(OrderPanel orderPanel)
    {
        this.orderPanel = orderPanel;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        orderPanel.HideTip();
    }
}
