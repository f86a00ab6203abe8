using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 调试展示-需挂载到场景上
/// </summary>
public class AppDebug : MonoBehaviour
{
}
