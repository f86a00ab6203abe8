using UnityEngine;


/// <summary>
/// 导航试图基类
/// </summary>
public class NavigatorView : MonoBehaviour
{
    /// <summary>
    /// 用于存储数据
    /// </summary>
    private object _data;

    public object data
    {
        get { return _data; }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public virtual void SetData(object value)
    {
        _data = value;
    }
}
