/*
 * MonoBehaviour with an empty body; it holds no fields and runs no code.
 */
namespace SelbeRix.UI
{
    using UnityEngine;

    public class UISafeArea : MonoBehaviour
    {
    }
}
