/*
 * Extends UIViewBase with a serialized array of transition entries, each pairing three strings
 * with a UIViewAnimation reference.
 */
namespace SelbeRix.UI
{
    using System;
    using UnityEngine;

    public class UIView : UIViewBase
    {
        [Serializable]
        public class AnimationData
        {
            public string tag;
            public string from;
            public string to;
            public UIViewAnimation animation;
        }
        [SerializeField]
        private AnimationData[] m_TransAnimations;
    }
}
