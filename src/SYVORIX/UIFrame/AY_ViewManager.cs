#define USE_SLIDE
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static SelbeRix.Analytics.GameAnalytics;
using SelbeRix.Utils.SimpleJSON;
using RalbeVex.Public;
using SYVORIX.UIFrame;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// view manager
    /// 
    /// information:
    ///     layers: views are displayed on the cache, screen, dialog, hud, loading and msg layers.
    ///             Modal dialogs share an overlay on the dialog layer.
    /// 
    /// open view
    ///  
    ///     The screen:
    ///       AY_ViewManager.main.GotoScreen( "GameScreen", effectArgs, args ); 
    ///       effectArgs and args may be null.
    ///     Dialog:
    ///       AY_ViewManager.main.PopupDialog( "LevelCompleted", effectArgs, args );
    ///     Hud:
    ///       AY_ViewManager.main.AddHud( "GameHud", effectArgs, args ); 
    ///     Message:
    ///       AY_ViewManager.ShowMessage( kind, "this is a message." );
    ///     
    ///   A predefined effect is selected by name:
    ///   AY_ViewManager.main.GotoScreen( "GameScreen", AY_Tween.Hash( "name", "screenForward" ), null );
    /// 
    /// </summary>
    public class AY_ViewManager : AY_View
    {
        private static AY_ViewManager _main = null;

        public static AY_ViewManager main
        {
            get
            {
                if (_main == null)
                {
                    AY_ViewManager[] vms = FindObjectsOfType<AY_ViewManager>();
                    for (int i = 0; i < vms.Length; i++)
                    {
                        if (vms[i].tag.ToLower() == "viewroot")
                        {
                            _main = vms[i];
                            break;
                        }
                    }
                }
                return _main;
            }
        }

        [SerializeField]
        private GameObject[] prefabs; 

        public string defaultViewName = "HomeScreen";

        public const string ViewMgrLogTag = "viewmgr";
        public bool immediatelyDestroy = true;

        public string explicitCacheScreens;
        private List<string> explicitCacheScreenList;
        public string explicitCacheDialogs;
        private List<string> explicitCacheDialogList;
        Dictionary<string, AY_View> cacheViews = new Dictionary<string, AY_View>();

        [SerializeField]
        private string m_PopupDisableHuds = "BannerHud";
        private List<string> popupDisableHudList;

        [SerializeField]
        private Canvas m_MainCanvas;
        public Canvas MainCanvas { get { return m_MainCanvas; } }

        public ModalOverlayDef modalOverlayDef
        {
            get
            {
                return m_ModalOverlayDef;
            }
        }

        [SerializeField]
        private ModalOverlayDef m_ModalOverlayDef = new ModalOverlayDef();

        [SerializeField]
        private RectTransform m_MainPanel;
        GameObject cacheLayer;
        GameObject screenLayer;
        GameObject dialogLayer;
        GameObject hudLayer;
        GameObject loadingLayer;
        GameObject msgLayer;

        [SerializeField]
        TextAsset m_SettingsProvider;
        JSONArray effectParamJSNArr;

        bool _unloadAssetsOnViewClosed = true;
        bool _inited = false;

        RalbeVex.Public.AY_EventDispatcher dispatcher = RalbeVex.Public.AY_EventDispatcher.Instance;

        AY_ScreenView _currentScreenView = null;
        AY_ScreenView _nextScreenView = null;

        [SerializeField, Range(1, 60)]
        int m_EffectPrepareFrame = 5;

        public bool unloadAssetsOnViewClosed
        {
            get
            {
                return _unloadAssetsOnViewClosed;
            }
            set
            {
                _unloadAssetsOnViewClosed = value;
            }
        }

        [System.Serializable]
        public class EffectVarItem
        {
            public string key;
            public string value;
        }

        [System.Serializable]
        public class EffectDef
        {
            public string name;
            public AY_EffectType type = AY_EffectType.None;
            public float duration = 0.3f;
            public AY_EffectEase ease = AY_EffectEase.Linear;
            public AnimationCurve curve;
            public EffectVarItem[] vars = new EffectVarItem[0];

            public EffectDef( string name, AY_EffectType type = AY_EffectType.None, float duration = 0.3f, AY_EffectEase ease = AY_EffectEase.Linear )
            {
                this.name = name;
                this.type = type;
                this.duration = duration;
                this.ease = ease;
            }
        }
        [SerializeField]
        public EffectDef[] m_PredefineEffect = new EffectDef[] {
            new EffectDef( "screenForward",AY_EffectType.SlideToLeft,0.5f,AY_EffectEase.InSine ),
            new EffectDef( "screenBack",AY_EffectType.SlideToRight,0.5f,AY_EffectEase.InSine ),
            new EffectDef( "dialogOpen",AY_EffectType.FadeIn,0.4f,AY_EffectEase.OutSine ),
            new EffectDef( "dialogClose",AY_EffectType.FadeOut,0.4f,AY_EffectEase.InSine ),
            new EffectDef( "hudOpen",AY_EffectType.FadeIn,0.4f,AY_EffectEase.OutSine ),
            new EffectDef( "hudClose",AY_EffectType.FadeOut,0.4f,AY_EffectEase.InSine ),
            new EffectDef( "subViewOpen",AY_EffectType.FadeIn,0.3f,AY_EffectEase.OutSine ),
            new EffectDef( "subViewClose",AY_EffectType.FadeOut,0.3f,AY_EffectEase.InSine )
            ,new EffectDef( "screenForwardNone",AY_EffectType.SlideNone,0.5f,AY_EffectEase.InSine )
        };
        
        EffectDef GetPredefineEffectDef( string name )
        {
            EffectDef def = null;
            for ( int i = 0; i < m_PredefineEffect.Length; i++ )
            {
                if ( m_PredefineEffect[i].name == name )
                {
                    def = m_PredefineEffect[i];
                    break;
                }
            }
            return def;
        }
        /// <summary>
        /// register effect def
        /// </summary>
        /// <param name="def"></param>
        public void AddPredefineEffect( EffectDef def )
        {
            List<EffectDef> defs = new List<EffectDef>( m_PredefineEffect );
            defs.Add( def );
            m_PredefineEffect = defs.ToArray();
        }

        public Hashtable GetPredefineEffect( string name )
        {
            Hashtable args = null;
            EffectDef def = GetPredefineEffectDef( name );

            if ( def != null )
            {
                args = AY_Tween.Hash( "effect", def.type, "easetype", def.ease, "easecurve", def.curve, "time", def.duration );
                EffectVarItem[] vars = def.vars;
                if ( vars.Length > 0 )
                {
                    for ( int i = 0; i < vars.Length; i++ )
                    {
                        args.Add( vars[i].key, vars[i].value );
                    }
                }
            }
            else
            {
                args = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            return args;
        }
        /// <summary>
        /// 加载用户自定义格式 的asset 文件
        /// 包含 一系列的效果参数格式
        /// </summary>
        private void ParseSettingData()
        {
            if ( m_SettingsProvider == null )
            {
                return;
            }

            JSONNode settings = JSONNode.Parse( m_SettingsProvider.text, true );
            if ( settings["effectparams"] != null )
                effectParamJSNArr = settings["effectparams"].AsArray;
        }


        public Hashtable GetEffectParam( string to, string from = null, int tag = 0, string defaultName = null )
        {
            Hashtable args = null;
            if ( effectParamJSNArr == null )
            {
                if ( !string.IsNullOrEmpty( defaultName ) )
                {
                    args = new Hashtable();
                    args[ "name" ] = defaultName;
                }
                return args;
            }

            JSONNode item = null;
            if ( !string.IsNullOrEmpty( to ) )
            {
                foreach ( JSONNode node in effectParamJSNArr )
                {
                    if ( node["to"] != null && node["to"].Value.ToLower() == to.ToLower() )
                    {
                        if ( node["from"] != null && !string.IsNullOrEmpty( from ) )
                        {
                            if ( node["from"].Value.ToLower() == from.ToLower() )
                            {
                                if ( node["tag"] != null )
                                {
                                    if ( node["tag"].AsInt == tag )
                                    {
                                        item = node;
                                    }
                                }
                                else
                                {
                                    if ( tag == 0 )
                                    {
                                        item = node;
                                    }
                                }
                            }
                        }
                        else if ( node["from"] == null && string.IsNullOrEmpty( from ) )
                        {
                            if ( node["tag"] != null )
                            {
                                if ( node["tag"].AsInt == tag )
                                {
                                    item = node;
                                }
                            }
                            else
                            {
                                if ( tag == 0 )
                                {
                                    item = node;
                                }
                            }
                        }
                        if ( item != null )
                            break;
                    }
                }
            }
            if ( item != null )
            {
                JSONNode def = null;
                if ( item["def"] == null )
                {
                    GameDebug.LogWarning( ViewMgrLogTag, "effect params format error!" );
                }
                else
                {
                    def = item["def"];
                    args = new Hashtable();
                    if ( def["name"] != null )
                    {
                        args[ "name" ] = def["name"].Value;
                    }
                    else if ( def["exitanim"] != null || def["enteranim"] != null )
                    {
                        if ( def["exitanim"] != null )
                        {
                            args[ "exitanim" ] = def["exitanim"].Value;
                        }
                        if ( def["enteranim"] != null )
                        {
                            args[ "enteranim" ] = def["enteranim"].Value;
                        }
                        if ( def["blendingtime"] != null )
                        {
                            args[ "blendingtime" ] = def["blendingtime"].AsFloat;
                        }
                    }
                }
                if ( def != null )
                    GameDebug.Log( ViewMgrLogTag, "From:{" + from + "}-> exit: [" + (string)def["exitanim"] + "] ====> To:{" + to + "}->enter: [" + (string)def["enteranim"] + "]     blendingtime:" + (string)def["blendingtime"] );
            }
            else if ( !string.IsNullOrEmpty( defaultName ) )
            {
                args = new Hashtable();
                args[ "name" ] = defaultName;
            }
            return args;
        }

        public bool Inited
        {
            get { return _inited; }
            set { _inited = value; }
        }

        public void Init()
        {
            ParseSettingData();

            if ( m_PopupDisableHuds != null )
            {
                string[] arr = m_PopupDisableHuds.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
                popupDisableHudList = new List<string>( arr );
            }

            InitLayer();
            
            PreloadCacheViews();
            if ( !string.IsNullOrEmpty( defaultViewName ) )
            {
                _inited = true;
            }
        }

        private void InitLayer()
        {
            //Main Panel
            cacheLayer = addLayer( "CacheLayer", m_MainPanel.transform );
            cacheLayer.SetActive( false );
            screenLayer = addLayer( "ScreenLayer", m_MainPanel.transform );
            dialogLayer = addLayer( "DialogLayer", m_MainPanel.transform );
            hudLayer = addLayer( "HudLayer", m_MainPanel.transform );
            loadingLayer = addLayer( "LoadingLayer", m_MainPanel.transform );
            msgLayer = addLayer( "MsgLayer", m_MainPanel.transform );
        }

        private GameObject addLayer( string name, Transform parent )
        {
            GameObject layer = new GameObject( name );
            layer.AddComponent<RectTransform>();
            layer.transform.SetParent( parent );
            (layer.transform as RectTransform).TransformFullParent();
            if ( name == "DialogLayer" )
            {

                Canvas canvas = layer.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = (int)Layers.Dialog;
                layer.AddComponent<GraphicRaycaster>();
            }
            else if ( name == "LoadingLayer" )
            {

                Canvas canvas = layer.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = (int)Layers.Loading;
                layer.AddComponent<GraphicRaycaster>();
            }
            return layer;
        }

        public GameObject GetLayer( string name )
        {
            if ( name == "screen" )
            {
                return screenLayer;
            }
            else if ( name == "dialog" )
            {
                return dialogLayer;
            }
            else if ( name == "hud" )
            {
                return hudLayer;
            }
            else if ( name == "loading" )
            {
                return loadingLayer;
            }
            else if ( name == "msg" )
            {
                return msgLayer;
            }
            return null;
        }

        //获得dialog、screen的切换、view相关动画是否结束或view没有进行打开或关闭操作
        private void TrySetEnable()
        {
            if ( !IsScreenTransiting() && !IsDlgOpeningOrClosing() )
            {
                SetEnable();
            }
        }
        //判断viewmanager层中是否有正在执行的效果 包括界面切换  对话框弹出或关闭
        public bool IsTransiting()
        {
            return IsScreenTransiting() || IsDlgOpeningOrClosing();
        }

        private bool IsVaildEffectArgs( Hashtable args )
        {
            return args.ContainsKey( "enteranim" ) || args.ContainsKey( "exitanim" ) || args["effect"].ToString() != AY_EffectType.None.ToString();
        }

        //添加view到相应的layer
        private AY_View AddViewToLayer( GameObject layer, AY_ViewType viewType, string viewName, float initAlpha = 1 )
        {
            AY_View view = null;
            view = GetViewFromCache( viewType, viewName );
            if ( view != null )
            {
                view.gameObject.SetActive( true );
            }
            if ( view == null )
            {
                //Create
                GameObject prefab = FindPrefabInPrePrabsArr( viewName );
                if ( prefab != null )
                {
                    view = GenerateView( layer, viewType, viewName, prefab );
                }
                else
                {
                    view = GenerateView( layer, viewType, viewName );
                }

                view.SetViewManager( this );
                view.OnInit();
            }

            view.gameObject.transform.SetParent( layer.transform );
            view.alpha = initAlpha;
            if ( view.gameObject.name.EndsWith( "(Clone)" ) )
            {
                view.gameObject.name = view.gameObject.name.Substring( 0, view.gameObject.name.Length - 7 );
            }

            return view;
        }

        /// <summary>
        /// 从预设的prefab容器里寻找prefab
        /// </summary>
        public GameObject FindPrefabInPrePrabsArr(string viewName)
        {
            for(int i = 0; i < prefabs.Length; i++)
            {
                if(prefabs[i] != null && prefabs[i].name == viewName)
                {
                    return prefabs[i];
                }
            }

            return null;
        }

        private void CloseView( AY_View view )
        {
            view.OnUnload();
            AY_ViewType viewType = GetViewType( view );
            if ( immediatelyDestroy )
            {
                if ( !IsExplicitCache( viewType, view.viewName ) )
                {
                    view.OnUninit();
                    view.gameObject.SetActive( false );
                    DestroyObject( view.gameObject );
                }
                else
                {
                    CacheView( viewType, view );
                }
            }
            else
            {
                CacheView( viewType, view );
            }
            if ( _unloadAssetsOnViewClosed )
            {
                UnloadUnusedAssets();
            }
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        private void PreloadCacheViews()
        {
            AY_View view;
            if ( explicitCacheScreens != null )
            {
                string[] arr = explicitCacheScreens.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
                explicitCacheScreenList = new List<string>( arr );
                if ( explicitCacheScreenList.Count > 0 )
                {
                    for ( int i = 0; i < explicitCacheScreenList.Count; i++ )
                    {
                        string viewName = "Screen-" + explicitCacheScreenList[i];
                        if ( !cacheViews.ContainsKey( viewName ) )
                        {
                            view = null;
                            view = AddViewToLayer( cacheLayer, AY_ViewType.Screen, explicitCacheScreenList[i] );
                            if ( view != null )
                            {
                                cacheViews[viewName] = view;
                            }
                        }
                    }
                }
            }

            if ( explicitCacheDialogs != null )
            {
                string[] arr = explicitCacheDialogs.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
                explicitCacheDialogList = new List<string>( arr );
                if ( explicitCacheDialogList.Count > 0 )
                {
                    for ( int i = 0; i < explicitCacheDialogList.Count; i++ )
                    {
                        string viewName = "Dialog-" + explicitCacheDialogList[i];
                        if ( !cacheViews.ContainsKey( viewName ) )
                        {
                            view = null;
                            view = AddViewToLayer( cacheLayer, AY_ViewType.Screen, explicitCacheDialogList[i], 1 );
                            if ( view != null )
                            {
                                cacheViews[viewName] = view;
                            }
                        }
                    }
                }
            }
        }

        bool IsExplicitCache( AY_ViewType viewType, string viewName )
        {
            if ( viewType == AY_ViewType.Screen )
            {
                return explicitCacheScreenList.IndexOf( viewName ) != -1;
            }
            else if ( viewType == AY_ViewType.Dialog )
            {
                return explicitCacheDialogList.IndexOf( viewName ) != -1;
            }
            return false;
        }

        AY_View GetViewFromCache( AY_ViewType viewType, string viewName )
        {
            string key = viewType.ToString() + "-" + viewName;
            if ( cacheViews.ContainsKey( key ) )
            {
                return cacheViews[key];
            }
            return null;
        }

        void CacheView( AY_ViewType viewType, AY_View view )
        {
            if ( view != null )
            {
                view.gameObject.SetActive( false );
                view.rectTransform.SetParent( cacheLayer.transform );
                string key = viewType.ToString() + "-" + view.viewName;
                if ( !cacheViews.ContainsKey( key ) )
                {
                    cacheViews[key] = view;
                }
            }
        }

        public AY_View[] GetCurrViews()
        {
            List<AY_View> views = new List<AY_View>();
            if ( _currentScreenView != null )
                views.Add( _currentScreenView );

            for ( int i = 0; i < dlgList.Count; i++ )
            {
                views.Add( dlgList[i].view );
            }
            return views.ToArray();
        }

        public AY_View GetCurrScreenOrDialog()
        {
            if ( GetDialogCount() > 0 )
            {
                return GetDialog( GetCurrDialogName() );
            }
            else
            {
                return GetCurrScreen();
            }
        }

        public string GetCurrScreenOrDialogName()
        {
            if ( GetDialogCount() > 0 )
            {
                return GetCurrDialogName();
            }
            else
            {
                return GetCurrScreenName();
            }
        }

        void UpdateADBannerByExit( AY_UIView nextView )
        {
        }
        void UpdateADBannerByEnter( AY_UIView currView )
        {
        }

        void UpdateADBanner( AY_UIView currView )
        {
        }

        bool IsScreenTransiting()
        {
            return _nextScreenView != null;
        }

        public void GotoScreen( string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null )
        {
            GotoScreen( viewName, AY_Tween.Hash( "effect", effectType ), args );
        }

        IEnumerator OnScreenEffectCompleteEnumerator( object args )
        {
            yield return 1;
            string fromScreen = string.Empty;
            if ( _currentScreenView && !_firstEnterWithAnim )
            {
                fromScreen = _currentScreenView.viewName;
                _currentScreenView.OnExitEnd();
                yield return 1;
                CloseView( _currentScreenView );
                yield return 1;
            }
            string toScreen = _nextScreenView.viewName;
            _currentScreenView = _nextScreenView;
            _firstEnterWithAnim = false;
            UpdateADBannerByEnter( _currentScreenView );
            _currentScreenView.OnEnterEnd();
            Hashtable table = new Hashtable();
            table["enter"] = toScreen;
            table["exit"] = fromScreen;
            Dispatch( "enterEnd", table );
            _nextScreenView = null;
            TrySetEnable();
            TrackService.LogScreenEnter( _currentScreenView.viewName );
        }

        void OnScreenEffectComplete( object args )
        {
            StartCoroutine( OnScreenEffectCompleteEnumerator( args ) );
        }

        void OnNextScreenViewLoadUpdated( AY_View v )
        {
            _nextScreenView.onLoadUpdated.RemoveListener( OnNextScreenViewLoadUpdated );
            Action doTransit = () =>
            {
                if ( _currentScreenView != null && !_firstEnterWithAnim )
                {
                    _currentScreenView.OnExitBegin();
                }
                _nextScreenView.alpha = 1f;
                GameObject currview = null;
                if ( !_firstEnterWithAnim )
                {
                    currview = _currentScreenView != null ? _currentScreenView.gameObject : null;
                }
                GameObject nextview = _nextScreenView.gameObject;

                if ( nextScreenEffArgs.Contains( "enteranim" ) || nextScreenEffArgs.Contains( "exitanim" ) )
                {
                    AY_TransitionEffect.TransitWithViewAnim( currview, nextview, true, nextScreenEffArgs , OnScreenEffectComplete );
                }
                else
                {
                    AY_TransitionEffect.Transit( currview, nextview, (int)AY_TransitionType.Overlap, nextScreenEffArgs, OnScreenEffectComplete );
                }
            };
            _nextScreenView.OnEnterBegin();
            if ( _currentScreenView != null )
            {
                WaitForFramesDo( m_EffectPrepareFrame, doTransit );
            }
            else
            {
                WaitForFramesDo( m_EffectPrepareFrame, doTransit );
            }
        }
        bool _firstEnterWithAnim = false;
        Hashtable nextScreenEffArgs;

        #region 界面切换

        public void GotoScreen( string viewName, Hashtable effectArgs, object args = null )
        {
            if ( IsScreenTransiting() )
                return;
            if ( effectArgs == null )
            {
                effectArgs = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            if ( effectArgs.ContainsKey( "name" ) )
            {
                effectArgs = GetPredefineEffect( effectArgs["name"].ToString() );
            }
            SetDisable();
            nextScreenEffArgs = effectArgs;
            if ( IsVaildEffectArgs( effectArgs ) )
            {

                _nextScreenView = AddViewToLayer( screenLayer, AY_ViewType.Screen, viewName, 0 ) as AY_ScreenView;

                if ( _currentScreenView == null )
                {
                    _currentScreenView = _nextScreenView;
                    _firstEnterWithAnim = true;
                }
                UpdateADBannerByExit( _nextScreenView );
                _nextScreenView.OnLoad( args );
#if USE_SLIDE
                _nextScreenView.onLoadUpdated.AddListener( OnNextScreenViewLoadUpdated );
#endif
            }
            else
            {
                string fromScreen = string.Empty;
                if ( _currentScreenView )
                {
                    fromScreen = _currentScreenView.viewName;
                    _currentScreenView.OnExitBegin();
                    _currentScreenView.OnExitEnd();
                    CloseView( _currentScreenView );
                }
                _currentScreenView = AddViewToLayer( screenLayer, AY_ViewType.Screen, viewName ) as AY_ScreenView;
                string toScreen = _currentScreenView.viewName;
                _currentScreenView.OnLoad( args );
                _currentScreenView.OnEnterBegin();
                _currentScreenView.OnEnterEnd();
                Hashtable table = new Hashtable();
                table["enter"] = toScreen;
                table["exit"] = fromScreen;
                Dispatch( "enterEnd", table );
                TrySetEnable();
                TrackService.LogScreenEnter( _currentScreenView.viewName );
            }

        }

        public string GetCurrScreenName()
        {
            return _currentScreenView ? _currentScreenView.viewName : null;
        }

        public AY_ScreenView GetCurrScreen()
        {
            return _currentScreenView;
        }

        public void GotoScreenForward( string Screen, object args = null )
        {
            GotoScreen( Screen, AY_Tween.Hash( "name", "screenForward" ), args );
        }

        public void GotoScreenBack( string Screen, object args = null )
        {
            GotoScreen( Screen, AY_Tween.Hash( "name", "screenBack" ), args );
        }

        #endregion

        #region 对话框关闭弹出

        List<DialogGroup> dlgList = new List<DialogGroup>();

        bool IsDlgOpeningOrClosing()
        {
            bool found = false;
            for ( int i = 0; i < dlgList.Count; i++ )
            {
                if ( dlgList[i].isClosing || dlgList[i].isOpening )
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        int GetIsModalDlgCount()
        {
            int count = 0;
            for ( int i = 0; i < dlgList.Count; i++ )
            {
                if ( dlgList[i].isModal )
                    count++;
            }
            return count;
        }

        int GetDialogIndex( string name )
        {
            int count = dlgList.Count;
            int index = -1;
            for ( int i = 0; i < count; i++ )
            {
                if ( dlgList[i].key == name )
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        int GetDialogIndex( AY_DialogView dlgView )
        {
            int count = dlgList.Count;
            int index = -1;
            for ( int i = 0; i < count; i++ )
            {
                if ( dlgList[i].view == dlgView )
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        int GetDialogIndexFromTop( string name )
        {
            int count = dlgList.Count;
            int index = -1;
            for ( int i = count - 1; i >= 0; i-- )
            {
                if ( dlgList[i].key == name )
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        internal DialogGroup GetDialogGroup( AY_DialogView dlgView )
        {
            DialogGroup dg = null;
            foreach ( DialogGroup d in dlgList )
            {
                if ( d.view == dlgView )
                {
                    dg = d;
                    break;
                }
            }
            return dg;
        }

        void SetDisableHudsInteractable( bool interactable )
        {
            if ( hudViewList.Count < 1 ) return;
            List<AY_HudView> tmp = new List<AY_HudView>();
            foreach ( AY_HudView h in hudViewList )
            {
                if ( popupDisableHudList.IndexOf( h.name ) > -1 )
                {
                    tmp.Add( h );
                }
            }
            foreach ( AY_HudView h in tmp )
            {
                h.interactable = interactable;
            }
        }

        void OnDlgCloseComplete( object args )
        {
            AY_UIView nextView = _currentScreenView;
            if ( dlgList.Count > 1 )
            {
                nextView = dlgList[dlgList.Count - 2].view;
            }
            DialogGroup closingGroup = args as DialogGroup;
            string name = closingGroup.view.viewName;
            closingGroup.view.OnExitEnd();

            closingGroup.isClosing = false;
            TrySetEnable();

            CloseView( closingGroup.view );
            dlgList.Remove( closingGroup );
            //close
            if ( dlgList.Count <= 0 )
            {
                SetDisableHudsInteractable( true );
            }
            else
            {
                StartCoroutine( FinishSetOverlayDepth() );
            }
            UpdateADBanner( nextView );
        }

        public void CloseDialog( int index, Hashtable effectArgs )
        {
            if ( index < 0 || index > dlgList.Count - 1 ) return;
            DialogGroup closingGroup = dlgList[index];
            closingGroup.isClosing = true;
            if ( effectArgs == null )
            {
                effectArgs = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            if ( effectArgs.ContainsKey( "name" ) )
            {
                effectArgs = GetPredefineEffect( effectArgs["name"].ToString() );
            }
            AY_UIView nextView = _currentScreenView;
            if ( dlgList.Count > 1 )
            {
                nextView = dlgList[dlgList.Count - 2].view;
            }

            Action dispose = () =>
            {
                for ( int i = dlgList.Count - 1; i > -1; i-- )
                {
                    if ( dlgList[i].isModal && dlgList[i] != closingGroup )
                    {
                        dlgList[i].overlay = closingGroup.overlay;
                        closingGroup.overlay = null;

                        break;
                    }
                }
            };

            if ( IsVaildEffectArgs( effectArgs ) )
            {

                SetDisable();
                closingGroup.view.OnExitBegin();
                if ( effectArgs.Contains( "enteranim" ) || effectArgs.Contains( "exitanim" ) )
                {
                    AY_TransitionEffect.TransitWithViewAnim( closingGroup.view.gameObject, _currentScreenView.gameObject, false, effectArgs, OnDlgCloseComplete, closingGroup );
                }
                else
                {
                    AY_TransitionEffect.Transit( closingGroup.view.gameObject, _currentScreenView.gameObject, (int)AY_TransitionType.Keep, effectArgs, OnDlgCloseComplete, closingGroup );
                }

                if ( closingGroup.isModal && closingGroup.overlay != null )
                {
                    if ( GetIsModalDlgCount() >= 2 )
                        dispose();
                    else
                    {
                        closingGroup.overlay.Close();
                        closingGroup.overlay = null;
                    }
                }
            }
            else
            {
                if ( closingGroup.isModal && closingGroup.overlay != null )
                {
                    if ( GetIsModalDlgCount() >= 2 )
                        dispose();
                    else
                    {
                        closingGroup.overlay.CloseNow();
                        closingGroup.overlay = null;
                    }
                }
                OnDlgCloseComplete( closingGroup );
            }
        }

        public void CloseAllDialog()
        {
            int count = dlgList.Count;
            for ( int i = count - 1; i >= 0; i-- )
            {
                CloseDialog( i, AY_EffectType.None );
            }
        }

        public void CloseCurrDialog( AY_EffectType effectType = AY_EffectType.None )
        {
            if ( dlgList.Count < 1 ) return;
            CloseDialog( dlgList[dlgList.Count - 1].key, effectType );
        }

        public void CloseCurrDialog( Hashtable effectArgs )
        {
            if ( dlgList.Count < 1 ) return;
            CloseDialog( dlgList[dlgList.Count - 1].key, effectArgs );
        }

        public void CloseCurrDialogByDef()
        {
            CloseCurrDialog( AY_Tween.Hash( "name", "dialogClose" ) );
        }

        public void CloseDialog( string viewName, AY_EffectType effectType = AY_EffectType.None )
        {
            CloseDialog( GetDialogIndexFromTop( viewName ), effectType );
        }

        public void CloseDialog( string viewName, Hashtable effectArgs )
        {
            CloseDialog( GetDialogIndexFromTop( viewName ), effectArgs );
        }

        public void CloseDialog( int index, AY_EffectType effectType = AY_EffectType.None )
        {
            if ( index < 0 || index > dlgList.Count - 1 ) return;
            CloseDialog( index, AY_Tween.Hash( "effect", effectType ) );
        }

        public void CloseDialog( AY_DialogView dlgView, AY_EffectType effectType = AY_EffectType.None )
        {
            CloseDialog( GetDialogIndex( dlgView ), effectType );
        }

        public void CloseDialog( AY_DialogView dlgView, Hashtable effectArgs )
        {
            CloseDialog( GetDialogIndex( dlgView ), effectArgs );
        }
        #endregion
        #region 遮罩层的设置
        IEnumerator FinishSetOverlayDepth()
        {
            yield return new WaitForEndOfFrame();
            for ( int i = dlgList.Count - 1; i > -1; i-- )
            {
                if ( dlgList[i].overlay != null )
                {
                    Transform tr = dlgList[i].overlay.transform;
                    tr.SetSiblingIndex( tr.parent.childCount - 2 );
                    break;
                }
            }
        }

        ModalOverlay AddOverlay()
        {
            ModalOverlay overlay = null;
            ModalOverlay canUseOverlay = null;
            //先判断该dlg添加时有无上一个dlg, 上一个是否含有overlay。
            if ( dlgList.Count > 0 )
            {
                for ( int i = dlgList.Count - 1; i > -1; i-- )
                {
                    if ( dlgList[i].overlay != null )
                    {
                        overlay = dlgList[i].overlay;
                        dlgList[i].overlay = null;
                        break;
                    }
                }
                if ( overlay != null )
                {
                    canUseOverlay = overlay;
                }
            }
            //如果没有，new 一个。
            if ( canUseOverlay == null )
            {
                GameObject go = new GameObject( "Overlay" );
                go.transform.SetParent( dialogLayer.transform );
                go.AddComponent<RectTransform>();
                ( go.transform as RectTransform ).TransformFullParent();
                go.GetComponent<RectTransform>().offsetMin = Vector3.one * -500;
                go.GetComponent<RectTransform>().offsetMax = Vector3.one * 500;
                Hashtable table = null;
                if ( modalOverlayDef.type == ModalOverlayType.BlurZoomOut || modalOverlayDef.type == ModalOverlayType.Blur )
                {
                    table = new Hashtable();
                    table["zoomout"] = true;
                    canUseOverlay = go.AddComponent<BlurZoomOutOverlay>();

                    if ( modalOverlayDef.type == ModalOverlayType.Blur )
                    {
                        table["zoomout"] = false;
                    }
                }
                else
                {
                    canUseOverlay = go.AddComponent<SolidColorOverlay>();
                }
                canUseOverlay.Init( this, table );
            }
            return canUseOverlay;
        }

        #endregion

        void OnDlgOpenComplete( DialogGroup dlgGroup )
        {
            dlgGroup.view.OnEnterEnd();
            dlgGroup.isOpening = false;
            TrySetEnable();
        }

        void OnDlgViewLoadUpdated( AY_View v )
        {
            DialogGroup dlgGroup = GetDialogGroup( v as AY_DialogView );
            dlgGroup.view.onLoadUpdated.RemoveListener( OnDlgViewLoadUpdated );
            dlgGroup.view.OnEnterBegin();
            WaitForSecondsDo( 0.05f, () =>
            {
                dlgGroup.view.alpha = 1;
                if ( dlgGroup.effectArgs.Contains( "enteranim" ) || dlgGroup.effectArgs.Contains( "exitanim" ) )
                {
                    AY_TransitionEffect.TransitWithViewAnim( _currentScreenView.gameObject, dlgGroup.view.gameObject, true, dlgGroup.effectArgs, ( args ) =>
                    {
                        OnDlgOpenComplete( dlgGroup );
                    } );
                }
                else
                {
                    AY_TransitionEffect.Transit( _currentScreenView.gameObject, dlgGroup.view.gameObject, (int)AY_TransitionType.Overlap, dlgGroup.effectArgs, ( args ) =>
                    {
                        OnDlgOpenComplete( dlgGroup );
                    } );
                }
            } );
        }

        void DoPopupDialog( string viewName, bool modal, Hashtable effectArgs, object args = null, DialogPriority priority = DialogPriority.MEDIUM, int priorityTag = 0 )
        {
            if ( effectArgs == null )
            {
                effectArgs = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            if ( effectArgs.ContainsKey( "name" ) )
            {
                effectArgs = GetPredefineEffect( effectArgs["name"].ToString() );
            }
            SetDisableHudsInteractable( false );
            ModalOverlay overlay = null;
            if ( modal )
            {
                overlay = AddOverlay();
            }
            AY_DialogView dlgView = AddViewToLayer( dialogLayer, AY_ViewType.Dialog, viewName, 0 ) as AY_DialogView;
            if ( dlgView == null )
            {
                GameDebug.LogError( ViewMgrLogTag, "dlgView .. " );
            }
            StartCoroutine( FinishSetOverlayDepth() );

            dlgView.OnLoad( args );

            DialogGroup dlgGroup = new DialogGroup( viewName, modal, overlay, dlgView, effectArgs, priority, priorityTag );
            dlgGroup.isOpening = true;

            dlgList.Add( dlgGroup );

            int indexInDialogList_popIndex = GetIdxFromDialogList( dlgGroup );
            SwapDialog( dlgView, dlgList[indexInDialogList_popIndex].view as AY_DialogView );
            SetDisable();
            UpdateADBanner( dlgView );

            if ( IsVaildEffectArgs( effectArgs ) )
            {
                dlgView.onLoadUpdated.AddListener( OnDlgViewLoadUpdated );
            }
            else
            {
                dlgView.OnEnterBegin();
                dlgView.alpha = 1f;
                dlgView.OnEnterEnd();
                dlgGroup.isOpening = false;
                TrySetEnable();
            }
        }

        private void PrintCurDialogListState()
        {
            string log = string.Empty;
            for ( int i = 0; i < dlgList.Count; i++ )
            {
                log += ( i + 1 ).ToString() + ":" + dlgList[i].view.name + "=>" + ( dlgList[i].isModal ? "IsModal   " : "NoModal   " ) + ( dlgList[i].overlay != null ? "OverLay    " : "NoOverLay    " )
                    + dlgList[i].priority.ToString() + "," + dlgList[i].priorityTag + "\n";

            }
            GameDebug.LogError( ViewMgrLogTag, log );
        }

        int GetIdxFromDialogList( DialogGroup dlgGroup )
        {
            int posIndex = 0;
            for ( int i = 0; i < dlgList.Count; i++ )
            {
                if ( dlgGroup.priority == dlgList[i].priority )
                {
                    if ( dlgGroup.priorityTag < dlgList[i].priorityTag )
                    {
                        posIndex = i;
                        break;
                    }
                }
                else
                {
                    if ( dlgGroup.priority < dlgList[i].priority )
                    {
                        posIndex = i;
                        break;
                    }
                }
                if ( i == dlgList.Count - 1 )
                {
                    posIndex = i++;
                }
            }
            return posIndex;
        }

        internal void PopupPriorityDialogByDef( string viewName, DialogPriority priority = DialogPriority.HIGH, int priorityTag = 0, object args = null )
        {
            DoPopupDialog( viewName, true, AY_Tween.Hash( "name", "dialogOpen" ), args, priority, priorityTag );
        }

        internal void PopupPriorityDialog( string viewName, Hashtable effectArgs, DialogPriority priority = DialogPriority.HIGH, int priorityTag = 0, object args = null )
        {
            DoPopupDialog( viewName, true, effectArgs, args, priority, priorityTag );
        }

        public void PopupDialog( string viewName, Hashtable effectArgs, object args = null )
        {
            DoPopupDialog( viewName, true, effectArgs, args );
        }

        public void PopupDialog( string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null )
        {
            DoPopupDialog( viewName, true, AY_Tween.Hash( "effect", effectType ), args );
        }

        public void PopupDialogByDef( string viewName, object args = null )
        {
            DoPopupDialog( viewName, true, AY_Tween.Hash( "name", "dialogOpen" ), args );
        }

        public void PopupDialogNonModal( string viewName, Hashtable effectArgs, object args = null )
        {
            DoPopupDialog( viewName, false, effectArgs, args );
        }

        public void PopupDialogNonModal( string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null )
        {
            DoPopupDialog( viewName, false, AY_Tween.Hash( "effect", effectType ), args );
        }

        public void PopupDialogNonModalByDef( string viewName, object args = null )
        {
            DoPopupDialog( viewName, false, AY_Tween.Hash( "name", "dialogOpen" ), args );
        }

        public int GetDialogCount()
        {
            return dlgList.Count;
        }

        public string GetCurrDialogName()
        {
            return dlgList.Count > 0 ? dlgList[dlgList.Count - 1].key : null;
        }

        public AY_DialogView GetDialog( string viewName )
        {

            return GetDialog( GetDialogIndex( viewName ) );
        }

        public AY_DialogView GetDialog( int index )
        {
            if ( index < 0 || index > dlgList.Count - 1 ) return null;
            return dlgList[index].view as AY_DialogView;
        }

        public AY_DialogView GetDialogFromTop( string viewName )
        {
            return GetDialog( GetDialogIndexFromTop( viewName ) );
        }

        public void SwapDialog( AY_DialogView dlg1, AY_DialogView dlg2 )
        {
            int indexInDlgList1 = dlgList.FindIndex( ( p ) => { return p.view == dlg1; } );
            int indexInDlgList2 = dlgList.FindIndex( ( p ) => { return p.view == dlg2; } );

            if ( indexInDlgList1 == -1 || indexInDlgList2 == -1 )
            {
                return;
            }
            DialogGroup tmp = dlgList[indexInDlgList1];
            dlgList[indexInDlgList1] = dlgList[indexInDlgList2];
            dlgList[indexInDlgList2] = tmp;
            int siblingIndex1 = dlg1.transform.GetSiblingIndex();
            int siblingIndex2 = dlg2.transform.GetSiblingIndex();
            dlg1.transform.SetSiblingIndex( siblingIndex2 );
            dlg2.transform.SetSiblingIndex( siblingIndex1 );
        }

        #region hud操作
        List<AY_HudView> hudViewList = new List<AY_HudView>();

        //添加hud
        public void AddHud( string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null )
        {
            AddHud( viewName, AY_Tween.Hash( "effect", effectType ), args );
        }

        public void AddHud( string viewName, Hashtable effectArgs, object args = null )
        {
            if ( effectArgs == null )
            {
                effectArgs = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            if ( effectArgs.ContainsKey( "name" ) )
            {
                effectArgs = GetPredefineEffect( effectArgs["name"].ToString() );
            }
            AY_HudView hudView = AddViewToLayer( hudLayer, AY_ViewType.Hud, viewName, 0 ) as AY_HudView;
            hudView.OnLoad( args );
            hudViewList.Add( hudView );

            if ( IsVaildEffectArgs( effectArgs ) )
            {
                hudView.OnEnterBegin();
                hudView.alpha = 1;
                AY_TransitionEffect.Transit( _currentScreenView.gameObject, hudView.gameObject, (int)AY_TransitionType.Overlap, effectArgs, OnHudOpenComplete, hudView );
            }
            else
            {
                hudView.alpha = 1;
                hudView.OnEnterBegin();
                hudView.OnEnterEnd();
            }

        }

        void OnHudOpenComplete( object args )
        {
            ( args as AY_HudView ).OnEnterEnd();
        }

        public string GetCurrentHudName()
        {
            return hudViewList.Count > 0 ? hudViewList[hudViewList.Count - 1].viewName : null;
        }
        //清除一个界面的所有hud
        public void RemoveAllHud()
        {
            int count = hudViewList.Count;
            for ( int i = count - 1; i >= 0; i-- )
            {
                RemoveHud( i );
            }
        }

        public void RemoveLastHud( AY_EffectType effectType = AY_EffectType.None )
        {
            if ( hudViewList.Count > 0 )
            {
                RemoveHud( hudViewList.Count - 1, effectType );
            }
        }

        public void RemoveLastHud( Hashtable effectArgs )
        {
            if ( hudViewList.Count > 0 )
            {
                RemoveHud( hudViewList.Count - 1, effectArgs );
            }
        }


        public void RemoveHud( string viewName, AY_EffectType effectType = AY_EffectType.None )
        {
            RemoveHud( GetHudIndex( viewName ), effectType );
        }

        public void RemoveHud( string viewName, Hashtable effectArgs )
        {
            RemoveHud( GetHudIndex( viewName ), effectArgs );
        }

        public void RemoveHud( AY_HudView view, AY_EffectType effectType = AY_EffectType.None )
        {
            RemoveHud( GetHudIndex( view.viewName ), effectType );
        }

        public void RemoveHud( AY_HudView view, Hashtable effectArgs )
        {
            RemoveHud( GetHudIndex( view.viewName ), effectArgs );
        }

        int hudClosingIndex;

        public void RemoveHud( int index, Hashtable effectArgs )
        {
            if ( index < 0 || index > hudViewList.Count - 1 ) return;
            hudClosingIndex = index;
            AY_HudView view = hudViewList[index];
            if ( effectArgs == null )
            {
                effectArgs = AY_Tween.Hash( "effect", AY_EffectType.None );
            }
            if ( effectArgs.ContainsKey( "name" ) )
            {
                effectArgs = GetPredefineEffect( effectArgs["name"].ToString() );
            }
            if ( IsVaildEffectArgs( effectArgs ) )
            {
                view.OnExitBegin();
                AY_TransitionEffect.Transit( view.gameObject, _currentScreenView.gameObject, (int)AY_TransitionType.Keep, effectArgs, OnHudCloseComplete, view );
            }
            else
            {
                OnHudCloseComplete( view );
            }
        }

        public void RemoveHud( int index, AY_EffectType effectType = AY_EffectType.None )
        {
            if ( index < 0 || index > hudViewList.Count - 1 ) return;
            RemoveHud( index, AY_Tween.Hash( "effect", effectType ) );
        }

        void OnHudCloseComplete( object args )
        {
            AY_HudView view = args as AY_HudView;
            view.OnExitEnd();
            CloseView( view );

            hudViewList.Remove( view );
        }

        public AY_HudView GetHud( int index )
        {
            if ( index < 0 || index > hudViewList.Count - 1 )
                return null;
            return hudViewList[index];
        }

        public AY_HudView GetHud( string viewName )
        {
            return GetHud( GetHudIndex( viewName ) );
        }

        public int GetHudIndex( string viewName )
        {
            int count = hudViewList.Count;
            for ( int i = 0; i < count; i++ )
            {
                if ( viewName == hudViewList[i].viewName )
                    return i;
            }
            return -1;
        }

        public bool HasHud( string viewName )
        {
            return GetHudIndex( viewName ) != -1;
        }

        public int GetHudCount()
        {
            return hudViewList.Count;
        }

        public void DefAddHud( string Hud, object args = null )
        {
            AddHud( Hud, AY_Tween.Hash( "name", "hudOpen" ), args );
        }

        public void DefRemoveHud( string Hud )
        {
            RemoveHud( Hud, AY_Tween.Hash( "name", "hudClose" ) );
        }
        #endregion

        #region Loading界面

        public static AY_HudView loadingInstance;
        static bool loadingHudInit = false;
        static void InitLoadingHud()
        {
            loadingHudInit = true;
            GameObject loadingLayer = main.GetLayer( "loading" );

            loadingInstance = main.AddViewToLayer( loadingLayer, AY_ViewType.Loading, "LoadingHud", 0 ) as AY_HudView;
            loadingInstance.gameObject.SetActive( false );

        }
        /// <summary>
        /// 打开或关闭加载界面
        /// </summary>
        /// <param name="ifOpen"></param>
        /// <param name="cancelTime">加载超时时间 单位秒</param>
        public static void SetLoadingHud( bool ifOpen, float cancelTime = 8f, bool ifAllowAndroidBackDirectly = false )
        {
            if ( !loadingHudInit )
            {
                InitLoadingHud();
            }
            if ( ifOpen )
            {
                OpenLoadingHud( cancelTime, ifAllowAndroidBackDirectly );
            }
            else
            {
                CloseLoadingHud();
            }
        }

        static void OpenLoadingHud( float cancelTime, bool ifAllowAndroidBackDirectly )
        {
            loadingInstance.SetEnable();
            loadingInstance.gameObject.SetActive( true );
            Dictionary<string, object> viewArgs = new Dictionary<string, object>()
            {
                { "cancel_time", cancelTime },
                { "allow_android_back_directly", ifAllowAndroidBackDirectly }
            };

            loadingInstance.OnLoad( viewArgs );
            loadingInstance.alpha = 1;
        }

        static void CloseLoadingHud()
        {
            loadingInstance.gameObject.SetActive( false );
        }
        #endregion

        #region MessageBox
        List<MessageEntity> stackedMsgEntityList = new List<MessageEntity>();
        List<IAY_MessageView> msgViewList = new List<IAY_MessageView>();

        void onMsgAnimComplete( string msgViewName )
        {
            IAY_MessageView msgView = null;
            foreach ( IAY_MessageView m in msgViewList )
            {
                if ( ( m as AY_View ).viewName == msgViewName )
                {
                    msgView = m;
                    break;
                }
            }
            msgView.onAnimComplete.RemoveListener( onMsgAnimComplete );
            msgViewList.Remove( msgView );

            CloseView( msgView as AY_View );
            if ( stackedMsgEntityList.Count > 0 )
            {
                MessageEntity entity = stackedMsgEntityList[0];
                stackedMsgEntityList.Remove( entity );
                DoPopupMessage( entity );
            }
        }

        void DoPopupMessage( MessageEntity msgEntity )
        {
            msgViewId++;
            GameObject msgLayer = GetLayer( "msg" );
            IAY_MessageView msgView = main.AddViewToLayer( msgLayer, AY_ViewType.Message, msgEntity.kind + "Message", 1 ) as IAY_MessageView;
            ( msgView as AY_View ).SetViewName( msgEntity.kind + "Message_" + msgViewId );
            msgViewList.Add( msgView );
            msgView.Show( msgEntity.msg, msgEntity.title, msgEntity.args );
            msgView.onAnimComplete.AddListener( onMsgAnimComplete );
        }
        int msgViewId = 0;
        public void PopupMessage( string kind, string msg, string title = null, object args = null )
        {
            MessageEntity entity = new MessageEntity( kind, msg, title, args );
            if ( msgViewList.Count > 0 )
            {
                stackedMsgEntityList.Add( entity );
            }
            else
            {
                DoPopupMessage( entity );
            }
        }

        public static void ShowMessage( string kind, string msg, string title = null, object args = null )
        {
            main.PopupMessage( kind, msg, title, args );
        }
        #endregion
        #region IVieManager

        public void Dispatch( object eventType )
        {
            Dispatch( eventType, null );
        }

        public void Dispatch( object eventType, object data )
        {
            dispatcher.Dispatch( eventType, data );
        }

        public void AddListener( object eventType, AY_EventHandler handler )
        {
            dispatcher.AddListener( eventType, handler );
        }

        public void AddListener( object eventType, AY_EmptyHandler handler )
        {
            dispatcher.AddListener( eventType, handler );
        }

        public void RemoveListener( object eventType, AY_EventHandler handler )
        {
            dispatcher.RemoveListener( eventType, handler );
        }
        public void RemoveListener( object eventType, AY_EmptyHandler handler )
        {
            dispatcher.RemoveListener( eventType, handler );
        }

        public void RemoveListenerOfObject( object obj )
        {
            dispatcher.RemoveListenerOfObject( obj );
        }

        public bool HasListener( object eventType, AY_EventHandler handler )
        {
            return dispatcher.HasListener( eventType, handler );
        }

        public bool HasListener( object eventType, AY_EmptyHandler handler )
        {
            return dispatcher.HasListener( eventType, handler );
        }

        public void UpdateListener( bool toAdd, object eventType, AY_EventHandler callback )
        {
            dispatcher.UpdateListener( toAdd, eventType, callback );
        }

        public void UpdateListener( bool toAdd, object eventType, AY_EmptyHandler callback )
        {
            dispatcher.UpdateListener( toAdd, eventType, callback );
        }
        #endregion

        void Update()
        {
            if ( Input.GetKeyDown( KeyCode.Escape ) )
            {
                bool consumed = AY_RalbeVex.OnAndroidBack();
                if ( !consumed )
                {
                    AY_View currentView = GetCurrScreenOrDialog();
                    if ( currentView != null )
                    {
                        if ( interactable || ( !interactable && currentView.ignoreParentInteractable ) )
                        {
                            if ( Input.touchCount <= 0 )
                            {
                                currentView.SendMessage( "OnAndroidBack" );
                            }
                        }
                    }
                }
            }
        }

        LayerManager layerMgr = new LayerManager();

        public void PopupToLayer( Transform trans, Layers layer, bool needRaycast = false, int tag = 0, bool raycastEnable = true )
        {
            //避免隐藏的ui被弹出 去调其order值
            var activeSelfState = trans.gameObject.activeSelf;
            trans.gameObject.SetActive( true );
            layerMgr.PopupToLayer( trans, layer, tag, needRaycast, raycastEnable );
            trans.gameObject.SetActive( activeSelfState );
        }

        public void BackToPreLayer( Transform trans )
        {
            layerMgr.BackToPreOrder( trans );
        }
    }
}
