/*
 * Runs a Unity UI stack in which one current screen, a sorted list of popup windows and widgets, a
 * queued message box and a loading bar are all built from templates under a view root. Init must
 * run first: it hides the template objects and creates the cache, screen and popup layers plus the
 * PopupSorter that every later call relies on. Each view is taken from the cache or instantiated,
 * loaded with alpha 0, and finished by coroutines that wait for its onLoadEndOfFrame event, play
 * an optional UIViewAnimation, then close or cache it. Screen changes and window opens and closes
 * call SetDisable, and TrySetEnable turns input back on only when no screen transition and no
 * window close is still running. Update sends OnAndroidBack to the loading bar, top window or
 * current screen when Escape is pressed.
 */
using System.Collections.Generic;
using PriviRio.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace PriviRio.UI
{
    // UIManager is TOP LAYER hosted for handling all of UI GUI related
    public class UIManager : UIViewBase
    {
        public const string logTag = "UI";

        #region Static methods
        /// <summary>
        /// Cached instance behind Main; it is filled on the first read that finds any UIManager and
        /// then reused.
        /// </summary>
        private static UIManager _main;
        /// <summary>
        /// Picks the first UIManager found in the scene, but prefers one whose tag contains "root"
        /// in any letter case, so a tagged root manager wins over other managers present at the
        /// same time. Returns null when the scene has none.
        /// </summary>
        public static UIManager Main
        {
            get
            {
                if (_main == null)
                {
                    UIManager[] mms = FindObjectsOfType<UIManager>();
                    if (mms.Length > 0)
                    {
                        _main = mms[0];

                        for (int i = 0; i < mms.Length; i++)
                        {
                            if (mms[i].tag.ToLower().Contains("root"))
                            {
                                _main = mms[i];
                                break;
                            }
                        }

                    }
                }

                return _main;
            }
        }
        #endregion

        public string inspTmplSearchInput = "";
        public bool inspShowScreenTmpl = true;
        public bool inspShowWindowTmpl = true;
        public bool inspShowOtherTmpl = true;

        /// <summary>
        /// Settings objects assigned in the Inspector and exposed read-only; ViewTemplates reads
        /// and writes the list inside the serialized ViewTemplateList.
        /// </summary>
        public LangSetting LangSetting { get { return m_LangSetting; } }
        public List<ViewTemplate> ViewTemplates
        {
            get { return m_ViewTemplates.ViewTemplates; }
            set { m_ViewTemplates.ViewTemplates = value; }
        }
        public AudioSetting DefaultAudio { get { return m_DefaultAudio; } }
        public RectTransform ViewRoot { get { return m_ViewRoot; } }

        /// <summary>
        /// Parent under which InitLayer creates the three layers; it must be assigned before Init
        /// runs.
        /// </summary>
        [SerializeField] private RectTransform m_ViewRoot;
        /// <summary>
        /// Template for the shared modal overlay; SetupModalOverlay instantiates it when no open
        /// window already owns an overlay.
        /// </summary>
        [SerializeField] private RectTransform m_ModelOverlayTemplate;
        [SerializeField] private RectTransform m_LoadingBarTemplate;
        [SerializeField] private RectTransform m_MessageTemplate;
        [SerializeField] private LangSetting m_LangSetting;
        [SerializeField] private ViewTemplateList m_ViewTemplates;
        [SerializeField] private AudioSetting m_DefaultAudio;

        /// <summary>
        /// Created in InitLayer; every popup, overlay, message and loading bar is registered with
        /// it so their draw order can be set by sorting order.
        /// </summary>
        private PopupSorter _popupSorter;
        private RectTransform _cacheLayer, _screenLayer, _popupLayer;
        /// <summary>
        /// Wrappers built in Init so the message and loading bar templates can be looked up by name
        /// like the list entries.
        /// </summary>
        private ViewTemplate _messageTemplate, _loadingBarTemplate;
        private const string MESSAGE_TMPL_NAME = "Message";
        private const string LOADINGBAR_TMPL_NAME = "UILoadingBar";

        private Canvas m_RootCanvas;
        /// <summary>
        /// Walks up the parent Canvas components and keeps the first one marked as root; stays
        /// null, and is searched for again on the next read, when there is none.
        /// </summary>
        public Canvas RootCanvas
        {
            get
            {
                if (m_RootCanvas == null)
                {
                    Canvas[] canvases = GetComponentsInParent<Canvas>();
                    for (int i = 0; i < canvases.Length; i++)
                    {
                        if (canvases[i].isRootCanvas)
                        {
                            m_RootCanvas = canvases[i];
                            break;
                        }
                    }
                }
                return m_RootCanvas;
            }
        }

        private CanvasScaler m_RootCanvasScaler;
        public CanvasScaler RootCanvasScaler
        {
            get
            {
                // The scaler is read from the root canvas once and cached; with no root canvas it
                // stays null.
                if (m_RootCanvasScaler == null) m_RootCanvasScaler = RootCanvas != null ? RootCanvas.GetComponent<CanvasScaler>() : null;
                return m_RootCanvasScaler;
            }
        }

        /// <summary>
        /// Returns the reference resolution divided by the screen size on the axis the screen is
        /// relatively shorter on. Example: reference 1920x1080 on a 1440x1080 screen, reference
        /// aspect 1.78 is above 1.33, so the result is 1920/1440 = 1.33; on a 1280x720 screen the
        /// aspects are equal, so the y ratio 1080/720 = 1.5 is used.
        /// </summary>
        public float GetPixelsToCanvasScale()
        {
            Vector2 canvasRefRes = RootCanvasScaler.referenceResolution;
            Vector2 resFitScale = new Vector2(canvasRefRes.x / Screen.width, canvasRefRes.y / Screen.height);

            float canvasScale = 1.0f;
            if (canvasRefRes.x / canvasRefRes.y > (float)Screen.width / Screen.height)
                canvasScale = resFitScale.x;
            else
                canvasScale = resFitScale.y;

            return canvasScale;
        }

        private bool _inited = false;
        public bool Inited
        {
            get { return _inited; }
            set { _inited = value; }
        }

        private int _viewId = 0;

        /// <summary>
        /// Must run before any screen, window, widget, message or loading bar call, because those
        /// use the layers and sorter set up here.
        /// </summary>
        public void Init()
        {
            // hide all associated templates
            if (m_ModelOverlayTemplate != null) m_ModelOverlayTemplate.gameObject.SetActive(false);
            // Templates stay in the scene only as sources for Instantiate, so they are switched
            // off and never show by themselves.
            if (m_LoadingBarTemplate != null) m_LoadingBarTemplate.gameObject.SetActive(false);
            if (m_MessageTemplate != null) m_MessageTemplate.gameObject.SetActive(false);

            _messageTemplate = new ViewTemplate() { name = MESSAGE_TMPL_NAME, value = m_MessageTemplate };
            _loadingBarTemplate = new ViewTemplate() { name = LOADINGBAR_TMPL_NAME, value = m_LoadingBarTemplate };

            // setup layers for UI hosting purpose
            InitLayer();
        }

        #region Init basic layers in UI

        /// <summary>
        /// Creates an empty object with a RectTransform under the parent and resets rotation,
        /// position and scale, so a parent that is already scaled or rotated does not skew the
        /// layer.
        /// </summary>
        private RectTransform AddLayer(string layerName, Transform parent)
        {
            GameObject layerGo = new GameObject(layerName);

            RectTransform layer = layerGo.AddComponent<RectTransform>();
            layerGo.transform.SetParent(parent);
            layerGo.transform.localRotation = Quaternion.identity;
            layerGo.transform.localPosition = Vector3.zero; // reset local position
            layerGo.transform.localScale = Vector3.one;
            layer.ToFull();
            return layer;
        }

        /// <summary>
        /// Layers are added in this order so that, as later siblings, popups draw above screens;
        /// the cache layer is switched off so any view parked under it is hidden.
        /// </summary>
        private void InitLayer()
        {
            _cacheLayer = AddLayer("CacheLayer", ViewRoot);
            _screenLayer = AddLayer("ScreenLayer", ViewRoot);
            _popupLayer = AddLayer("PopupLayer", ViewRoot);

            _cacheLayer.gameObject.SetActive(false);

            _popupSorter = new PopupSorter(_popupLayer);
        }

        #endregion
        #region Util functions
        /// <summary>
        /// Pre-increments, so the first id handed out is 1 and ids are never reused while this
        /// manager lives.
        /// </summary>
        private int NextViewId()
        {
            ++_viewId;
            return _viewId;
        }
        /// <summary>
        /// Returns null for any LayerName other than the three handled here.
        /// </summary>
        public RectTransform GetLayer(LayerName name)
        {
            if (name == LayerName.Screen)
                return _screenLayer;
            else if (name == LayerName.Popup)
                return _popupLayer;
            else if (name == LayerName.Cache)
                return _cacheLayer;

            return null;
        }

        /// <summary>
        /// The result is the first half of the cache key, so it has to match the typeString passed
        /// to AddViewToLayer when the view was opened, for example "Screen" for screens and
        /// "UILoadingBar" for the loading bar.
        /// </summary>
        private string GetViewTypeString(UIViewBase view)
        {
            if (view is ScreenView)
                return ViewType.Screen.ToString();
            else if (view is WindowView)
                return ViewType.Window.ToString();
            else if (view is WidgetView)
                return ViewType.Widget.ToString();
            else if (view is MessageView)
                return MESSAGE_TMPL_NAME;
            else if (view is UILoadingBar)
                return LOADINGBAR_TMPL_NAME;

            return ViewType.None.ToString();
        }
        /// <summary>
        /// The two built-in names are checked first, so a list entry called "Message" or
        /// "UILoadingBar" is never returned; an unknown name gives null from List.Find.
        /// </summary>
        private ViewTemplate GetViewTemplate(string tmplName)
        {
            if (tmplName == LOADINGBAR_TMPL_NAME)
                return _loadingBarTemplate;
            else if (tmplName == MESSAGE_TMPL_NAME)
                return _messageTemplate;

            // Scrolling all templates in list to find as required
            return ViewTemplates.Find((tmpl) => { return tmpl.name == tmplName; });
        }
        private ViewTemplate ViewTemplateOf(UIViewBase view)
        {
            return GetViewTemplate(view.TemplateName);
        }
        #endregion
        #region Cache functions
        private Dictionary<string, UIViewBase> cacheViews = new Dictionary<string, UIViewBase>();

        /// <summary>
        /// Clones the template, reuses or adds the component T, and names the view after the
        /// template plus a fresh id, for example "Shop_3"; that name is also the GameObject name
        /// and the key windows and widgets are looked up by. Throws when the template is null.
        /// </summary>
        private T GenerateView<T>(RectTransform parent, string originalName, RectTransform template) where T : UIViewBase
        {
            T view;
            if (template != null)
            {
                GameObject viewGo = GameObject.Instantiate(template.gameObject);
                view = viewGo.GetOrAddComponent<T>();
                view.rectTransform.SetParent(parent);
                view.SetViewName(originalName + "_" + NextViewId());
                view.SetUIManager(this);
                view.gameObject.name = view.ViewName;
            }
            else {
                throw new System.Exception("[" + GetType() + "] no found template definition in UIManager.");
            }
            return view;
        }

        /// <summary>
        /// The key joins type and template name, for example "Screen.Shop". The entry leaves the
        /// dictionary when returned, so a view in use is never handed out again until it is cached.
        /// </summary>
        private UIViewBase GetViewFromCached(string typeString, string tmplName)
        {
            string cacheName = typeString + "." + tmplName;

            UIViewBase view;
            if (cacheViews.Remove(cacheName, out view))
                return view;
            return null;
        }

        /// <summary>
        /// Parks the view switched off under the cache layer; the dictionary keeps one view per
        /// key, and an existing entry under the same key is not replaced.
        /// </summary>
        private void CacheView(UIViewBase view, string typeString, string tmplName)
        {
            if (view != null)
            {
                string cacheName = typeString + "." + tmplName;
                view.gameObject.SetActive(false);
                view.transform.SetParent(_cacheLayer.transform);
                if (!cacheViews.ContainsKey(cacheName))
                    cacheViews[cacheName] = view;
            }
        }
        #endregion

        #region Basic view controller

        /// <summary>
        /// Reuses a cached view for the same type and template before cloning a new one; returns
        /// null when neither a cached view nor a template with a value exists. Screens, windows and
        /// widgets pass an initial alpha of 0 so they stay invisible until their enter step sets
        /// alpha to 1.
        /// </summary>
        private T AddViewToLayer<T>(RectTransform layer, string typeString, string tmplName, float initAlpha = 1.0f) where T : UIViewBase
        {
            T view = GetViewFromCached(typeString, tmplName) as T;

            if (view == null)
            {
                ViewTemplate tmpl = GetViewTemplate(tmplName);

                if (tmpl != null && tmpl.value != null)
                {
                    view = GenerateView<T>(layer, tmpl.name, tmpl.value);
                    // Recorded so later closes can find the template again through ViewTemplateOf
                    // and build the matching cache key.
                    view.SetTemplateName(tmpl.name);
                }
            }

            // add to need layer
            if (view != null)
            {
                view.gameObject.SetActive(true);
                // A cached view sits under the cache layer, so it is moved back to the requested
                // layer and switched on each time.
                view.rectTransform.SetParent(layer);
                view.Alpha = initAlpha;
            }
            return view;
        }

        /// <summary>
        /// Calls OnUnload and removes the view from the sorter before it is either cached for reuse
        /// or destroyed; typeString and tmplName are only read when cache is true. Every close ends
        /// with Resources.UnloadUnusedAssets.
        /// </summary>
        private void CloseView(UIViewBase view, bool cache = false, string typeString = null, string tmplName = null)
        {
            view.OnUnload();
            _popupSorter.UnregisterChild(view.rectTransform);

            if (cache)
            {
                CacheView(view, typeString, tmplName);
            }
            else
            {
                view.gameObject.SetActive(false);
                // The view is moved off its live layer and switched off before Destroy, which only
                // takes effect later in the frame.
                view.rectTransform.SetParent(_cacheLayer);
                GameObject.DestroyObject(view.gameObject);
            }

            UnloadUnusedAssets();
        }
        #endregion
        #region Screen&Window controller
        /// <summary>
        /// Input is enabled again only when neither a screen transition nor any window close is
        /// still in progress; window opens and widgets do not hold it back.
        /// </summary>
        private void TrySetEnable()
        {
            if (!IsScreenTransiting() && !IsWindowClosing())
                SetEnable();
        }

        /// <summary>
        /// Window opens are not counted here; only a screen change or a window that is closing
        /// makes this true.
        /// </summary>
        public bool IsTransiting()
        {
            return IsScreenTransiting() || IsWindowClosing();
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Lists the current screen first, then windows in list order, which is ascending
        /// sortingOrder.
        /// </summary>
        public UIViewBase[] GetCurrViews()
        {
            List<UIViewBase> result = new List<UIViewBase>();
            if (_currentScreen != null)
                result.Add(_currentScreen);

            for (int i = 0; i < windowList.Count; i++)
                result.Add(windowList[i].view);

            return result.ToArray();
        }

        /// <summary>
        /// The window returned is the last in the list, meaning the highest sortingOrder, and it
        /// takes precedence over the screen.
        /// </summary>
        public UIViewBase GetCurrScreenOrWindow()
        {
            if (GetWindowCount() > 0)
                return GetTopWindow();

            return CurrentScreen;
        }
        #endregion

        #region Screen controller
        /// <summary>
        /// While a change is in progress, _nextScreen holds the incoming screen; the change is over
        /// once FinishScreenTransition clears it.
        /// </summary>
        private ScreenView _previousScreen, _currentScreen, _nextScreen;
        private string _enterEffectTag, _exitEffectTag;

        private bool IsScreenTransiting()
        {
            return _nextScreen != null;
        }

        /// <summary>
        /// Runs after both enter and exit effects finish: the old screen gets OnExitEnd, then a
        /// frame later it is closed and cached if its template asks for caching, and the previous,
        /// current and next references move up one step.
        /// </summary>
        private System.Collections.IEnumerator FinishScreenTransition()
        {
            yield return 1;

            if (_currentScreen != null)
            {
                _currentScreen.OnExitEnd();
                yield return 1;
                // The template flag decides between keeping the old screen in the cache and
                // destroying it.
                CloseView(_currentScreen, ViewTemplateOf(_currentScreen).cache, GetViewTypeString(_currentScreen), _currentScreen.TemplateName);
                yield return 1;
            }

            _nextScreen.OnEnterEnd();

            _previousScreen = _currentScreen;
            _currentScreen = _nextScreen;
            _nextScreen = null;

            TrySetEnable();
        }

        /// <summary>
        /// Starts the enter and exit effects together after one frame. Each effect callback sets
        /// its flag and starts FinishScreenTransition when both are set; a side with no animation
        /// or no effect tag counts as done at once, and the check at the end covers the case where
        /// neither side plays anything.
        /// </summary>
        private System.Collections.IEnumerator FinishToScreen()
        {
            yield return 1;

            bool currCompleted = false, nextCompleted = false;

            var currAnim = _currentScreen?.GetComponent<UIViewAnimation>();
            var nextAnim = _nextScreen.GetComponent<UIViewAnimation>();

            // The first screen shown has no outgoing screen, so only the enter side is waited for.
            if (_currentScreen == null)
                currCompleted = true;

            _nextScreen.OnEnterBegin();
            _currentScreen?.OnExitBegin();

            // The screen was loaded with alpha 0 in GoToScreen and becomes visible here, before
            // any enter animation plays.
            _nextScreen.Alpha = 1;

            if (nextAnim != null && !string.IsNullOrEmpty(_enterEffectTag))
            {
                nextAnim?.Play(_enterEffectTag, () => {
                    nextCompleted = true;
                    if (currCompleted && nextCompleted)
                    {
                        StartCoroutine(FinishScreenTransition());
                    }
                });
            }
            else
                nextCompleted = true;

            if (currAnim != null && !string.IsNullOrEmpty(_exitEffectTag))
            {
                currAnim.Play(_exitEffectTag, () =>
                {
                    currCompleted = true;
                    if (currCompleted && nextCompleted)
                    {
                        StartCoroutine(FinishScreenTransition());
                    }
                });
            }
            else
                currCompleted = true;

            if (currCompleted && nextCompleted)
                StartCoroutine(FinishScreenTransition());
        }

        /// <summary>
        /// Loads the next screen and defers the rest of the transition to FinishToScreen once its
        /// onLoadEndOfFrame event fires. A request made while another screen change is running is
        /// ignored.
        /// </summary>
        public void GoToScreen(string tmplName, string enterEffectTag = null, string exitEffectTag = null, object args = null)
        {
            UnityAction<UIViewBase> OnNextScreenLoaded = null;
            // The listener removes itself from the event before continuing, so it can be declared
            // before assignment and a later load event does not start a second transition.
            OnNextScreenLoaded = new UnityAction<UIViewBase>((v) =>
            {
                _nextScreen.onLoadEndOfFrame.RemoveListener(OnNextScreenLoaded);
                StartCoroutine(FinishToScreen());
            });

            if (IsScreenTransiting())
                return;

            // Input stays off until FinishScreenTransition calls TrySetEnable.
            SetDisable();

            // Stored in fields because FinishToScreen runs later and reads them from there.
            _enterEffectTag = enterEffectTag;
            _exitEffectTag = exitEffectTag;

            _nextScreen = AddViewToLayer<ScreenView>(_screenLayer, ViewType.Screen.ToString(), tmplName, 0);
            _nextScreen.OnLoad(args);
            _nextScreen.onLoadEndOfFrame.AddListener(OnNextScreenLoaded);
        }

        /// <summary>
        /// Uses the effect tags "enter" and "exit", which the screens' UIViewAnimation components
        /// are expected to define.
        /// </summary>
        public void GoToScreenNormalEffect(string tmplName, object args = null)
        {
            GoToScreen(tmplName, "enter", "exit", args);
        }

        public ScreenView CurrentScreen { get { return _currentScreen; } }
        public ScreenView PreviousScreen { get { return _previousScreen; } }
        #endregion
        #region Window controller
        /// <summary>
        /// True while any window is between its popup call and FinishWindowOpenedAfter.
        /// </summary>
        public bool IsWindowOpening()
        {
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i].isOpening) return true;
            }
            return false;
        }

        private bool IsWindowClosing()
        {
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i].isClosing) return true;
            }
            return false;
        }

        /// <summary>
        /// Counts only windows opened as modal; PopupWindow always passes modal as true.
        /// </summary>
        private int GetModalWindowCount()
        {
            int mc = 0;
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i].isModal) mc++;
            }

            return mc;
        }

        /// <summary>
        /// The key is the view name returned by PopupWindow; when nothing matches, Find gives null
        /// and IndexOf gives -1, which DoCloseWindow treats as out of range.
        /// </summary>
        private int WindowIndexOf(string winName)
        {
            // besure same name window not allowed between its created and destroied
            PopupViewGroup wg = windowList.Find((dg) => { return dg.key == winName; });
            return windowList.IndexOf(wg);
        }

        private int WindowIndexOf(WindowView dlgView)
        {
            PopupViewGroup dg = windowList.Find((dgg) => { return dgg.view == dlgView; });
            return windowList.IndexOf(dg);
        }

        /// <summary>
        /// The index counts modal windows only, zero based, in list order; with modal windows at
        /// list positions 0, 2 and 3, index 1 returns the one at position 2. Returns null when the
        /// index is past the last modal window.
        /// </summary>
        private PopupViewGroup GetModalWindowGroup(int index)
        {
            int count = -1;
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i].isModal)
                {
                    ++count;
                    if (count == index)
                        return windowList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Scans from the end of the list, so the modal window with the highest sortingOrder, and
        /// the latest among ties, is returned.
        /// </summary>
        private PopupViewGroup GetTopModalWindowGroup()
        {
            for (int i = windowList.Count - 1; i >= 0; i--)
            {
                if (windowList[i].isModal)
                    return windowList[i];
            }
            return null;
        }

        /// <summary>
        /// OrderBy is a stable sort, so windows with equal sortingOrder keep their opening order.
        /// Example: orders [10, 20] plus a new 10 give [10 old, 10 new, 20], and the top window is
        /// still the 20.
        /// </summary>
        private void AddWindowGroup(PopupViewGroup dgg)
        {
            windowList.Add(dgg);
            windowList = windowList.OrderBy(group => group.sortingOrder).ToList();
        }

        private void RemoveDialogGroup(PopupViewGroup dgg)
        {
            windowList.Remove(dgg);
        }

        /// <summary>
        /// Hands the sorter the sortingOrder of every window and widget, then sorts. With
        /// sortDialogOverlay, the overlay of the top modal window gets that window's sortingOrder
        /// and a natural index one below it, so it draws just beneath that window; a window at
        /// natural index 0 puts the overlay at 0 as well.
        /// </summary>
        private void SortPopupViews(bool sortDialogOverlay = false)
        {
            if (windowList.Count < 1 && widgetList.Count < 1)
                return;

            List<int> orders = new List<int>();
            List<RectTransform> views = new List<RectTransform>();

            for (int i = 0; i < windowList.Count; i++)
            {
                orders.Add(windowList[i].sortingOrder);
                views.Add(windowList[i].view.rectTransform);
            }

            for (int i = 0; i < widgetList.Count; i++)
            {
                orders.Add(widgetList[i].sortingOrder);
                views.Add(widgetList[i].view.rectTransform);
            }

            _popupSorter.SetSortingOrders(views.ToArray(), orders.ToArray());
            _popupSorter.Sort();

            if (sortDialogOverlay)
            {
                PopupViewGroup topDlgGroup = GetTopModalWindowGroup();

                if (topDlgGroup != null && topDlgGroup.overlay != null)
                {
                    RectTransform rt = topDlgGroup.overlay.GetComponent<RectTransform>();

                    _popupSorter.SetSortingOrder(rt, topDlgGroup.sortingOrder);

                    int naturalIndex = _popupSorter.LayerNaturalIndexOf(topDlgGroup.view.rectTransform);
                    int lowerIndex = (naturalIndex == 0) ? 0 : naturalIndex - 1;

                    _popupSorter.SetLayerNaturalIndex(rt, lowerIndex);
                    _popupSorter.Sort();
                }
            }
        }

        /// <summary>
        /// Only one overlay is kept across all windows: the one owned by the window highest in the
        /// list is detached from it, or a new one is cloned from the template when none exists, and
        /// it is then given to the top modal window.
        /// </summary>
        private void SetupModalOverlay()
        {
            ModalOverlay overlay = null;

            // reuse an existing overlay by taking it from its current owner
            for (int i = windowList.Count - 1; i >= 0; i--)
            {
                overlay = windowList[i].overlay;
                if (overlay != null)
                {
                    windowList[i].overlay = null;
                    break;
                }
            }

            if (overlay == null)
            {
                GameObject overlayGo = GameObject.Instantiate(m_ModelOverlayTemplate.gameObject);
                overlayGo.SetActive(true);
                overlayGo.transform.SetParent(_popupLayer.transform);
                overlayGo.transform.localRotation = Quaternion.identity;
                overlayGo.transform.localScale = Vector3.one;
                // A new overlay is registered with sorting order 0; its real order is set by
                // SortPopupViews, which DoPopupWindow calls next.
                _popupSorter.RegisterChild(overlayGo.transform as RectTransform, PopupSortingLayer.Dialog, 0);

                overlay = overlayGo.GetComponent<ModalOverlay>();
                if (overlay == null)
                    overlay = overlayGo.AddComponent<SolidColorModalOverlay>();
                overlay.SetViewManager(this);
            }

            PopupViewGroup topDlgGroup = GetTopModalWindowGroup();
            if (topDlgGroup != null)
                topDlgGroup.overlay = overlay;
        }
        #endregion

        #region Message controller
        /// <summary>
        /// _loadingBarShown is the flag Update checks; the loadingBar field keeps pointing at the
        /// last bar shown after it is hidden.
        /// </summary>
        private bool _loadingBarShown = false;
        public UIViewBase loadingBar;

        public bool LoadingBarShown
        {
            get { return _loadingBarShown; }
        }

        /// <summary>
        /// Returns the bar to the cache instead of destroying it; the cache key
        /// "UILoadingBar.UILoadingBar" matches the one ShowLoadingBar looks up, so the same
        /// instance is reused.
        /// </summary>
        public void HideLoadingBar()
        {
            if (loadingBar == null)
                return;

            CloseView(loadingBar, true, LOADINGBAR_TMPL_NAME, LOADINGBAR_TMPL_NAME);
            _loadingBarShown = false;
        }

        /// <summary>
        /// Shows the bar on the Loading sorting layer and passes cancelTime and the Android back
        /// option to its OnLoad as a dictionary; SetIgnoreParentInteractable is called so the bar
        /// can stay interactable while SetDisable is in effect elsewhere.
        /// </summary>
        public void ShowLoadingBar(float cancelTime = 8, bool allowAndroidBackCancelDirectly = false)
        {
            loadingBar = AddViewToLayer<UILoadingBar>(GetLayer(LayerName.Popup), LOADINGBAR_TMPL_NAME, LOADINGBAR_TMPL_NAME, 1f);
            loadingBar.SetIgnoreParentInteractable(true);
            _popupSorter.RegisterChild(loadingBar.rectTransform, PopupSortingLayer.Loading, 0);
            _popupSorter.Sort();

            var param = new Dictionary<string, object> {
                { "cancelTime", cancelTime },
                { "allowAdrbackCancelDirectly", allowAndroidBackCancelDirectly }
            };

            loadingBar.OnLoad(param);
            loadingBar.Alpha = 1;
            _loadingBarShown = true;
        }

        /// <summary>
        /// Static shortcut that routes to Main, so it depends on a UIManager being present in the
        /// scene.
        /// </summary>
        public static void SetLoadingBar(bool show, float cancelTime = 8, bool allowAndroidBackCancelDirectly = false)
        {
            if (show) Main.ShowLoadingBar(cancelTime, allowAndroidBackCancelDirectly);
            else Main.HideLoadingBar();
        }

        /// <summary>
        /// Messages waiting to be shown, in the order they were requested; only one message view is
        /// shown at a time.
        /// </summary>
        private List<MessageData> stackedMessageList = new List<MessageData>();
        private List<MessageView> messageViewList = new List<MessageView>();

        private int MessageIndexOf(string msgName)
        {
            MessageView msgv = messageViewList.Find((v) => { return v.name == msgName; });
            return messageViewList.IndexOf(msgv);
        }

        private int MessageIndexOf(MessageView msgView)
        {
            return messageViewList.IndexOf(msgView);
        }

        /// <summary>
        /// Waits one frame, shows the message on the Message sorting layer, and on close destroys
        /// that view and starts the oldest waiting message. A waiting message is started from the
        /// close callback only after the closed view has left messageViewList, so the check below
        /// lets it through.
        /// </summary>
        private System.Collections.IEnumerator FinishPopupMessage(MessageData msgData)
        {
            yield return 1;

            // Another message started in the same frame may be showing by now; this one then waits.
            if (messageViewList.Count > 0)
            {
                stackedMessageList.Add(msgData);
                yield break;
            }

            MessageView msgView = AddViewToLayer<MessageView>(GetLayer(LayerName.Popup), MESSAGE_TMPL_NAME, MESSAGE_TMPL_NAME, 1);
            _popupSorter.RegisterChild(msgView.rectTransform, PopupSortingLayer.Message, 0);
            _popupSorter.Sort();

            messageViewList.Add(msgView);

            msgView.OnLoad(null);
            msgView.Show(msgData.msg, msgData.title, msgData.args, (msgName) =>
            {
                // The callback receives the view name, which GenerateView also set as the
                // GameObject name, and the message view is found by it.
                MessageView msgv = messageViewList.Find((msgvv) => { return msgvv.ViewName == msgName; });
                messageViewList.Remove(msgv);
                // Called without the cache flag, so message views are always destroyed on close.
                CloseView(msgv);

                if (stackedMessageList.Count > 0)
                {
                    MessageData msgd = stackedMessageList[0];
                    stackedMessageList.Remove(msgd);
                    StartCoroutine(FinishPopupMessage(msgd));
                }
            });
        }

        /// <summary>
        /// Shows the message right away when none is showing, otherwise appends it to the waiting
        /// list.
        /// </summary>
        public void PopupMessage(string msg, string title = null, object args = null)
        {
            MessageData msgData = new MessageData(msg, title, args);

            if (messageViewList.Count > 0)
                stackedMessageList.Add(msgData);
            else
                StartCoroutine(FinishPopupMessage(msgData));
        }

        public static void ShowMessage(string msg, string title = null, object args = null)
        {
            Main.PopupMessage(msg, title, args);
        }

        /// <summary>
        /// Returns null for an index outside the list instead of throwing.
        /// </summary>
        public MessageView GetMessage(int index)
        {
            if (index < 0 || index > messageViewList.Count - 1) return null;
            return messageViewList[index];
        }

        public MessageView GetTopMessage()
        {
            if (messageViewList.Count < 1) return null;
            return messageViewList[messageViewList.Count - 1];
        }
        #endregion

        #region Window function
        /// <summary>
        /// Kept in ascending sortingOrder by AddWindowGroup, so the last entry is the top window.
        /// </summary>
        private List<PopupViewGroup> windowList = new List<PopupViewGroup>();
        /// <summary>
        /// Set by CloseAllWindow and cleared once the list is empty; while set, new popups and
        /// single close calls are refused.
        /// </summary>
        private bool allWindowClosing = false;

        /// <summary>
        /// Marks the window as fully open one frame after its effect ends and lets input come back
        /// if nothing else is transitioning.
        /// </summary>
        private System.Collections.IEnumerator FinishWindowOpenedAfter(PopupViewGroup dlgGroup)
        {
            yield return 1;
            dlgGroup.view.OnEnterEnd();
            dlgGroup.isOpening = false;
            TrySetEnable();
        }

        /// <summary>
        /// Starts the overlay first and waits a frame for it before the window itself begins
        /// entering and becomes visible.
        /// </summary>
        private System.Collections.IEnumerator FinishPopupWindow(PopupViewGroup dlgGroup)
        {
            yield return 1;
            if (dlgGroup.overlay != null)
            {
                dlgGroup.overlay.Enter(null);
                yield return 1;// wait til overlay initialized
            }

            dlgGroup.view.OnEnterBegin();

            dlgGroup.view.Alpha = 1;

            UIViewAnimation dlgAnim = dlgGroup.view.GetComponent<UIViewAnimation>();

            if (dlgAnim == null || string.IsNullOrEmpty(dlgGroup.openEffectTag))
                StartCoroutine(FinishWindowOpenedAfter(dlgGroup));
            else
            {
                dlgAnim.Play(dlgGroup.openEffectTag, () =>
                {
                    StartCoroutine(FinishWindowOpenedAfter(dlgGroup));
                });
            }
        }

        /// <summary>
        /// Opens a window at alpha 0, registers it with the sorter, sorts it into the list by its
        /// template's sortingOrder, moves the shared overlay to the top modal window, and defers
        /// the enter effect to FinishPopupWindow once onLoadEndOfFrame fires. Returns null while
        /// all windows are being closed.
        /// </summary>
        private WindowView DoPopupWindow(string tmplName, bool modal, string effectTag, object args = null)
        {
            if (allWindowClosing)
                return null;

            PopupViewGroup dlgGroup = null;
            UnityAction<UIViewBase> OnDialogLoaded = null;
            OnDialogLoaded = new UnityAction<UIViewBase>((v) =>
            {
                dlgGroup.view.onLoadEndOfFrame.RemoveListener(OnDialogLoaded);
                StartCoroutine(FinishPopupWindow(dlgGroup));
            });

            // Input stays off until FinishWindowOpenedAfter calls TrySetEnable.
            SetDisable();

            WindowView dlgView = AddViewToLayer<WindowView>(_popupLayer, ViewType.Window.ToString(), tmplName, 0);
            dlgGroup = new PopupViewGroup(dlgView.ViewName, modal, dlgView);

            ViewTemplate viewTmpl = GetViewTemplate(tmplName);
            dlgGroup.sortingOrder = viewTmpl.sortingOrder;

            dlgGroup.openEffectTag = effectTag;
            dlgGroup.isOpening = true;
            _popupSorter.RegisterChild(dlgView.rectTransform, PopupSortingLayer.Dialog, 0);
            AddWindowGroup(dlgGroup);
            SetupModalOverlay();
            SortPopupViews(true);
            dlgView.OnLoad(args);
            dlgView.onLoadEndOfFrame.AddListener(OnDialogLoaded);
            return dlgView;
        }

        /// <summary>
        /// Finishes a close: OnExitEnd, then a frame later the view is cached or destroyed and
        /// removed from the list. During CloseAllWindow, each finished close starts closing the
        /// next top window, until the list is empty, the flag is cleared and input is re-enabled.
        /// </summary>
        private System.Collections.IEnumerator FinishWindowClosedAfter(PopupViewGroup dlgGroup)
        {
            yield return 1;
            dlgGroup.view.OnExitEnd();
            yield return 1;
            CloseView(dlgGroup.view, ViewTemplateOf(dlgGroup.view).cache, GetViewTypeString(dlgGroup.view), dlgGroup.view.TemplateName);

            dlgGroup.isClosing = false;
            RemoveDialogGroup(dlgGroup);
            SortPopupViews(true);

            if (allWindowClosing)
            {

                if (windowList.Count > 0)
                {
                    DoCloseWindow(windowList.Count - 1, null);
                }
                else
                {
                    allWindowClosing = false;
                    TrySetEnable();
                }
            }
            else
            {
                TrySetEnable();
            }
        }

        /// <summary>
        /// For a modal window, the overlay exits and is unregistered once its exit ends when this
        /// is the only modal window left; otherwise it is handed to the modal window at index
        /// modalCount - 2. Example: with three modal windows, index 1 is the second modal window in
        /// list order. The exit effect, if any, follows.
        /// </summary>
        private System.Collections.IEnumerator FinishCloseWindow(PopupViewGroup dlgGroup)
        {

            yield return 1;

            if (dlgGroup.isModal)
            {

                int modalCount = GetModalWindowCount();
                if (modalCount < 2)
                {
                    dlgGroup.overlay.Exit((o)=> _popupSorter.UnregisterChild(o.GetComponent<RectTransform>()));
                    dlgGroup.overlay = null;
                    yield return 1;
                }
                else
                {
                    PopupViewGroup nextModalGroup = GetModalWindowGroup(modalCount - 2);
                    nextModalGroup.overlay = dlgGroup.overlay;
                    dlgGroup.overlay = null;
                }
            }

            dlgGroup.view.OnExitBegin();

            UIViewAnimation viewAnim = dlgGroup.view.GetComponent<UIViewAnimation>();

            if (viewAnim == null || string.IsNullOrEmpty(dlgGroup.closeEffectTag))
                StartCoroutine(FinishWindowClosedAfter(dlgGroup));
            else
            {
                viewAnim.Play(dlgGroup.closeEffectTag, () =>
                {
                    StartCoroutine(FinishWindowClosedAfter(dlgGroup));
                });
            }

        }

        /// <summary>
        /// Ignores an index out of range and a window already closing, so repeated close calls on
        /// one window start only one close.
        /// </summary>
        private void DoCloseWindow(int index, string effectTag)
        {
            if (index < 0 || index > windowList.Count - 1 || windowList[index].isClosing)
                return;

            SetDisable();

            PopupViewGroup dlgGroup = windowList[index];
            dlgGroup.closeEffectTag = effectTag;
            dlgGroup.isClosing = true;

            StartCoroutine(FinishCloseWindow(dlgGroup));
        }

        /// <summary>
        /// Starts with the top window only; the rest are closed one by one from
        /// FinishWindowClosedAfter.
        /// </summary>
        public void CloseAllWindow()
        {
            if (allWindowClosing || windowList.Count < 1)
                return;

            allWindowClosing = true;
            DoCloseWindow(windowList.Count - 1, null);
        }

        public void CloseTopWindow(string effectTag = null)
        {
            if (allWindowClosing || windowList.Count < 1)
                return;

            DoCloseWindow(windowList.Count - 1, effectTag);
        }

        public void CloseWindow(string dlgName, string effectTag = null)
        {
            if (allWindowClosing)
                return;

            DoCloseWindow(WindowIndexOf(dlgName), effectTag);
        }

        public void CloseWindowNormalEffect(string dlgName)
        {
            CloseWindow(dlgName, "exit");
        }

        public void CloseWindow(WindowView dlgView, string effectTag = null)
        {
            if (allWindowClosing)
                return;

            DoCloseWindow(WindowIndexOf(dlgView), effectTag);
        }

        public void CloseDialogNormalEffect(WindowView dlgView)
        {
            CloseWindow(dlgView, "exit");
        }

        /// <summary>
        /// Always opens the window as modal; returns the view name that CloseWindow(string) and
        /// GetWindow(string) expect, or null when the popup was refused.
        /// </summary>
        public string PopupWindow(string tmplName, string effectTag = null, object args = null)
        {
            WindowView dlgView = DoPopupWindow(tmplName, true, effectTag, args);
            return dlgView != null ? dlgView.ViewName : null;
        }

        public string PopupWindowNormalEffect(string tmplName, object args = null)
        {
            return PopupWindow(tmplName, "enter", args);
        }

        /// <summary>
        /// Returns null for an index outside the list.
        /// </summary>
        public WindowView GetWindow(int index)
        {
            if (index < 0 || index > windowList.Count - 1) return null;
            return windowList[index].view as WindowView;
        }

        public WindowView GetWindow(string dlgName)
        {
            return GetWindow(WindowIndexOf(dlgName));
        }

        public WindowView GetTopWindow()
        {
            if (windowList.Count < 1) return null;
            return windowList[windowList.Count - 1].view as WindowView;
        }

        public int GetWindowCount()
        {
            return windowList.Count;
        }

        #endregion

        #region Widget function

        /// <summary>
        /// Widgets are kept sorted by sortingOrder like windows but never disable input and never
        /// get an overlay.
        /// </summary>
        private List<PopupViewGroup> widgetList = new List<PopupViewGroup>();

        private void AddWidgetGroup(PopupViewGroup hgg)
        {
            widgetList.Add(hgg);
            widgetList = widgetList.OrderBy(group => group.sortingOrder).ToList();
        }

        private void RemoveWidgetGroup(PopupViewGroup hgg)
        {
            widgetList.Remove(hgg);
        }

        private int WidgetIndexOf(string widgetName)
        {
            PopupViewGroup dg = widgetList.Find((dgg) => { return dgg.key == widgetName; });
            return widgetList.IndexOf(dg);
        }

        private int WidgetIndexOf(WidgetView hudView)
        {
            PopupViewGroup dg = widgetList.Find((dgg) => { return dgg.view == hudView; });
            return widgetList.IndexOf(dg);
        }

        /// <summary>
        /// No TrySetEnable here because adding a widget does not call SetDisable.
        /// </summary>
        private System.Collections.IEnumerator FinishWidgetOpenedAfter(PopupViewGroup hudGroup)
        {
            yield return 1;
            hudGroup.view.OnEnterEnd();
            hudGroup.isOpening = false;
        }

        private System.Collections.IEnumerator FinishAddWidget(PopupViewGroup hudGroup)
        {
            yield return 1;
            hudGroup.view.OnEnterBegin();

            hudGroup.view.Alpha = 1;

            UIViewAnimation viewAnim = hudGroup.view.GetComponent<UIViewAnimation>();

            if (viewAnim == null || string.IsNullOrEmpty(hudGroup.openEffectTag))
                StartCoroutine(FinishWidgetOpenedAfter(hudGroup));
            else
            {
                viewAnim.Play(hudGroup.openEffectTag, () =>
                {
                    StartCoroutine(FinishWidgetOpenedAfter(hudGroup));
                });
            }
        }

        /// <summary>
        /// Mirrors DoPopupWindow without SetDisable or overlay handling: the widget is created at
        /// alpha 0, registered on the Widget sorting layer, sorted into the list, and its enter
        /// effect starts from FinishAddWidget after onLoadEndOfFrame fires.
        /// </summary>
        private WidgetView DoAddWidget(string tmplName, string effectTag, object args = null)
        {
            PopupViewGroup hudGroup = null;
            UnityAction<UIViewBase> OnHudLoaded = null;
            OnHudLoaded = new UnityAction<UIViewBase>((v) =>
            {
                hudGroup.view.onLoadEndOfFrame.RemoveListener(OnHudLoaded);
                StartCoroutine(FinishAddWidget(hudGroup));
            });

            WidgetView hudView = AddViewToLayer<WidgetView>(_popupLayer, ViewType.Widget.ToString(), tmplName, 0);
            hudGroup = new PopupViewGroup(hudView.ViewName, false, hudView);

            ViewTemplate viewTmpl = GetViewTemplate(tmplName);
            hudGroup.sortingOrder = viewTmpl.sortingOrder;

            hudGroup.openEffectTag = effectTag;
            hudGroup.isOpening = true;
            _popupSorter.RegisterChild(hudView.rectTransform, PopupSortingLayer.Widget, 0);
            AddWidgetGroup(hudGroup);
            SortPopupViews(false);
            hudView.OnLoad(args);
            hudView.onLoadEndOfFrame.AddListener(OnHudLoaded);
            return hudView;
        }

        /// <summary>
        /// Caches or destroys the widget view according to its template, then removes it from the
        /// list and sorts the remaining popups.
        /// </summary>
        private System.Collections.IEnumerator FinishWidgetClosedAfter(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnExitEnd();
            yield return 1;
            CloseView(hudGroup.view, ViewTemplateOf(hudGroup.view).cache, GetViewTypeString(hudGroup.view), hudGroup.view.TemplateName);

            hudGroup.isClosing = false;
            RemoveWidgetGroup(hudGroup);
            SortPopupViews(false);
        }

        private System.Collections.IEnumerator FinishCloseWidget(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnExitBegin();

            UIViewAnimation viewAnim = hudGroup.view.GetComponent<UIViewAnimation>();

            if (viewAnim == null || string.IsNullOrEmpty(hudGroup.closeEffectTag))
                StartCoroutine(FinishWidgetClosedAfter(hudGroup));
            else
            {
                viewAnim.Play(hudGroup.closeEffectTag, () =>
                {
                    StartCoroutine(FinishWidgetClosedAfter(hudGroup));
                });
            }
        }

        /// <summary>
        /// An out-of-range index, including -1 from a failed name lookup, or a widget already
        /// closing is ignored.
        /// </summary>
        private void DoCloseWidget(int index, string effectTag)
        {
            if (index < 0 || index > widgetList.Count - 1 || widgetList[index].isClosing)
                return;

            PopupViewGroup hudGroup = widgetList[index];
            hudGroup.closeEffectTag = effectTag;
            hudGroup.isClosing = true;

            StartCoroutine(FinishCloseWidget(hudGroup));
        }

        /// <summary>
        /// Returns the view name used as the widget's key in RemoveWidget(string) and
        /// GetWidget(string).
        /// </summary>
        public string AddWidget(string tmplName, string effectTag = null, object args = null)
        {
            WidgetView hudView = DoAddWidget(tmplName, effectTag, args);
            return hudView.ViewName;
        }

        public string AddWidgetNormalEffect(string tmplName, object args = null)
        {
            return AddWidget(tmplName, "enter", args);
        }

        public void RemoveWidget(string viewName, string effectTag = null)
        {
            DoCloseWidget(WidgetIndexOf(viewName), effectTag);
        }

        public void RemoveWidget(WidgetView view, string effectTag = null)
        {
            DoCloseWidget(WidgetIndexOf(view), effectTag);
        }

        public WidgetView GetWidget(int index)
        {
            if (index < 0 || index > widgetList.Count - 1) return null;
            return widgetList[index].view as WidgetView;
        }

        public WidgetView GetWidget(string widgetName)
        {
            return GetWidget(WidgetIndexOf(widgetName));
        }

        public WidgetView GetTopWidget()
        {
            if (widgetList.Count < 1) return null;
            return widgetList[widgetList.Count - 1].view as WidgetView;
        }

        public int GetWidgetCount()
        {
            return widgetList.Count;
        }

        #endregion

        /// <summary>
        /// Serializable group of audio clips edited in the Inspector and exposed through
        /// DefaultAudio.
        /// </summary>
        [System.Serializable]
        public class AudioSetting
        {
            public AudioClip enterScreenClip;
            public AudioClip popupWindowClip;
            public AudioClip buttonClickClip;
        }

        /// <summary>
        /// Minimum time in seconds between two OnAndroidBack messages.
        /// </summary>
        [SerializeField]
        private float m_AndroidBackInterval = 0.3f;
        private float _lastAndroidBackTime = 0;

        /// <summary>
        /// Unity reports the Android back button as KeyCode.Escape; presses are ignored while a
        /// finger touches the screen. The loading bar gets the message first while shown, otherwise
        /// the top window or the current screen does, and only if it is interactable.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && Input.touchCount < 1)
            {
                UIViewBase item = null;

                if (LoadingBarShown) item = loadingBar;
                if (item == null) item = GetCurrScreenOrWindow();

                if (item == null || !item.IsInteractable()) return;
                // Unscaled time is used so the interval still holds when Time.timeScale is 0; with
                // the 0.3 default, a second press 0.2 seconds after the last sent one is dropped.
                if ((Time.unscaledTime - _lastAndroidBackTime) >= m_AndroidBackInterval)
                {
                    // DontRequireReceiver lets views without an OnAndroidBack method ignore the
                    // message without an error.
                    item.SendMessage("OnAndroidBack", SendMessageOptions.DontRequireReceiver);
                    _lastAndroidBackTime = Time.unscaledTime;
                }
            }
        }
    }
}
