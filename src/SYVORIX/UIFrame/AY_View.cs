using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
namespace SYVORIX.UIFrame
{
    public class AY_View : MonoBehaviour
    {
        public class ViewUpdatedEvent : UnityEvent<AY_View>
        {
        }

        [System.NonSerialized]
        public ViewUpdatedEvent onInitUpdated = new ViewUpdatedEvent();
        [System.NonSerialized]
        public ViewUpdatedEvent onLoadUpdated = new ViewUpdatedEvent();

        /// <summary>
        /// Starting true makes the first Update fire both events. Because they fire in Update,
        /// listeners added right after OnLoad still get them, as AddView relies on.
        /// </summary>
        protected bool onInitInvoked = true;
        protected bool onLoadInvoked = true;

        [SerializeField]
        public bool ignoreParentInteractable = false;
        
        protected bool _interactable = true;

        public virtual void OnUninit()
        {
        }

        public virtual void OnInit()
        {
            canvasGroup.ignoreParentGroups = ignoreParentInteractable;
            onInitInvoked = true;
        }

        public virtual void OnLoad(object args)
        {
            onLoadInvoked = true;
        }

        public virtual void OnUnload()
        {
            // This also stops pending WaitFor*Do callbacks and any auto-enable timer.
            StopAllCoroutines();
            viewManager.RemoveListenerOfObject(this);
        }

        protected virtual void Update()
        {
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

        private IEnumerator ToWaitForFramesDo(int frameCount, Action fuc)
        {
            // With frameCount 0 or less the callback runs at once inside StartCoroutine. The
            // callback must not be null.
            while (frameCount-- > 0)
            {
                yield return null;
            }
            fuc();
        }

        protected void WaitForFramesDo(int frameCount = 1, Action fuc = null)
        {
            StartCoroutine(ToWaitForFramesDo(frameCount, fuc));
        }

        private IEnumerator ToWaitForSecondsDo(float seconds, Action fuc)
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale 0 the callback never runs.
            yield return new WaitForSeconds(seconds);
            fuc();
        }

        protected void WaitForSecondsDo(float seconds = 1, Action fuc = null)
        {
            StartCoroutine(ToWaitForSecondsDo(seconds, fuc));
        }

        private AY_ViewManager _viewManager;
        public AY_ViewManager viewManager
        {
            get { return _viewManager; }
        }
        public void SetViewManager(AY_ViewManager mgr)
        {
            _viewManager = mgr;
        }

        private string _viewName;
        public string viewName
        {
            get { return _viewName; }
        }

        public void SetViewName(string value)
        {
            _viewName = value;
        }

        private RectTransform _rectTransform;
        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = gameObject.GetComponent<RectTransform>();
                    if (_rectTransform == null)
                    {
                        _rectTransform = gameObject.AddComponent<RectTransform>();
                    }
                }
                return _rectTransform;
            }
        }

        private CanvasGroup _canvasGroup;
        public CanvasGroup canvasGroup
        {
            get 
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.GetComponent<CanvasGroup>();
                    if (_canvasGroup == null)
                    {
                        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                    // A newly created group takes on the current interactable state.
                    _canvasGroup.interactable = interactable;
                    _canvasGroup.blocksRaycasts = interactable;
                }
                return _canvasGroup;
            }
        }

        public void SetIgnoreParentInteractable(bool value) 
        {
            ignoreParentInteractable = value;
            canvasGroup.ignoreParentGroups = ignoreParentInteractable;
        }

        public float alpha
        {
            get { return canvasGroup.alpha; }
            set { canvasGroup.alpha = value; }
        }

        private Coroutine _autoEnableCoroutine;
        private IEnumerator AutoEnable(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetEnable();
        }

        public virtual void SetEnable()
        {
            interactable = true;
            if (_autoEnableCoroutine != null)
            {
                StopCoroutine(_autoEnableCoroutine);
            }   
        }

        public virtual void SetDisable()
        {
            SetDisable(0);
        }

        public void SetDisable(float autoEnableDelay)
        {
            interactable = false;
            if (_autoEnableCoroutine != null)
            {
                StopCoroutine(_autoEnableCoroutine);
            }
            // A delay of 0 or less leaves the view disabled until SetEnable is called.
            if (autoEnableDelay > 0)
            {
                _autoEnableCoroutine = StartCoroutine(AutoEnable(autoEnableDelay));
            }
        }

        public virtual bool interactable
        {
            get { return _interactable; }
            set 
            {
                _interactable = value;
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
        }

        private bool m_GroupsAllowInteraction = true;
        readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();
        /// <summary>
        /// Walks up from this object, including its own groups, and stops at the first group that
        /// blocks interaction or ignores its parents.
        /// </summary>
        private void OnCanvasGroupChanged()
        {
            bool groupAllowInteraction = true;
            Transform t = transform;
            while (t != null)
            {
                t.GetComponents<CanvasGroup>(m_CanvasGroupCache);
                bool shouldBreak = false;
                for (var i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }
                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                if (shouldBreak)
                    break;
                t = t.parent;
            }
            if (groupAllowInteraction != this.m_GroupsAllowInteraction)
            {
                this.m_GroupsAllowInteraction = groupAllowInteraction;
            }
        }

        public virtual bool IsInteractable()
        {
            return m_GroupsAllowInteraction && interactable;
        }

        List<AY_View> subViewList = new List<AY_View>();

        RectTransform _subViewContainer;
        private RectTransform GetSubViewContainer()
        {
            if (_subViewContainer == null)
            {
                // Found by child name; if missing it is created and stretched to fill this view.
                _subViewContainer = transform.Find("SubViewContainer") as RectTransform;
                if (_subViewContainer == null)
                {
                    GameObject go = new GameObject("SubViewContainer");
                    _subViewContainer = go.AddComponent<RectTransform>();
                    _subViewContainer.SetParent(transform);
                    // SetParent keeps world scale, so local scale is reset to 1.
                    _subViewContainer.localScale = Vector3.one;
                    AY_ViewUtil.TransformFullParent(_subViewContainer);
                }
            }
            return _subViewContainer;
        }

        public AY_View GetTopSubView()
        {
            if (subViewList.Count <= 0)
            {
                return null;
            }
            else
            {
                // The most recently added sub view counts as the top.
                return subViewList[subViewList.Count - 1];
            }
        }

        protected virtual string screenFormat
        {
            get { return "Prefabs/Screens/{0}"; }
        }

        protected virtual string dlgFormat
        {
            get { return "Prefabs/Dialogs/{0}"; }
        }

        protected virtual string hudFormat
        {
            get { return "Prefabs/Huds/{0}"; }
        }

        protected virtual string loadingFormat
        {
            get { return "Prefabs/Loadings/{0}"; }
        }

        protected virtual string msgFormat
        {
            get { return "Prefabs/Messages/{0}"; }
        }

        protected string GetViewSource(AY_ViewType viewType, string viewName)
        {
            if (viewType == AY_ViewType.Screen)
            {
                return string.Format(screenFormat, viewName);
            }
            else if (viewType == AY_ViewType.Dialog)
            {
                return string.Format(dlgFormat, viewName);
            }
            else if (viewType == AY_ViewType.Hud)
            {
                return string.Format(hudFormat, viewName);
            }
            else if (viewType == AY_ViewType.Loading)
            {
                return string.Format(loadingFormat, viewName);
            }
            else if (viewType == AY_ViewType.Message)
            {
                return string.Format(msgFormat, viewName);
            }
            return null;
        }

        protected AY_ViewType GetViewType(AY_View view)
        {
            if (view is AY_ScreenView)
            {
                return AY_ViewType.Screen;
            }
            else if (view is AY_DialogView)
            {
                return AY_ViewType.Dialog;
            }
            else if (view is AY_HudView)
            {
                return AY_ViewType.Hud;
            }
            else if (view is IAY_MessageView)
            {
                return AY_ViewType.Message;
            }
            return AY_ViewType.None;
        }

        protected AY_View GenerateView(GameObject parent, AY_ViewType viewType, string viewName)
        {
            AY_View ret;
            string url = GetViewSource(viewType, viewName);
            GameObject prefab = Resources.Load(url) as GameObject;
            if (prefab)
            {
                var newObj = Instantiate(prefab);
                ret = newObj.GetComponent<AY_View>();
                if (ret != null)
                {
                    // The view's local scale is reset to 1 after parenting.
                    ret.gameObject.transform.SetParent(parent.transform);
                    ret.rectTransform.localScale = Vector3.one;
                    ret.SetViewName(viewName);
                }
            }
            else
            {
                throw new System.Exception("[" + GetType() + "]无法找到所指定的prefab{" + url + "}");
            }
            return ret;
        }

        protected AY_View GenerateView(GameObject parent, AY_ViewType viewType, string viewName, GameObject prefab)
        {
            AY_View ret;
            if (prefab)
            {
                var newObj = Instantiate(prefab);
                ret = newObj.GetComponent<AY_View>();
                if (ret != null)
                {
                    ret.gameObject.transform.SetParent(parent.transform);
                    ret.rectTransform.localScale = Vector3.one;
                    ret.SetViewName(viewName);
                }
            }
            else
            {
                throw new System.Exception("[" + GetType() + "]无法在viewManager中找到所指定的prefab.");
            }
            return ret;
        }

        public AY_View AddView(AY_ViewType viewType, string viewName, Hashtable effectArgs = null, object args = null)
        {
            var viewContainer = GetSubViewContainer();
            var view = GenerateView(viewContainer.gameObject, viewType, viewName);
            view.SetViewManager(viewManager);
            view.OnInit();
            // The new view stays hidden and non-interactable until its enter effect completes.
            view.alpha = 0;
            view.interactable = false;
            // Added before OnLoad, so GetTopSubView already returns it during loading.
            subViewList.Add(view);
            view.OnLoad(args);

            Action<object> OnEffectComplete = delegate(object data)
            {
                // Sub views must be AY_UIView; any other type throws here.
                var uiView = view as AY_UIView;
                uiView.OnEnterEnd();
                view.interactable = true;
            };

            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }

            if (effectArgs.Contains("name"))
            {
                // A "name" key replaces the whole table with the predefined one, and other keys
                // passed in are dropped.
                effectArgs = AY_ViewManager.main.GetPredefineEffect(effectArgs["name"].ToString());
            }

            // None and Slide effects skip the transition: the view shows at once and completes
            // synchronously.
            if (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim") ||
                 (effectArgs["effect"].ToString() != "None" && !effectArgs["effect"].ToString().Contains("Slide")))
            {
                UnityAction<AY_View> OnLoadUpdated = null;
                // The handler removes itself, so it runs only once, on the first Update after
                // OnLoad.
                OnLoadUpdated = delegate(AY_View v)
                {
                    view.onLoadUpdated.RemoveListener(OnLoadUpdated);
                    var uiView = view as AY_UIView;
                    uiView.OnEnterBegin();
                    // Runs on this parent's coroutine; if the parent unloads within those 5
                    // frames, the child never becomes visible or interactable.
                    WaitForFramesDo(5, delegate()
                    {
                        view.alpha = 1f;
                        if (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim"))
                        {
                            AY_TransitionEffect.TransitWithViewAnim(gameObject, view.gameObject, true, effectArgs, OnEffectComplete);
                        }
                        else
                        {
                            AY_TransitionEffect.Transit(gameObject, view.gameObject, (int)AY_TransitionType.Overlap, effectArgs, OnEffectComplete);
                        }
                    });
                };
                view.onLoadUpdated.AddListener(OnLoadUpdated);
            }
            else
            {
                view.alpha = 1f;
                OnEffectComplete.Invoke(null);
            }

            return view;
        }

        public void CloseView(AY_View view, bool destroyView = true, Hashtable effectArgs = null)
        {
            // Input is blocked at once so the closing view takes no clicks during its exit effect.
            view.interactable = false;

            var uiView = view as AY_UIView;
            uiView.OnExitBegin();

            Action<object> completeFuc = delegate(object data)
            {
                var closedUIView = view as AY_UIView;
                closedUIView.OnExitEnd();
                // Removed only on completion, so during the exit effect GetTopSubView still
                // returns the closing view.
                subViewList.Remove(view);
                if (destroyView)
                {
                    DestroyView(view);
                }
            };

            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }

            if (effectArgs.Contains("name"))
            {
                effectArgs = AY_ViewManager.main.GetPredefineEffect(effectArgs["name"].ToString());
            }

            // On close, a Slide effect with no view animations also completes at once.
            if (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim") || effectArgs["effect"].ToString() != "None")
            {
                if (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(view.gameObject, gameObject, false, effectArgs, completeFuc);
                }
                else if (!effectArgs["effect"].ToString().Contains("Slide"))
                {
                    AY_TransitionEffect.Transit(view.gameObject, gameObject, (int)AY_TransitionType.Keep, effectArgs, completeFuc);
                }
                else
                {
                    completeFuc(null);
                }
            }
            else
            {
                completeFuc(null);
            }
        }

        public void DestroyView(AY_View view)
        {
            view.OnUnload();
            view.OnUninit();
            // Hidden at once, because Destroy only takes effect at the end of the frame.
            view.gameObject.SetActive(false);
            GameObject.DestroyObject(view.gameObject);
            // This runs on every destroyed view, so each close pays for an asset sweep.
            Resources.UnloadUnusedAssets();
        }
    }
}
