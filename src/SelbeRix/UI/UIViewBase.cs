/*
 * Base behaviour for UI views that holds a ViewManager reference and a name, lazily gets or adds
 * the RectTransform and CanvasGroup it drives, and routes interactability and alpha through that
 * CanvasGroup. OnInit and OnLoad only raise flags, and the next Update turns each flag into one
 * invocation of onInitUpdated or onLoadUpdated, so listeners run on a frame tick rather than
 * inside the hook. OnUnload stops all coroutines, which cancels pending delayed callbacks and any
 * auto-enable timer. OnCanvasGroupChanged walks ancestor CanvasGroups, and IsInteractable combines
 * that result with the view's own flag.
 */
namespace SelbeRix.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class UIViewBase : UIBehaviour
    {
        public class ViewUpdatedEvent : UnityEvent<UIViewBase> { }
        [SerializeField]
        public bool ignoreParentInteractable = false;
        [NonSerialized]
        public ViewUpdatedEvent onInitUpdated = new ViewUpdatedEvent();
        [NonSerialized]
        public ViewUpdatedEvent onLoadUpdated = new ViewUpdatedEvent();

        /// <summary>
        /// Both flags start true, so the first Update after the component is enabled fires both
        /// events once even if OnInit or OnLoad was never called.
        /// </summary>
        protected bool onInitInvoked = true;
        protected bool onLoadInvoked = true;

        private ViewManager _viewManager;
        private string _viewName;
        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        private Coroutine _autoEnableCoroutine;

        public virtual void OnUninit()
        {
        }
        public virtual void OnInit()
        {
            // Reading canvasGroup may add the component here; the serialized flag only reaches the
            // group at this point or through SetIgnoreParentInteractable.
            canvasGroup.ignoreParentGroups = ignoreParentInteractable;
            onInitInvoked = true;
        }
        public virtual void OnLoad(object args)
        {
            onLoadInvoked = true;
        }
        public virtual void OnUnload()
        {
            StopAllCoroutines();
        }

        protected virtual void Update()
        {
            // Raising a flag twice before Update still gives a single invocation.
            if (onInitInvoked)
            {
                onInitUpdated.Invoke(this);
                onInitInvoked = false;
            }
            if (onLoadInvoked)
            {
                onLoadUpdated.Invoke(this);
                onLoadInvoked = false;
            }
        }

        /// <summary>
        /// With frameCount 2, the check passes at 2 and at 1 with a yield each time, then fails at
        /// 0, so fuc runs two frames later. With 0 or less, no yield happens and fuc runs during
        /// StartCoroutine itself.
        /// </summary>
        IEnumerator ToWaitForFramesDo(int frameCount, Action fuc)
        {
            while (frameCount-- > 0) yield return null;
            fuc?.Invoke();
        }
        protected void WaitForFramesDo(int frameCount = 1, Action fuc = null)
        {
            // The coroutine runs on this component, so OnUnload or deactivating the GameObject
            // cancels the pending callback.
            StartCoroutine(ToWaitForFramesDo(frameCount, fuc));
        }

        IEnumerator ToWaitForSecondsDo(float seconds, Action fuc)
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the callback does not
            // run.
            yield return new WaitForSeconds(seconds);
            fuc?.Invoke();
        }
        protected void WaitForSecondsDo(float seconds = 1.0f, Action fuc = null)
        {
            StartCoroutine(ToWaitForSecondsDo(seconds, fuc));
        }

        public ViewManager viewManager
        {
            get { return _viewManager; }
        }
        public void SetViewManager(ViewManager mgr)
        {
            _viewManager = mgr;
        }

        public string viewName
        {
            get { return _viewName; }
        }
        public void SetViewName(string value)
        {
            _viewName = value;
        }

        public RectTransform rectTransform
        {
            get
            {
                // Unity's overloaded null check treats a destroyed component as null, so a
                // destroyed cached component is looked up or re-added on the next access.
                if (_rectTransform == null)
                {
                    _rectTransform = gameObject.GetComponent<RectTransform>();
                    if (_rectTransform == null) _rectTransform = gameObject.AddComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        public CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    // A found or newly added group is overwritten with the view's current
                    // interactable flag, so the component and the group agree from first access
                    // on.
                    _canvasGroup = gameObject.GetComponent<CanvasGroup>();
                    if (_canvasGroup == null) _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    // update
                    _canvasGroup.interactable = interactable;
                    _canvasGroup.blocksRaycasts = interactable;
                }
                return _canvasGroup;
            }
        }
        public void SetIgnoreParentInteractable(bool value)
        {
            ignoreParentInteractable = value;
            // Applies at once, whereas changing only the serialized field takes effect at the next
            // OnInit.
            canvasGroup.ignoreParentGroups = ignoreParentInteractable;
        }

        public float alpha
        {
            get
            {
                return canvasGroup.alpha;
            }
            set
            {
                // Setting alpha can create the CanvasGroup as a side effect.
                canvasGroup.alpha = value;
            }
        }

        /// <summary>
        /// SetEnable stops _autoEnableCoroutine, which is this same coroutine, after it has already
        /// set interactable.
        /// </summary>
        IEnumerator AutoEnable(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetEnable();
        }
        public virtual void SetEnable()
        {
            interactable = true;
            // A manual enable cancels any pending auto-enable timer.
            if (_autoEnableCoroutine != null) StopCoroutine(_autoEnableCoroutine);
        }
        public virtual void SetDisable()
        {
            SetDisable(0.0f);
        }
        /// <summary>
        /// SetDisable(2f) makes the view non-interactable and re-enables it about two seconds
        /// later. Another call inside that window restarts the timer, and a delay of 0 or less
        /// leaves the view disabled until SetEnable.
        /// </summary>
        public void SetDisable(float autoEnableDelay)
        {
            interactable = false;
            if (_autoEnableCoroutine != null) StopCoroutine(_autoEnableCoroutine);
            if (autoEnableDelay > 0.0f)
            {
                _autoEnableCoroutine = StartCoroutine(AutoEnable(autoEnableDelay));
            }
        }

        /// <summary>
        /// _interactable is the view's own flag, while m_GroupsAllowInteraction reflects ancestor
        /// CanvasGroups and changes only in OnCanvasGroupChanged.
        /// </summary>
        protected bool _interactable = true;
        private bool m_GroupsAllowInteraction = true;
        /// <summary>
        /// Reused buffer for GetComponents, so no new list is allocated on each group change.
        /// </summary>
        readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();
        public virtual bool interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                _interactable = value;
                canvasGroup.interactable = value;
                // With blocksRaycasts false, the view stops receiving pointer raycasts, and clicks
                // reach what lies behind it.
                canvasGroup.blocksRaycasts = value;
            }
        }

        /// <summary>
        /// Example: interactable true under a parent group whose interactable is false gives false.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_GroupsAllowInteraction && interactable;
        }

        protected override void OnCanvasGroupChanged()
        {
            base.OnCanvasGroupChanged();

            var groupAllowInteraction = true;

            // The walk starts at this object, so the view's own CanvasGroup, which follows
            // _interactable, also counts.
            var currentGroup = transform;
            while (currentGroup != null)
            {
                currentGroup.GetComponents(m_CanvasGroupCache);

                var shouldBreak = false;
                for (var i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    // A non-interactable group ends the walk after this level, so higher ancestors
                    // cannot override it.
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }

                    // A group that ignores its parents also ends the walk after this level, but
                    // every group on the same object is still checked.
                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }

                if (shouldBreak)
                    break;

                currentGroup = currentGroup.parent;
            }

            if (groupAllowInteraction != m_GroupsAllowInteraction)
            {
                m_GroupsAllowInteraction = groupAllowInteraction;
            }
        }

    }
}
