/*
 * A UnityEvent whose listeners receive a single object argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    public class OnEffectEvent : UnityEngine.Events.UnityEvent<object>
    {

    }
}
