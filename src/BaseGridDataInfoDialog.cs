/*
 * Base dialog for grid item details whose three virtual hooks do nothing until a subclass
 * overrides them; Close logs, then closes.
 */
using SYVORIX.UIFrame;
using UnityEngine;

public class BaseGridDataInfoDialog : AY_DialogView
{
    public virtual void SetContainerState()
    {
    }

    public virtual void SetButtonState(ButtonState state)
    {

    }

    public virtual void UpdateGemCost(float leftTime)
    {
    }
    public void Close()
    {
        GameDebug.Log("Test","Cccccccccccccclose");
        NormalClose();
    }
}
