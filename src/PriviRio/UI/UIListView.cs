/*
 * A scrolling list for Unity UI that builds item views only for the entries overlapping the
 * viewport. Entries live in a ListCollection whose change events feed OnCollectionChanged. That
 * handler shifts the stored selection indices, recomputes the full content size and raises a
 * request flag. LateUpdate passes the flags to UpdateNow, which works out the visible index window
 * and clones the template for entries entering it. It destroys views that left, then moves the
 * item panel so a layout group places just that slice at its true scroll offset. Selection reaches
 * views by SendMessage and pointer events come back through public UnityEvents; enter and exit
 * animations are queued and started one by one from coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using PriviRio.Common;

namespace PriviRio.UI
{
    /// <summary>
    /// In edit mode only the holder sizing in OnRectTransformDimensionsChange does anything,
    /// because LateUpdate returns early unless the application is playing.
    /// </summary>
    [ExecuteInEditMode]
    public class UIListView : UIBehaviour
    {
        /// <summary>
        /// Most branches test Horizontal and Grid and treat anything else as vertical, but ScrollTo
        /// and GetItemNormalPosition test Vertical explicitly, so an undefined value gets no scroll
        /// offset there.
        /// </summary>
        public enum LayoutMode
        {
            Vertical = 1,
            Horizontal = 2,
            Grid = 3
        }

        /// <summary>
        /// OnCollectionChanged handles Add and Insert the same way, since both carry the index at
        /// which the new entry now sits.
        /// </summary>
        public enum ListChangedKind
        {
            Add,
            Insert,
            Remove,
            Clear
        }

        public enum ScrollPolicy
        {
            None,
            Auto,
            Show
        }

        public enum MaskType
        {
            Mask,
            Mask2D
        }

        [Serializable]
        public class ListItemCustomEvent : UnityEvent<ListItem, string, object>
        {
        }

        [Serializable]
        public class ListItemEventWithObject : UnityEvent<ListItem>
        {
        }

        [Serializable]
        public class ListItemEvent : UnityEvent<int>
        {
        }

        /// <summary>
        /// Carries the indices of entries lying wholly inside the viewport; raised by UpdateItems
        /// only in grid mode and only when that set changes.
        /// </summary>
        public class ListInViewEvent : UnityEvent<int[]>
        {
        }

        /// <summary>
        /// Cloned once per visible entry. When it is a child of this list it is also the hidden
        /// view used for MeasureSize; otherwise a hidden copy is made for that.
        /// </summary>
        [SerializeField]
        private UIListItemViewBase m_ItemTemplate;
        [SerializeField]
        private LayoutSetting m_LayoutSetting;
        [SerializeField]
        private bool m_ScrollEnabled = true;
        /// <summary>
        /// Only the y part is read: the vertical window extends this many units below the viewport,
        /// so views are created before they scroll into sight.
        /// </summary>
        [SerializeField]
        private Vector2 m_ItemsOverflow;
        [SerializeField]
        private ScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_ScrollViewport;
        [SerializeField]
        private RectTransform m_ScrollContent;
        /// <summary>
        /// Child of the content that holds only the visible item views and the layout group;
        /// UpdateItems shifts it to the first visible entry's position in the full list.
        /// </summary>
        [SerializeField]
        private RectTransform m_ItemPanel;
        [SerializeField]
        private ItemAnimParams m_ItemAnimParam = new ItemAnimParams();

        /// <summary>
        /// Size the whole list would need, computed from the entry count and sizes rather than from
        /// the children, and applied to the scroll content so the ScrollRect scrolls the full
        /// range.
        /// </summary>
        private Vector2 mContentSize;
        private Vector2 mViewportSize;
        /// <summary>
        /// Size needed by the visible slice alone, set in CalcInViewItems and used by SetViewsSize
        /// to grow the item panel beyond the viewport when the slice is larger.
        /// </summary>
        private Vector2 itemPreferredSizeAll;
        private LayoutGroup layoutGroup;
        /// <summary>
        /// Hidden view used only to call MeasureSize on new entries and on RemeasureItemSize.
        /// </summary>
        private UIListItemViewBase typicalItemView;
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// One measured size per entry, in data order, kept in step by OnCollectionChanged only
        /// while AutoItemSize is on; every AutoItemSize path indexes it by data index, so it must
        /// match the data count.
        /// </summary>
        private List<Vector2> measuredSizeList = new List<Vector2>();
        /// <summary>
        /// Keyed by the ListItem reference, so a view follows its entry when inserts or removals
        /// change the entry's index.
        /// </summary>
        private Dictionary<ListItem, UIListItemViewBase> inViewItemObjectDict = new Dictionary<ListItem, UIListItemViewBase>();
        /// <summary>
        /// Window computed on this pass; _inViewItems holds the entries of the last built window,
        /// and the two are compared to decide whether views must be rebuilt.
        /// </summary>
        private List<int> _inViewItemIndices = new List<int>();
        private List<int> _fullInViewItemIndices = new List<int>();
        private List<ListItem> _inViewItems = new List<ListItem>();
        /// <summary>
        /// Grid window dimensions in lines, including the one extra line on the scroll axis that
        /// CalcInViewItems adds to cover partly visible lines.
        /// </summary>
        private int _inViewRow = 0;
        private int _inViewCol = 0;
        private bool viewInited = false;
        /// <summary>
        /// Request flags set by many methods and cleared by UpdateNow, so several changes within a
        /// frame lead to one rebuild.
        /// </summary>
        private bool requestApplyLayoutGroup = false;
        private bool requestUpdateItems = false;
        /// <summary>
        /// While true, OnScrollChanged ignores ScrollRect callbacks, so the ScrollRect's echo of a
        /// position set from ScrollTo does not overwrite the stored target.
        /// </summary>
        private bool requestPosScrollRect = false;
        private bool requestResizeItems = false;
        private float activeTime = 0;
        /// <summary>
        /// Stored scroll target in ScrollRect terms. CalcScrollPosition inverts y, so y of 1 is
        /// offset 0 at the top, while x maps directly and is clamped to 0 when the content is no
        /// wider than the viewport.
        /// </summary>
        private Vector2 normalizedPosition = Vector2.one;
        /// <summary>
        /// The difference prev minus current is passed to the item views' animation methods as the
        /// scroll direction.
        /// </summary>
        private Vector2 prevNormalizedPosition = Vector2.one;
        /// <summary>
        /// Names sent with SendMessage to the view objects; DontRequireReceiver keeps views lacking
        /// these methods silent, and the base view's OnCommitData is the receiver for the commit
        /// message.
        /// </summary>
        private string itemSelectMethodName = "OnItemSelect";
        private string itemDeselectMethodName = "OnItemDeselect";
        private string itemCommitDataMethodName = "OnCommitData";

        /// <summary>
        /// These events are created in code and not serialized, so they can only be subscribed from
        /// scripts.
        /// </summary>
        [NonSerialized]
        public ListItemCustomEvent onItemCustomEvent = new ListItemCustomEvent();
        [NonSerialized]
        public ListItemEventWithObject onItemPointerDown = new ListItemEventWithObject();
        [NonSerialized]
        public ListItemEventWithObject onItemPointerEnter = new ListItemEventWithObject();
        [NonSerialized]
        public ListItemEventWithObject onItemPointerExit = new ListItemEventWithObject();
        [NonSerialized]
        public ListItemEventWithObject onItemRemoveFromView = new ListItemEventWithObject();
        [NonSerialized]
        public ListItemEventWithObject onItemCommit = new ListItemEventWithObject();
        [NonSerialized]
        public ListInViewEvent onFullInViewChanged = new ListInViewEvent();
        /// <summary>
        /// Serialized, so listeners can be wired in the Inspector, unlike the pointer events above.
        /// </summary>
        [SerializeField]
        public ListItemEventWithObject onItemPointerClick = new ListItemEventWithObject();


        /// <summary>
        /// Passes SelectedIndex, the first stored selection index, or -1 when nothing is selected.
        /// </summary>
        [SerializeField]
        public ListItemEvent onSelectChanged = new ListItemEvent();

        /// <summary>
        /// Every mutation should go through this ListCollection's own methods; only those raise the
        /// events the view reacts to.
        /// </summary>
        private ListCollection<ListItem> _dataCollection = new ListCollection<ListItem>();
        /// <summary>
        /// Kept ascending: SelectItem sorts after adding, and the shift logic in
        /// OnCollectionChanged compares with the last element as the largest.
        /// </summary>
        private int[] _selectedIndices = new int[0];
        private bool _allowMultipleSelection = false;
        /// <summary>
        /// Gates both selection on pointer down and the onItemPointerDown event; when false, a
        /// press neither selects nor notifies.
        /// </summary>
        public bool allowSelectOnPointerDown = true;

        private bool _interactable = true;
        private float _alpha = 1f;
        private ItemAnimInfo enterItemAnimInfo = new ItemAnimInfo();
        private ItemAnimInfo exitItemAnimInfo = new ItemAnimInfo();

        public ItemAnimParams ItemAnimParam { get { return m_ItemAnimParam; } }
        public Vector2 ContentSize { get { return mContentSize; } }
        public Vector2 ViewportSize { get { return mViewportSize; } }
        public List<ListItem> InViewItems { get { return _inViewItems; } }
        public ListCollection<ListItem> DataCollection { get { return _dataCollection; } }
        /// <summary>
        /// These setters only store into m_LayoutSetting. A layout group copies spacing, padding
        /// and cell size when it is added, and content size is recomputed on the next collection
        /// change or resize.
        /// </summary>
        public Vector2 ItemSize { get { return m_LayoutSetting.itemSize; } set { m_LayoutSetting.itemSize = value; } }
        public Vector2 Spacing { get { return m_LayoutSetting.spacing; } set { m_LayoutSetting.spacing = value; } }
        public UIListItemViewBase ItemTemplate { get { return m_ItemTemplate; } set { m_ItemTemplate = value; } }
        public TextAnchor ItemAlignment { get { return m_LayoutSetting.itemAlignment; } set { m_LayoutSetting.itemAlignment = value; } }
        public RectOffset Padding { get { return m_LayoutSetting.padding; } set { m_LayoutSetting.padding = value; } }
        public bool AutoItemSize { get { return m_LayoutSetting.autoItemSize; } set { m_LayoutSetting.autoItemSize = value; } }
        public GridLayoutGroup.Axis StartAxis { get { return m_LayoutSetting.startAxis; } set { m_LayoutSetting.startAxis = value; } }
        public int LayoutColumn { get { return m_LayoutSetting.column; } set { m_LayoutSetting.column = value; } }
        public int LayoutRow { get { return m_LayoutSetting.row; } set { m_LayoutSetting.row = value; } }
        public ScrollRect ScrollRect { get { return m_ScrollRect; } set { m_ScrollRect = value; } }
        public RectTransform ScrollViewport { get { return m_ScrollViewport; } set { m_ScrollViewport = value; } }
        public RectTransform ScrollContent { get { return m_ScrollContent; } set { m_ScrollContent = value; } }
        public RectTransform ItemPanel { get { return m_ItemPanel; } set { m_ItemPanel = value; } }

        /// <summary>
        /// Local corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
        /// give the width and corners 0 and 1 the height, without the object's scale.
        /// </summary>
        private static Vector2 GetElementSize(RectTransform transform)
        {
            Vector3[] corners = new Vector3[4];
            transform.GetLocalCorners(corners);
            return new Vector2(Mathf.Abs(corners[0].x - corners[2].x), Mathf.Abs(corners[0].y - corners[1].y));
        }

        /// <summary>
        /// Stretches the viewport over the list and pins content and item panel to its top-left
        /// with a top-left pivot, which is why scroll offsets downward are applied as negative
        /// anchored y.
        /// </summary>
        public static void SetHolders(RectTransform viewport, RectTransform content, RectTransform itemPanel)
        {
            viewport.anchorMin = Vector2.zero;
            viewport.anchorMax = Vector2.one;
            viewport.sizeDelta = Vector2.zero;
            viewport.pivot = Vector2.up;

            // Read after the viewport is stretched, so content and panel start exactly
            // viewport-sized and nothing scrolls until CalcContentSize grows the content.
            Vector2 viewportSize = GetElementSize(viewport);

            content.anchorMin = Vector2.up;
            content.anchorMax = Vector2.up;
            content.sizeDelta = viewport.sizeDelta;
            content.pivot = Vector2.up;
            content.sizeDelta = viewportSize;

            // The panel starts at the content origin; UpdateItems later moves it by the offset of
            // the first visible entry.
            itemPanel.localScale = Vector3.one;
            itemPanel.anchorMin = new Vector2(0, 1);
            itemPanel.anchorMax = new Vector2(0, 1);
            itemPanel.pivot = new Vector2(0, 1);
            itemPanel.sizeDelta = viewportSize;
            itemPanel.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Builds the Viewport, Content and ItemPanel chain as nested objects; the RectMask2D on
        /// the viewport clips item views scrolled outside it.
        /// </summary>
        public static void CreateHolders(GameObject parent, out RectTransform viewport, out RectTransform content, out RectTransform itemPanel)
        {
            GameObject vgo = Common.UGUIUtil.CreateUIObject("Viewport", parent);
            GameObject cgo = Common.UGUIUtil.CreateUIObject("Content", vgo);
            GameObject igo = Common.UGUIUtil.CreateUIObject("ItemPanel", cgo);
            vgo.AddComponent<RectMask2D>();

            viewport = vgo.GetComponent<RectTransform>();
            content = cgo.GetComponent<RectTransform>();
            itemPanel = igo.GetComponent<RectTransform>();

            SetHolders(viewport, content, itemPanel);
        }

        /// <summary>
        /// Builds a template with a background Image, a UIListItemViewStandard and a child caption
        /// Text inset 6 by 2 units; its 160 by 42 size equals the default LayoutSetting.itemSize.
        /// </summary>
        public static UIListItemViewStandard CreateDefaultItemTemplate(GameObject parent)
        {
            GameObject itemTemplate = Common.UGUIUtil.CreateUIObject("ItemTemplate", parent);
            // Hidden like any template, so the view's Awake waits for a clone with its images set.
            itemTemplate.SetActive(false);
            var bgImage = itemTemplate.AddComponent<Image>();
            var itemView = itemTemplate.AddComponent<UIListItemViewStandard>();
            itemTemplate.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 42);

            //Create default Caption
            GameObject caption = Common.UGUIUtil.CreateUIObject("Caption", itemTemplate);
            var captionText = caption.AddComponent<Text>();
            captionText.fontSize = 20;
            captionText.color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);
            captionText.alignment = TextAnchor.MiddleCenter;
            captionText.rectTransform.anchorMin = new Vector2(0f, 0f);
            captionText.rectTransform.anchorMax = new Vector2(1f, 1f);
            captionText.rectTransform.offsetMin = new Vector2(6f, 2f);
            captionText.rectTransform.offsetMax = new Vector2(-6f, -2f);
            captionText.text = "Caption";

            itemView.BgImage = bgImage;
            itemView.CaptionText = captionText;

            return itemView;
        }

        /// <summary>
        /// Each call subscribes OnCollectionChanged again, so it should run once; InitView itself
        /// is guarded by viewInited.
        /// </summary>
        public void Init(RectTransform itemTemplate = null)
        {
            InitView();
            _dataCollection.OnListChanged += OnCollectionChanged;

            // Both requests wait for the next LateUpdate; the layout group coroutine sets
            // requestUpdateItems again once the group exists, so views are refreshed with the new
            // layout.
            this.requestUpdateItems = true;
            this.requestApplyLayoutGroup = true;
        }

        /// <summary>
        /// The typical view is never shown: ignoreLayout keeps a layout group from placing it, and
        /// it is deactivated, so CreateItemView must activate each clone itself.
        /// </summary>
        private void InitTypicalItemView()
        {
            // A template already inside this list is reused directly; one outside is copied under
            // the scroll content so measuring runs in the same hierarchy.
            if (m_ItemTemplate.transform.IsChildOf(transform))
            {
                typicalItemView = m_ItemTemplate;
            }
            else
            {
                var tvgo = UnityEngine.Object.Instantiate(m_ItemTemplate.gameObject);
                Common.UGUIUtil.SetParentAndAlign(tvgo, m_ScrollContent.gameObject);
                tvgo.name = m_ItemTemplate.name + "Typical";

                typicalItemView = tvgo.GetComponent<UIListItemViewBase>();
            }

            typicalItemView.ignoreLayout = true;
            typicalItemView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Holders must exist before InitTypicalItemView, which parents the measuring copy under
        /// the content. The ScrollRect is wired to the same viewport and content before sizes are
        /// read.
        /// </summary>
        private void InitView()
        {
            if (!viewInited)
            {
                if (m_ScrollViewport == null)
                    CreateHolders(gameObject, out m_ScrollViewport, out m_ScrollContent, out m_ItemPanel);

                SetHolders(m_ScrollViewport, m_ScrollContent, m_ItemPanel);

                // Placing the viewport first makes it draw before, and so beneath, the list's
                // other children.
                m_ScrollViewport.SetAsFirstSibling();

                InitTypicalItemView();

                if (m_ScrollRect != null)
                {
                    m_ScrollRect.normalizedPosition = normalizedPosition;
                    m_ScrollRect.viewport = m_ScrollViewport;
                    m_ScrollRect.content = m_ScrollContent;
                    m_ScrollRect.enabled = ScrollEnabled;
                    // From here on user scrolling updates normalizedPosition and requests a
                    // rebuild of the visible views.
                    m_ScrollRect.onValueChanged.AddListener(OnScrollChanged);
                }

                mViewportSize = GetElementSize(m_ScrollViewport);
                mContentSize = new Vector2(mViewportSize.x, mViewportSize.y);
                itemPreferredSizeAll = new Vector2(mViewportSize.x, mViewportSize.y);

                SetViewsSize();

                viewInited = true;
            }
        }

        private void SetDefaultTransform(RectTransform transform)
        {
            transform.localScale = Vector3.one;
            transform.anchorMin = new Vector2(0, 1);
            transform.anchorMax = new Vector2(0, 1);
        }

        /// <summary>
        /// Edit-mode counterpart of SetViewsSize: content and panel simply follow the viewport,
        /// since no entries are laid out outside play mode.
        /// </summary>
        private void SetDefaultViewsSize()
        {
            if (ScrollViewport != null)
            {
                mViewportSize = GetElementSize(ScrollViewport);

                if (ScrollContent != null)
                    ScrollContent.sizeDelta = mViewportSize;

                if (ItemPanel != null)
                    ItemPanel.sizeDelta = mViewportSize;
            }
        }

        /// <summary>
        /// Content gets the full list size. The panel is the viewport size, grown on the scroll
        /// axis, or both axes in grid mode, to fit the visible slice. Example: viewport 400 tall
        /// and slice 460 tall give a panel 460 tall.
        /// </summary>
        private void SetViewsSize()
        {
            if (viewInited)
            {
                Vector2 itemPanelSize = new Vector2(mViewportSize.x, mViewportSize.y);

                if (IsGridLayout())
                {
                    if (itemPreferredSizeAll.x > itemPanelSize.x)
                        itemPanelSize.x = itemPreferredSizeAll.x;

                    if (itemPreferredSizeAll.y > itemPanelSize.y)
                        itemPanelSize.y = itemPreferredSizeAll.y;

                    if (StartAxis == GridLayoutGroup.Axis.Vertical)
                    {
                        ScrollContent.sizeDelta = new Vector2(mContentSize.x, mContentSize.y);
                        ItemPanel.sizeDelta = itemPanelSize;
                    }
                    else
                    {
                        ScrollContent.sizeDelta = new Vector2(mContentSize.x, mContentSize.y);
                        ItemPanel.sizeDelta = itemPanelSize;
                    }
                }
                else if (IsHorizontalLayout())
                {
                    ScrollContent.sizeDelta = new Vector2(mContentSize.x, mContentSize.y);

                    if (itemPreferredSizeAll.x > itemPanelSize.x)
                        itemPanelSize.x = itemPreferredSizeAll.x;

                    ItemPanel.sizeDelta = itemPanelSize;
                }
                else
                {
                    ScrollContent.sizeDelta = new Vector2(mContentSize.x, mContentSize.y);

                    if (itemPreferredSizeAll.y > itemPanelSize.y)
                        itemPanelSize.y = itemPreferredSizeAll.y;

                    ItemPanel.sizeDelta = itemPanelSize;
                }
            }
        }

        /// <summary>
        /// In play mode after init a resize recomputes viewport and content sizes and scroll axes,
        /// then rebuilds the visible window next frame, since more or fewer entries may now fit.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnBeforeTransformParentChanged();

            if (!Application.isPlaying)
            {
                SetDefaultViewsSize();
            }
            else
            {
                if (viewInited)
                {
                    mViewportSize = GetElementSize(ScrollViewport);
                    CalcContentSize();
                    SetScrollRectEnabled();
                    requestUpdateItems = true;
                }
            }
        }

        private bool IsVerticalLayout()
        {
            return m_LayoutSetting.layoutMode == LayoutMode.Vertical;
        }

        private bool IsHorizontalLayout()
        {
            return m_LayoutSetting.layoutMode == LayoutMode.Horizontal;
        }

        private bool IsGridLayout()
        {
            return m_LayoutSetting.layoutMode == LayoutMode.Grid;
        }

        /// <summary>
        /// Unity removes a destroyed component only at the end of the frame and allows one
        /// LayoutGroup per object, so the coroutine yields each frame until the old group is gone
        /// before adding the new one.
        /// </summary>
        private IEnumerator AddHorizontalLayoutGroup()
        {
            while (ItemPanel.GetComponent<LayoutGroup>() != null)
                yield return null;

            HorizontalLayoutGroup hLayoutGroup = ItemPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
            hLayoutGroup.spacing = Spacing.x;
            hLayoutGroup.padding = Padding;
            // With forced expansion off, each child keeps the minWidth and minHeight that
            // SetItemViewSize gives it.
            hLayoutGroup.childForceExpandWidth = false;
            hLayoutGroup.childForceExpandHeight = false;
            hLayoutGroup.childAlignment = ItemAlignment;

            layoutGroup = hLayoutGroup;
            requestUpdateItems = true;
        }

        private IEnumerator AddVerticalLayoutGroup()
        {
            while (ItemPanel.GetComponent<LayoutGroup>() != null)
                yield return null;

            VerticalLayoutGroup vLayoutGroup = ItemPanel.gameObject.AddComponent<VerticalLayoutGroup>();
            vLayoutGroup.spacing = Spacing.y;
            vLayoutGroup.padding = Padding;
            vLayoutGroup.childForceExpandWidth = false;
            vLayoutGroup.childForceExpandHeight = false;
            vLayoutGroup.childAlignment = ItemAlignment;

            layoutGroup = vLayoutGroup;
            requestUpdateItems = true;
        }

        /// <summary>
        /// The grid uses ItemSize as a fixed cell size, so measured sizes are not applied to grid
        /// cells.
        /// </summary>
        private IEnumerator AddGridLayoutGroup()
        {
            while (ItemPanel.GetComponent<LayoutGroup>() != null)
                yield return null;

            GridLayoutGroup gLayoutGroup = ItemPanel.gameObject.AddComponent<GridLayoutGroup>();
            gLayoutGroup.spacing = Spacing;
            gLayoutGroup.padding = Padding;
            gLayoutGroup.cellSize = ItemSize;
            gLayoutGroup.childAlignment = ItemAlignment;

            SetGridLayoutConstraint(gLayoutGroup);

            layoutGroup = gLayoutGroup;
            requestUpdateItems = true;
        }

        /// <summary>
        /// Vertical start axis fills each column top to bottom, so the row count is fixed; the
        /// other axis fixes the column count. Example: LayoutRow 3 puts entries 0, 1 and 2 in the
        /// first column.
        /// </summary>
        private void SetGridLayoutConstraint(GridLayoutGroup layoutGroup)
        {
            layoutGroup.startAxis = StartAxis;
            if (layoutGroup.startAxis == GridLayoutGroup.Axis.Vertical)
            {
                layoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                layoutGroup.constraintCount = LayoutRow;
            }
            else
            {
                layoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                layoutGroup.constraintCount = LayoutColumn;
            }
        }

        /// <summary>
        /// Each axis can scroll only where the content is larger than the viewport; the component's
        /// enabled state follows ScrollEnabled.
        /// </summary>
        private void SetScrollRectEnabled()
        {
            if (viewInited)
            {
                if (m_ScrollRect != null)
                {
                    m_ScrollRect.enabled = ScrollEnabled;
                    if (mContentSize.x <= mViewportSize.x)
                        m_ScrollRect.horizontal = false;
                    else
                        m_ScrollRect.horizontal = true;

                    if (mContentSize.y <= mViewportSize.y)
                        m_ScrollRect.vertical = false;
                    else
                        m_ScrollRect.vertical = true;
                }
            }
        }

        /// <summary>
        /// A group of the wrong kind is destroyed and replaced by a coroutine that waits for the
        /// removal. An existing grid group keeps its cell size and spacing and only gets its axis
        /// constraint refreshed.
        /// </summary>
        private void ApplyLayoutGroup()
        {
            if (IsHorizontalLayout())
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is HorizontalLayoutGroup))
                    {
                        DestroyObject(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                    StartCoroutine(AddHorizontalLayoutGroup());
            }
            else if (IsGridLayout())
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is GridLayoutGroup))
                    {
                        Destroy(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                    StartCoroutine(AddGridLayoutGroup());
                else
                    SetGridLayoutConstraint(layoutGroup as GridLayoutGroup);
            }
            else
            {
                if (layoutGroup != null)
                {
                    if (!(layoutGroup is VerticalLayoutGroup))
                    {
                        DestroyObject(layoutGroup);
                        layoutGroup = null;
                    }
                }

                if (layoutGroup == null)
                    StartCoroutine(AddVerticalLayoutGroup());
            }
        }

        /// <summary>
        /// Computed from counts and sizes, so it covers entries that have no view. Grid example:
        /// ItemSize 100 by 50, spacing 10, no padding, LayoutRow 3 and 10 entries give height
        /// 60*3-10=170 and ceil(10/3)=4 columns, so width 110*4-10=430.
        /// </summary>
        private void CalcContentSize()
        {
            if (IsGridLayout())
            {
                if (StartAxis == GridLayoutGroup.Axis.Vertical)
                {
                    mContentSize.y = (ItemSize.y + Spacing.y) * LayoutRow - Spacing.y + Padding.top + Padding.bottom;
                    // The fixed-line axis is never smaller than the viewport, so a short grid
                    // still fills the view on that axis.
                    mContentSize.y = Mathf.Max(mContentSize.y, mViewportSize.y);
                    int col = Mathf.CeilToInt((float)_dataCollection.Count / (float)LayoutRow);
                    mContentSize.x = (ItemSize.x + Spacing.x) * col - Spacing.x + Padding.left + Padding.right;
                }
                else
                {
                    mContentSize.x = (ItemSize.x + Spacing.x) * LayoutColumn - Spacing.x + Padding.left + Padding.right;
                    mContentSize.x = Mathf.Max(mContentSize.x, mViewportSize.x);
                    int row = Mathf.CeilToInt((float)_dataCollection.Count / (float)LayoutColumn);
                    mContentSize.y = (ItemSize.y + Spacing.y) * row - Spacing.y + Padding.top + Padding.bottom;
                }
            }
            else if (IsHorizontalLayout())
            {
                // Example with fixed size: 5 entries 160 wide, spacing 10, no padding give 10*4 +
                // 5*160 = 840.
                mContentSize.x = Spacing.x * (_dataCollection.Count - 1) + Padding.left + Padding.right;
                mContentSize.y = Spacing.y; // This value means nothing but something for height of horizontal layout group.

                // Measured widths come from measuredSizeList, which must hold one entry per data
                // entry for this sum to be right.
                if (AutoItemSize)
                {
                    foreach (var itemSize in measuredSizeList)
                        mContentSize.x += itemSize.x;
                }
                else
                {
                    mContentSize.x += _dataCollection.Count * ItemSize.x;
                }
            }
            else
            {
                mContentSize.x = ItemSize.x; // This value means nothing but something for width of vertical layout group.
                // Example with fixed size: 5 entries 42 tall, spacing 10, no padding give 10*4 +
                // 5*42 = 250.
                mContentSize.y = Spacing.y * (_dataCollection.Count - 1) + Padding.top + Padding.bottom;

                if (AutoItemSize)
                {
                    foreach (var itemSize in measuredSizeList)
                        mContentSize.y += itemSize.y;
                }
                else
                {
                    mContentSize.y += _dataCollection.Count * ItemSize.y;
                }
            }
        }

        /// <summary>
        /// Runs synchronously inside each collection mutation, before the caller's Add, Insert,
        /// RemoveAt or Clear returns.
        /// </summary>
        private void OnCollectionChanged(ListChangedKind kind, ListChangedValue value)
        {
            // Clear also raises onSelectChanged with -1 and drops all measured sizes.
            if (kind == ListChangedKind.Clear)
            {
                _selectedIndices = new int[0];
                this.onSelectChanged.Invoke(SelectedIndex);
                measuredSizeList.Clear();
            }
            else if (kind == ListChangedKind.Remove)
            {
                // The selected entry at the removed index is dropped and every selection after it
                // moves down one. Example: [2,5,7] with 5 removed becomes [2,6]; with 3 removed it
                // becomes [2,4,6]; with 8 removed nothing changes.
                if (_selectedIndices.Length > 0)
                {
                    List<int> selects = new List<int>(_selectedIndices);
                    // Comparing with the last element relies on the ascending order of
                    // _selectedIndices; a removal past every selection leaves them as they are.
                    if (value.index <= selects[selects.Count - 1])
                    {
                        int selIdx = 0;
                        {
                            for (int i = 0; i < selects.Count; i++)
                            {
                                // The first selection at or after the removed index marks where
                                // shifting starts; it is removed first when it is the removed
                                // entry itself.
                                if (selects[i] >= value.index)
                                {
                                    if (selects[i] == value.index)
                                        selects.RemoveAt(i);

                                    selIdx = i;
                                    break;
                                }
                            }
                        }

                        // Guards the case where the only selection was the removed entry and the
                        // list is now empty.
                        if (selects.Count > 0)
                        {
                            for (int j = selIdx; j < selects.Count; j++)
                                selects[j] = selects[j] - 1;
                        }

                        _selectedIndices = selects.ToArray();
                        this.onSelectChanged.Invoke(SelectedIndex);
                    }
                }

                // Only removes a measured size while AutoItemSize is on, matching the adds below.
                if (AutoItemSize)
                    measuredSizeList.RemoveAt(value.index);
            }
            else if (kind == ListChangedKind.Add || kind == ListChangedKind.Insert)
            {
                // Selections at or after the insert point move up one. Example: [2,5] with an
                // insert at 5 becomes [2,6], and an insert at 2 gives [3,6]. An Add passes the new
                // last index, so it never shifts anything.
                if (_selectedIndices.Length > 0)
                {
                    var selects = new List<int>(_selectedIndices);
                    if (value.index <= selects[selects.Count - 1])
                    {
                        int selIdx = 0;
                        for (int i = 0; i < selects.Count; i++)
                        {
                            if (selects[i] >= value.index)
                            {
                                selIdx = i;
                                break;
                            }
                        }

                        for (int j = selIdx; j < selects.Count; j++)
                            selects[j] = selects[j] + 1;

                        _selectedIndices = selects.ToArray();
                        this.onSelectChanged.Invoke(SelectedIndex);
                    }
                }

                // The hidden typical view measures the new entry at its data index; the base
                // MeasureSize returns zero, so views used with AutoItemSize need an override.
                if (AutoItemSize)
                    measuredSizeList.Insert(value.index, typicalItemView.MeasureSize(value.data as ListItem));
            }

            // Content size and scroll axes are updated at once, while views wait for the next
            // UpdateNow.
            CalcContentSize();
            SetScrollRectEnabled();
            requestUpdateItems = true;
        }

        /// <summary>
        /// Converts the ScrollRect's normalized position into a pixel offset from the content's
        /// top-left corner.
        /// </summary>
        private Vector2 CalcScrollPosition(Vector2 normalizedPos)
        {
            Vector2 pos = Vector2.zero;

            pos.x = normalizedPos.x * (mContentSize.x - mViewportSize.x);
            // Example: content 1000 tall, viewport 400, normalized y 0.25 gives (1-0.25)*600 = 450
            // units down from the top.
            pos.y = (1f - normalizedPos.y) * (mContentSize.y - mViewportSize.y);

            // When the content is smaller than the viewport, Min gives a negative limit and Max
            // turns it into 0.
            pos.x = Mathf.Max(0, Mathf.Min(mContentSize.x - mViewportSize.x, pos.x));
            pos.y = Mathf.Max(0, Mathf.Min(mContentSize.y - mViewportSize.y, pos.y));

            return pos;
        }

        /// <summary>
        /// Ignores callbacks while a programmatic scroll is pending and skips equal positions, so
        /// only real movement requests a rebuild.
        /// </summary>
        private void OnScrollChanged(Vector2 normalizedPos)
        {
            if (requestPosScrollRect)
                return;

            if (!normalizedPosition.Equals(normalizedPos))
            {
                prevNormalizedPosition = normalizedPosition;
                normalizedPosition = normalizedPos;
                requestUpdateItems = true;
            }
        }

        private GameObject CreateDefaultItemView(GameObject parent)
        {
            var itemView = UnityEngine.Object.Instantiate(m_ItemTemplate.gameObject);
            Common.UGUIUtil.SetParentAndAlign(itemView, parent);
            return itemView;
        }

        /// <summary>
        /// Compares in order the new window with the live indices of the entries last built.
        /// ItemIndex looks each entry up again, so an insert or removal before the window also
        /// counts as a change.
        /// </summary>
        private bool EqualsItems(List<int> indices, List<ListItem> items)
        {
            if (indices == null && items != null)
                return false;
            else if (indices != null && items == null)
                return false;
            else if (indices.Count != items.Count)
                return false;
            else
            {
                for (int i = 0; i < indices.Count; i++)
                {
                    if (indices[i] != items[i].ItemIndex)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Order-insensitive: same length and every value of a found in b, which is enough for
        /// index lists without duplicates.
        /// </summary>
        private bool EqualsListInt(List<int> a, List<int> b)
        {
            if (a.Count != b.Count)
                return false;
            else
            {
                for (int i = a.Count - 1; i >= 0; i--)
                {
                    if (b.IndexOf(a[i]) < 0)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Fills _inViewItemIndices with the data indices overlapping the viewport at
        /// normalizedPosition and sets itemPreferredSizeAll to the size that slice needs.
        /// </summary>
        private void CalcInViewItems()
        {
            _inViewItemIndices.Clear();

            Vector2 scrollPos = CalcScrollPosition(normalizedPosition);

            if (IsGridLayout())
            {
                int startIdx, inViewCount;

                if (StartAxis == GridLayoutGroup.Axis.Vertical)
                {
                    _inViewRow = LayoutRow;
                    // One extra column beyond what fits covers a partly shown column on each side.
                    // Example: LayoutRow 3, viewport 400 wide, ItemSize.x 100, spacing 10 give
                    // ceil(410/110)+1 = 5 columns, so 15 entries.
                    _inViewCol = Mathf.CeilToInt((mViewportSize.x + Spacing.x) / (ItemSize.x + Spacing.x)) + 1;

                    inViewCount = _inViewRow * _inViewCol;
                    // The window starts at the first column touched by the scroll offset. Example:
                    // scroll x 250 gives floor(250/110)=2, so entry 6 with LayoutRow 3.
                    startIdx = Mathf.FloorToInt(scrollPos.x / (ItemSize.x + Spacing.x)) * _inViewRow;
                }
                else
                {
                    _inViewCol = LayoutColumn;
                    _inViewRow = Mathf.CeilToInt((mViewportSize.y + Spacing.y) / (ItemSize.y + Spacing.y)) + 1;

                    inViewCount = _inViewRow * _inViewCol;
                    startIdx = Mathf.FloorToInt(scrollPos.y / (ItemSize.y + Spacing.y)) * _inViewCol;
                }

                itemPreferredSizeAll.x = Padding.left + Padding.right + _inViewCol * (ItemSize.x + Spacing.x) - Spacing.x;
                itemPreferredSizeAll.y = Padding.top + Padding.bottom + _inViewRow * (ItemSize.y + Spacing.y) - Spacing.y;

                startIdx = Mathf.Max(0, startIdx);

                // The window is cut at the end of the data. When startIdx is past the end the
                // count turns negative and the loop below adds nothing.
                if (inViewCount + startIdx > _dataCollection.Count)
                    inViewCount = _dataCollection.Count - startIdx;

                for (int i = startIdx; i < inViewCount + startIdx; i++)
                    _inViewItemIndices.Add(i);
            }
            else if (IsHorizontalLayout())
            {
                float curPos = Padding.left;
                float nextPos;

                // Walks every entry from the top, keeping the near edge in curPos. An entry is
                // visible when its far edge passes the scroll offset and its near edge is not past
                // the viewport end. The walk stops at the first entry beyond.
                for (int i = 0; i < _dataCollection.Count; i++)
                {
                    // The far edge uses the measured width when AutoItemSize is on, as curPos does.
                    nextPos = AutoItemSize ? (curPos + measuredSizeList[i].x) : (curPos + ItemSize.x);
                    if (nextPos > scrollPos.x)
                    {
                        // Example: width 160, spacing 10, scroll x 300, viewport 400: entry 0 ends
                        // at 160 and is skipped, entries 1 to 4 start at 170, 340, 510 and 680,
                        // all within 700, and entry 5 at 850 stops the walk.
                        if (curPos <= (scrollPos.x + mViewportSize.x))
                            _inViewItemIndices.Add(i);
                        else
                        {
                            break;
                        }
                    }

                    if (AutoItemSize)
                        curPos += measuredSizeList[i].x + Spacing.x;
                    else
                        curPos += ItemSize.x + Spacing.x;
                }

                itemPreferredSizeAll.y = ItemSize.y;
                // Slice width: padding plus the visible widths plus spacing between them, so the
                // panel can hold every visible view side by side.
                itemPreferredSizeAll.x = Padding.left + Padding.right + (_inViewItemIndices.Count - 1) * Spacing.x;

                if (AutoItemSize)
                {
                    foreach (int i in _inViewItemIndices)
                        itemPreferredSizeAll.x += measuredSizeList[i].x;
                }
                else
                    itemPreferredSizeAll.x += _inViewItemIndices.Count * ItemSize.x;
            }
            else
            {
                float curPos = Padding.top;
                float nextPos;

                for (int i = 0; i < _dataCollection.Count; i++)
                {
                    nextPos = AutoItemSize ? (curPos + measuredSizeList[i].y) : (curPos + ItemSize.y);
                    if (nextPos > scrollPos.y)
                    {
                        // Unlike the horizontal case, the bottom limit adds m_ItemsOverflow.y, so
                        // entries just below the viewport are built early.
                        if (curPos <= (scrollPos.y + mViewportSize.y + m_ItemsOverflow.y))
                            _inViewItemIndices.Add(i);
                        else
                        {
                            break;
                        }
                    }

                    if (AutoItemSize)
                        curPos += measuredSizeList[i].y + Spacing.y;
                    else
                        curPos += ItemSize.y + Spacing.y;
                }


                // Only the slice height matters here; the width is the item width.
                itemPreferredSizeAll.x = ItemSize.x;
                itemPreferredSizeAll.y = Padding.top + Padding.bottom + (_inViewItemIndices.Count - 1) * Spacing.y;

                if (AutoItemSize)
                {
                    foreach (int i in _inViewItemIndices)
                        itemPreferredSizeAll.y += measuredSizeList[i].y;
                }
                else
                    itemPreferredSizeAll.y += _inViewItemIndices.Count * ItemSize.y;
            }
        }

        /// <summary>
        /// Sets the view's minimum size, which the layout group reads because forced expansion is
        /// off; the setters mark the layout dirty only when the value changes.
        /// </summary>
        private void SetItemViewSize(UIListItemViewBase itemView, int index)
        {
            if (AutoItemSize)
            {
                itemView.minWidth = measuredSizeList[index].x;
                itemView.minHeight = measuredSizeList[index].y;
            }
            else
            {
                itemView.minWidth = ItemSize.x;
                itemView.minHeight = ItemSize.y;
            }
        }

        /// <summary>
        /// Returns null for an index outside the data. The clone is activated because templates are
        /// hidden, registered by entry, sized, wired to the list's pointer handlers, and then given
        /// its entry.
        /// </summary>
        private UIListItemViewBase CreateItemView(int itemIndex)
        {
            UIListItemViewBase getItemView = null;

            if (itemIndex >= 0 && itemIndex <= _dataCollection.Count - 1)
            {
                GameObject itemView = null;
                itemView = UnityEngine.Object.Instantiate(m_ItemTemplate.gameObject);
                itemView.SetActive(true);
                Common.UGUIUtil.SetParentAndAlign(itemView, ItemPanel.gameObject);
                // Names the clone after its caption, so the hierarchy shows which entry each view
                // shows.
                itemView.name = m_ItemTemplate.name + "_" + _dataCollection[itemIndex].Caption;

                ListItem item = _dataCollection[itemIndex];
                getItemView = itemView.GetComponent<UIListItemViewBase>();

                inViewItemObjectDict[item] = getItemView;
                SetItemViewSize(getItemView, itemIndex);

                getItemView.onPointerClick.AddListener(ItemPointerClickHandler);
                getItemView.onPointerDown.AddListener(ItemPointerDownHandler);
                getItemView.onPointerEnter.AddListener(ItemPointerEnterHandler);
                getItemView.onPointerExit.AddListener(ItemPointerExitHandler);

                // onItemCommit listeners run before the view receives its entry through
                // OnCommitData below, so the view's Data is not yet this entry while they run.
                this.onItemCommit.Invoke(item);

                itemView.SendMessage(itemCommitDataMethodName, item, SendMessageOptions.DontRequireReceiver);
            }

            return getItemView;
        }

        /// <summary>
        /// Sends each built view either the select or the deselect message, so views match the
        /// selection after any change, including newly created views.
        /// </summary>
        private void UpdateSelection()
        {
            var selects = new List<int>(_selectedIndices);

            foreach (var item in inViewItemObjectDict)
            {
                if (selects.IndexOf(item.Key.ItemIndex) != -1)
                    item.Value.SendMessage(itemSelectMethodName, SendMessageOptions.DontRequireReceiver);
                else
                    item.Value.SendMessage(itemDeselectMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Rebuilds only when the visible window changed: views leaving are destroyed, missing ones
        /// created, siblings ordered by data order and the panel moved. The grid full-in-view set
        /// is recomputed on every call.
        /// </summary>
        private void UpdateItems()
        {
            CalcInViewItems();
            SetViewsSize();

            if (!EqualsItems(_inViewItemIndices, _inViewItems))
            {
                int i;
                int count;

                List<int> needCreate = new List<int>();
                List<ListItem> needRemove = new List<ListItem>();

                // Views to drop are collected first because the dictionary cannot be changed while
                // it is enumerated.
                foreach (var item in inViewItemObjectDict)
                {
                    // A removed entry's ItemIndex is -1, so its view is dropped here as well.
                    if (_inViewItemIndices.IndexOf(item.Key.ItemIndex) < 0)
                        needRemove.Add(item.Key);
                }

                foreach (var item in needRemove)
                {
                    var itemViewBase = inViewItemObjectDict[item].GetComponent<UIListItemViewBase>();

                    itemViewBase.onPointerClick.RemoveListener(ItemPointerClickHandler);
                    itemViewBase.onPointerDown.RemoveListener(ItemPointerDownHandler);
                    itemViewBase.onPointerEnter.RemoveListener(ItemPointerEnterHandler);
                    itemViewBase.onPointerExit.RemoveListener(ItemPointerExitHandler);
                    // Deactivation makes the view unsubscribe from its entry in OnDisable. The
                    // object still exists while onItemRemoveFromView runs, since Unity destroys it
                    // only at the end of the frame.
                    itemViewBase.gameObject.SetActive(false);
                    this.onItemRemoveFromView.Invoke(item);
                    UnityEngine.Object.DestroyObject(inViewItemObjectDict[item].gameObject);
                    inViewItemObjectDict.Remove(item);
                }

                count = _inViewItemIndices.Count;
                for (i = 0; i < count; i++)
                {
                    // Entries without a built view are created after removal, so their count
                    // matches the new window.
                    if (ItemToView(_dataCollection[_inViewItemIndices[i]]) == null)
                        needCreate.Add(_inViewItemIndices[i]);
                }

                count = needCreate.Count;
                for (i = 0; i < count; i++)
                {
                    var view = CreateItemView(needCreate[i]).GetComponent<UIListItemViewBase>();

                    // Applies to every view created here, including views created by scrolling,
                    // not just the first fill.
                    if (m_ItemAnimParam.playEnterAnimAtCreate)
                        AddToEnterAnimQueue(view, null);
                }

                // The layout group places children in sibling order, so sibling i must be the i-th
                // visible entry for positions to follow data order.
                count = _inViewItemIndices.Count;
                for (i = 0; i < count; i++)
                {
                    var view = ItemToView(_dataCollection[_inViewItemIndices[i]]);

                    view.transform.SetSiblingIndex(i);
                }

                // Moves the panel so the layout group's first slot lands at the first visible
                // entry's position in the full list; the group's padding then applies on top, as
                // it does at the list top.
                if (_inViewItemIndices.Count > 0)
                {
                    float offset;
                    int startIdx = _inViewItemIndices[0];

                    if (IsGridLayout())
                    {
                        if (StartAxis == GridLayoutGroup.Axis.Vertical)
                        {
                            // Integer division gives the first visible column. Example: startIdx 6
                            // with LayoutRow 3 gives column 2, so 2*(ItemSize.x+Spacing.x) to the
                            // right.
                            offset = startIdx == 0 ? 0 : startIdx / LayoutRow * (ItemSize.x + Spacing.x);
                            ItemPanel.anchoredPosition = new Vector2(offset, 0);
                        }
                        else
                        {
                            offset = startIdx == 0 ? 0 : startIdx / LayoutColumn * (ItemSize.y + Spacing.y);
                            ItemPanel.anchoredPosition = new Vector2(0, -offset);
                        }
                    }
                    else if (IsHorizontalLayout())
                    {
                        offset = 0;

                        if (startIdx > 0)
                        {
                            if (AutoItemSize)
                            {
                                for (i = 0; i < startIdx; i++)
                                    offset += measuredSizeList[i].x + Spacing.x;
                            }
                            else
                                offset = startIdx * (ItemSize.x + Spacing.x);
                        }

                        // With measured sizes the offset is the sum of each skipped entry's width
                        // plus spacing, matching the walk in CalcInViewItems.
                        ItemPanel.anchoredPosition = new Vector2(offset, 0);
                    }
                    else
                    {
                        offset = 0;

                        if (startIdx > 0)
                        {
                            if (AutoItemSize)
                            {
                                for (i = 0; i < startIdx; i++)
                                    offset += measuredSizeList[i].y + Spacing.y;
                            }
                            else
                                offset = startIdx * (ItemSize.y + Spacing.y);
                        }

                        // Negative y moves the top-pivoted panel down. Example: startIdx 4, height
                        // 42, spacing 10 give offset 208, so anchored y is -208.
                        ItemPanel.anchoredPosition = new Vector2(0, -offset);
                    }
                }

                // Stores the entries of this window for the next EqualsItems comparison.
                _inViewItems.Clear();
                foreach (int i1 in _inViewItemIndices)
                    _inViewItems.Add(_dataCollection[i1]);

                UpdateSelection();
            }

            // The full-in-view set is a grid-only notion: visible entries minus the lines only
            // partly inside the viewport.
            if (IsGridLayout())
            {
                Vector2 scrollPos = CalcScrollPosition(normalizedPosition);
                if (StartAxis == GridLayoutGroup.Axis.Vertical)
                {
                    List<int> curFullInView = new List<int>(_fullInViewItemIndices);
                    _fullInViewItemIndices.Clear();
                    _fullInViewItemIndices.AddRange(_inViewItemIndices);
                    int maxFullInViewCount = (_inViewCol - 2) * _inViewRow;
                    int fullInViewRowHead = Mathf.Max(0, Mathf.FloorToInt((scrollPos.x - ItemPanel.anchoredPosition.x) / ItemSize.x));
                    // Example: LayoutRow 3, 5 columns, ItemSize.x 100, spacing 10, scroll x 320:
                    // the window starts at column 2 with the panel at 220, so head is
                    // floor(100/100)=1 and tail 1, 12 entries are kept and the first 3 removed,
                    // leaving 9.
                    int fullInViewRowTail = 2 - fullInViewRowHead;
                    // The full-in-view list starts as a copy of the in-view indices. Whole columns
                    // of _inViewRow entries are then trimmed from the tail and from the head. Both
                    // trims are based on how far the scroll position sits past the panel's left
                    // edge. A window cut short by the end of the data keeps at most what it has. An
                    // empty window leaves the panel where it was, so the head trim is never below zero.
                    int fullCount = Mathf.Min(_fullInViewItemIndices.Count, (_inViewCol - fullInViewRowTail) * _inViewRow);
                    _fullInViewItemIndices.RemoveRange(fullCount, _fullInViewItemIndices.Count - fullCount);
                    _fullInViewItemIndices.RemoveRange(0, Mathf.Min(fullCount, fullInViewRowHead * _inViewRow));

                    if (!EqualsListInt(curFullInView, _fullInViewItemIndices))
                        this.onFullInViewChanged.Invoke(_fullInViewItemIndices.ToArray());
                }
                else
                {
                    List<int> curFullInView = new List<int>(_fullInViewItemIndices);
                    _fullInViewItemIndices.Clear();
                    _fullInViewItemIndices.AddRange(_inViewItemIndices);
                    // Keeps at most the window less its two extra rows. Example: LayoutColumn 4
                    // and 7 window rows keep at most 20 entries.
                    int maxFullInViewCount = (_inViewRow - 2) * _inViewCol;
                    if (_fullInViewItemIndices.Count > maxFullInViewCount)
                        _fullInViewItemIndices.RemoveRange(maxFullInViewCount, _fullInViewItemIndices.Count - maxFullInViewCount);

                    // The anchored y is the negative panel offset, so this sum is how far the
                    // scroll has moved past the window's first row. More than one spacing plus 0.1
                    // drops that row as only partly shown.
                    if (scrollPos.y + ItemPanel.anchoredPosition.y > 0.1f + Spacing.y)
                        _fullInViewItemIndices.RemoveRange(0, _inViewCol);

                    // Raised only when the set differs, ignoring order, with a copy of the
                    // indices.
                    if (!EqualsListInt(curFullInView, _fullInViewItemIndices))
                        this.onFullInViewChanged.Invoke(_fullInViewItemIndices.ToArray());
                }
            }
        }

        /// <summary>
        /// With multiple selection a press toggles the entry. Otherwise it selects the entry, and
        /// pressing an already selected entry changes nothing because SelectItem returns early.
        /// </summary>
        private void ItemPointerDownHandler(PointerEventData evtData, ListItem item)
        {
            if (allowSelectOnPointerDown)
            {
                if (AllowMultipleSelection)
                {
                    if (ItemInSelection(item))
                        DeselectItem(item);
                    else
                        SelectItem(item);
                }
                else
                {
                    SelectItem(item);
                }
                this.onItemPointerDown.Invoke(item);
            }
        }

        /// <summary>
        /// Click, enter and exit are forwarded as they are; only pointer down affects selection.
        /// </summary>
        private void ItemPointerClickHandler(PointerEventData evtData, ListItem item)
        {
            this.onItemPointerClick.Invoke(item);
        }

        private void ItemPointerEnterHandler(PointerEventData evtData, ListItem item)
        {
            this.onItemPointerEnter.Invoke(item);
        }

        private void ItemPointerExitHandler(PointerEventData evtData, ListItem item)
        {
            this.onItemPointerExit.Invoke(item);
        }

        /// <summary>
        /// Running in LateUpdate batches all collection changes and scrolling of a frame into one
        /// rebuild after every Update has run.
        /// </summary>
        private void LateUpdate()
        {
            if (!Application.isPlaying)
                return;

            if (requestUpdateItems)
                UpdateNow();

            // Called every frame so views queued for animation this frame are scheduled even when
            // nothing needs rebuilding.
            UpdateItemsAnim();
            activeTime += Time.deltaTime;
        }

        /// <summary>
        /// Public so callers can apply pending changes at once instead of waiting for LateUpdate.
        /// The order builds views for the stored position first, then resizes, then moves the
        /// ScrollRect, then swaps the layout group.
        /// </summary>
        public void UpdateNow()
        {
            if (requestUpdateItems)
            {
                UpdateItems();
                requestUpdateItems = false;
            }

            if (requestResizeItems)
            {
                // Uses each view's live data index so sizes stay right after inserts or removals
                // before the window.
                foreach (var item in inViewItemObjectDict.Keys)
                    SetItemViewSize(inViewItemObjectDict[item], inViewItemObjectDict[item].Data.ItemIndex);
                requestResizeItems = false;
            }

            if (requestPosScrollRect)
            {
                SetScrollRectEnabled();
                // requestPosScrollRect is still true here, so the ScrollRect callback raised by
                // this assignment is ignored by OnScrollChanged.
                m_ScrollRect.normalizedPosition = normalizedPosition;
                requestPosScrollRect = false;
            }

            if (requestApplyLayoutGroup)
            {
                ApplyLayoutGroup();
                requestApplyLayoutGroup = false;
            }
        }

        public List<int> InViewItemIndices { get { return _inViewItemIndices; } }
        /// <summary>
        /// In multiple selection this is the lowest selected index, since the array is kept sorted.
        /// </summary>
        public int SelectedIndex { get { return _selectedIndices.Length > 0 ? _selectedIndices[0] : -1; } }
        /// <summary>
        /// Only valid while something is selected; with no selection the index is -1 and the List
        /// indexer throws.
        /// </summary>
        public ListItem SelectedItem { get { return _dataCollection[SelectedIndex]; } }
        public int[] SelectedIndices { get { return _selectedIndices; } }
        /// <summary>
        /// Built through GetItem, which returns null instead of throwing for an index outside the
        /// data.
        /// </summary>
        public ListItem[] SelectedItems
        {
            get
            {
                ListItem[] retItems = new ListItem[_selectedIndices.Length];
                for (int i = 0; i < retItems.Length; i++)
                    retItems[i] = this.GetItem(_selectedIndices[i]);

                return retItems;
            }
        }

        public bool AllowMultipleSelection
        {
            get
            {
                return _allowMultipleSelection;
            }
            set
            {
                _allowMultipleSelection = value;
                // Turning multiple selection off keeps only the first, lowest selection. Each
                // other entry is deselected one by one, so views and onSelectChanged are updated
                // per removal. Example: [1,4,6] becomes [1] after two events.
                if (!value && _selectedIndices.Length > 0)
                {
                    List<ListItem> rsToNoSelect = new List<ListItem>();
                    if (_selectedIndices.Length > 1)
                    {
                        for (int i = 1; i < _selectedIndices.Length; i++)
                            rsToNoSelect.Add(_dataCollection[_selectedIndices[i]]);

                        for (int i = 0; i < rsToNoSelect.Count; i++)
                            this.DeselectItem(rsToNoSelect[i]);
                    }
                    _selectedIndices = new int[] { _selectedIndices[0] };
                }
            }
        }

        /// <summary>
        /// An index outside the data is ignored without an event, and an already selected entry
        /// returns early, so onSelectChanged fires only on a real change.
        /// </summary>
        public void SelectItem(int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < _dataCollection.Count)
            {
                if (ItemInSelection(_dataCollection[itemIndex]))
                    return;

                List<int> selects = new List<int>(_selectedIndices);

                if (AllowMultipleSelection)
                {
                    selects = new List<int>(_selectedIndices);
                    selects.Add(itemIndex);
                    // Sorting keeps _selectedIndices ascending, which SelectedIndex and the
                    // shifting in OnCollectionChanged rely on.
                    selects.Sort();
                    _selectedIndices = selects.ToArray();
                }
                else
                {
                    _selectedIndices = new int[] { itemIndex };
                }

                UpdateSelection();
                onSelectChanged.Invoke(SelectedIndex);
            }
        }

        /// <summary>
        /// An entry not in this list gives -1 from ItemIndexOf and is ignored by the range check.
        /// </summary>
        public void SelectItem(ListItem item)
        {
            SelectItem(ItemIndexOf(item));
        }

        /// <summary>
        /// Does nothing for an index outside the data or one not selected; otherwise removes it,
        /// updates views and raises onSelectChanged.
        /// </summary>
        public void DeselectItem(int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < _dataCollection.Count)
            {
                if (!ItemInSelection(_dataCollection[itemIndex]))
                    return;

                List<int> selects = new List<int>(_selectedIndices);
                selects.Remove(itemIndex);
                _selectedIndices = selects.ToArray();
                UpdateSelection();
                onSelectChanged.Invoke(SelectedIndex);
            }
        }

        public void DeselectItem(ListItem item)
        {
            DeselectItem(ItemIndexOf(item));
        }

        public bool ItemInSelection(ListItem item)
        {
            // An entry not in the list has index -1, which never appears in the selection, so the
            // result is false.
            return (new List<int>(_selectedIndices)).IndexOf(ItemIndexOf(item)) != -1;
        }

        /// <summary>
        /// Returns a view only while the entry is in the built window; entries outside it give
        /// null.
        /// </summary>
        public UIListItemViewBase ItemToView(ListItem item)
        {
            if (inViewItemObjectDict.ContainsKey(item))
                return inViewItemObjectDict[item].GetComponent<UIListItemViewBase>();
            else
                return null;
        }
        /// <summary>
        /// Get the normal displacement of an item, the item does not need to in view.
        /// </summary>
        public Vector2 GetItemNormalPosition(int itemIndex)
        {
            // The index is clamped to the data range; an empty list clamps to 0. Only vertical
            // lists compute an offset, so other modes return (1,1).
            itemIndex = Mathf.Max(0, Mathf.Min(ItemCount - 1, itemIndex));
            Vector2 normalPos = Vector2.one;
            Vector2 offset = Vector2.zero;

            if (IsVerticalLayout())
            {
                if (AutoItemSize)
                {
                    for (int i = 0; i < itemIndex; i++)
                        offset.y += measuredSizeList[i].y + Spacing.y;
                }
                else
                    offset.y = itemIndex * (ItemSize.y + Spacing.y) - Spacing.y + Padding.top;

                // Example with fixed size: index 3, height 42, spacing 10, top padding 5 give
                // 3*52-10+5 = 151. With content 1000 and viewport 400 this is 1-151/600, about
                // 0.748.
                normalPos.y = 1 - offset.y / (mContentSize.y - mViewportSize.y);
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1f, normalPos.y));
            }

            return normalPos;
        }
        /// <summary>
        /// Scroll to given item in view.
        /// </summary>
        /// <param name="itemIndex">Index of the item to scroll to.</param>
        /// <param name="isShowTitle">For a vertical list, scrolls the first item without its top padding.</param>
        /// <param name="deviation">For a vertical list, extra offset subtracted from the item position.</param>
        public void ScrollTo(int itemIndex, bool isShowTitle = false, int deviation = 0)
        {
            // Nothing scrolls here: the target is stored and the move happens in the next
            // UpdateNow, after the visible views are rebuilt for it.
            itemIndex = Mathf.Max(0, Mathf.Min(ItemCount - 1, itemIndex));
            Vector2 normalPos = Vector2.one;
            Vector2 offset = Vector2.zero;

            if (IsVerticalLayout())
            {
                if (AutoItemSize)
                {
                    for (int i = 0; i < itemIndex; i++)
                        offset.y += measuredSizeList[i].y + Spacing.y;
                }
                else
                    offset.y = itemIndex * (ItemSize.y + Spacing.y) - Spacing.y + Padding.top;

                // With isShowTitle, index 0 scrolls to the very top including padding; every other
                // case shifts the target by deviation instead.
                if (isShowTitle && itemIndex == 0)
                {
                    offset.y -= Padding.top;
                }
                else
                {
                    offset.y -= deviation;
                }

                normalPos.y = 1 - offset.y / (mContentSize.y - mViewportSize.y);
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1f, normalPos.y));
            }
            else if (IsHorizontalLayout())
            {
                if (AutoItemSize)
                {
                    for (int i = 0; i < itemIndex; i++)
                        offset.x += measuredSizeList[i].x + Spacing.x;
                }
                else
                    offset.x = itemIndex * (ItemSize.x + Spacing.x);
                // Horizontal normalized x maps directly, 0 at the left edge, so no inversion is
                // needed here.
                normalPos.x = offset.x / (mContentSize.x - mViewportSize.x);
                normalPos.x = Mathf.Max(-0f, Mathf.Min(1f, normalPos.x));
            }
            else if (IsGridLayout())
            {
                // The result is {col, row}: element 0 is the column number and element 1 is the
                // row number.
                int[] colRow = ItemLayoutIndexOf(itemIndex);
                // Offsets use whole cells of ItemSize plus spacing from ItemLayoutIndexOf's column
                // and row, clamped to 0..1 like the other modes.
                normalPos.x = colRow[0] * (ItemSize.x + Spacing.x) / (mContentSize.x - mViewportSize.x);
                normalPos.y = 1 - colRow[1] * (ItemSize.y + Spacing.y) / (mContentSize.y - mViewportSize.y);
                normalPos.x = Mathf.Max(-0f, Mathf.Min(1f, normalPos.x));
                normalPos.y = Mathf.Max(-0f, Mathf.Min(1f, normalPos.y));
            }

            // The previous position is kept so the enter animations of newly created views receive
            // the scroll direction.
            prevNormalizedPosition = normalizedPosition;
            this.normalizedPosition = normalPos;
            this.requestPosScrollRect = true;
            this.requestUpdateItems = true;

        }

        /// <summary>
        /// Re-applies the stored normalizedPosition to the ScrollRect and rebuilds the visible
        /// views on the next UpdateNow.
        /// </summary>
        public void SetUpdateState()
        {
            this.requestPosScrollRect = true;
            this.requestUpdateItems = true;
        }

        /// <summary>
        /// Reads the live ScrollRect, which can differ from the stored target until UpdateNow
        /// applies a pending ScrollTo.
        /// </summary>
        public Vector2 GetScrollRectPos()
        {
            return m_ScrollRect.normalizedPosition;
        }

        public void ScrollTo(ListItem item)
        {
            ScrollTo(ItemIndexOf(item));
        }

        public void ScrollToZero()
        {
            Vector2 norPos = m_ScrollRect.normalizedPosition;
        }

        /// <summary>
        /// Requires AutoItemSize, so measuredSizeList has an entry at index. Content size updates
        /// at once, while visible views are rebuilt and resized on the next UpdateNow.
        /// </summary>
        public void RemeasureItemSize(int index)
        {
            measuredSizeList[index] = typicalItemView.MeasureSize(this._dataCollection[index]);
            CalcContentSize();

            this.requestUpdateItems = true;
            this.requestResizeItems = true;
        }

        /// <summary>
        /// Same as RemeasureItemSize but with a caller-given size; index must be a valid data index
        /// with a measured entry.
        /// </summary>
        public void SetItemSize(int index, Vector2 newSize)
        {
            measuredSizeList[index] = newSize;
            CalcContentSize();

            this.requestUpdateItems = true;
            this.requestResizeItems = true;
        }

        /// <summary>
        /// Setting owner lets ItemIndex, Selected and gameObject look the entry up in this list;
        /// the property setters raise events, but nothing listens yet.
        /// </summary>
        private ListItem GenerateListItem(string caption, string itemTag = null, bool interactable = true, object customObject = null)
        {
            ListItem item = new ListItem();
            item.owner = this;
            item.Tag = itemTag;
            item.Caption = caption;
            item.Interactable = interactable;
            item.CustomObject = customObject;
            return item;
        }

        /// <summary>
        /// Get item at given index.
        /// </summary>
        public ListItem GetItem(int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < _dataCollection.Count)
                return _dataCollection[itemIndex];
            else
                return null;
        }

        /// <summary>
        /// Add item at list.
        /// </summary>
        public ListItem AddItem(string caption, string tag = null, bool interactable = true, object customObject = null)
        {
            ListItem item = GenerateListItem(caption, tag, interactable, customObject);

            // The collection's Add raises OnCollectionChanged before this returns, so content size
            // and selection are already updated for the caller.
            _dataCollection.Add(item);
            return item;
        }

        /// <summary>
        /// Add item at given index.
        /// </summary>
        public ListItem AddItemAt(int index, string caption, string tag = null, bool interactable = true, object customObject = null)
        {
            ListItem item = GenerateListItem(caption, tag, interactable, customObject);

            // index must lie between 0 and the current count, as List.Insert requires.
            _dataCollection.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Remove specified item.
        /// </summary>
        public void RemoveItem(ListItem item)
        {
            // The entry must be in this list; ListCollection.Remove passes IndexOf straight to
            // RemoveAt, which throws for -1.
            _dataCollection.Remove(item);
        }

        /// <summary>
        /// Remove item at specified index.
        /// </summary>
        public void RemoveItem(int index)
        {
            _dataCollection.RemoveAt(index);
        }

        /// <summary>
        /// Remove all items.
        /// </summary>
        public void RemoveAllItems()
        {
            // Raises Clear, which resets the selection and measured sizes; views go away on the
            // next rebuild.
            _dataCollection.Clear();
        }

        /// <summary>
        /// A linear search by reference, since ListItem does not override Equals; ItemIndex,
        /// ItemInSelection and the rebuild comparison all pay this cost per call.
        /// </summary>
        public int ItemIndexOf(ListItem item)
        {
            return _dataCollection.IndexOf(item);
        }

        public int ItemCount
        {
            get
            {
                return _dataCollection.Count;
            }
        }

        /// <summary>
        /// Returns {column, row}; an index outside the data gives {-1,-1}. Vertical lists are one
        /// column and horizontal lists one row.
        /// </summary>
        public int[] ItemLayoutIndexOf(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex > ItemCount - 1)
                return new int[2] { -1, -1 };

            int col, row;
            if (IsHorizontalLayout())
            {
                row = 0;
                col = itemIndex;
            }
            else if (IsGridLayout())
            {
                if (StartAxis == GridLayoutGroup.Axis.Vertical)
                {
                    // Example: LayoutRow 3, index 7 gives row 1, column 2.
                    row = itemIndex % LayoutRow;
                    col = Mathf.FloorToInt(itemIndex / (float)LayoutRow);
                }
                else
                {
                    // Example: LayoutColumn 4, index 7 gives row 1, column 3.
                    row = Mathf.FloorToInt(itemIndex / (float)LayoutColumn);
                    col = itemIndex % LayoutColumn;
                }
            }
            else
            {
                row = itemIndex;
                col = 0;
            }

            return new int[2] { col, row };
        }

        public int[] ItemLayoutIndexOf(ListItem item)
        {
            return ItemLayoutIndexOf(ItemIndexOf(item));
        }

        public bool PlayItemEnterAnimAtCreate { get { return m_ItemAnimParam.playEnterAnimAtCreate; } set { m_ItemAnimParam.playEnterAnimAtCreate = value; } }

        /// <summary>
        /// Applied through the list's CanvasGroup; with raycasts blocked off, no item view receives
        /// pointer events.
        /// </summary>
        public bool Interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                if (_interactable == value)
                    return;

                _interactable = value;
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
        }

        /// <summary>
        /// Written straight to the CanvasGroup, which fades the whole list including the holders.
        /// </summary>
        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
                canvasGroup.alpha = value;
            }
        }

        /// <summary>
        /// Finds or adds the CanvasGroup the first time it is needed, so lists that never use
        /// Interactable or Alpha get none.
        /// </summary>
        protected virtual CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                    _canvasGroup = GetComponent<CanvasGroup>();

                if (_canvasGroup == null)
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();

                return _canvasGroup;
            }
        }

        float EaseOutSine(float start, float end, float value)
        {
            end -= start;
            return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
        }

        /// <summary>
        /// With start 0 this is end*(1-cos(value*pi/2)): 0 at value 0 and end at value 1, rising
        /// slowly at first and fastest near the end.
        /// </summary>
        float EaseInSine(float start, float end, float value)
        {
            end -= start;
            return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
        }

        private bool HasItemView(List<ItemAnimInfo.QueueItem> list, UIListItemViewBase itemView)
        {
            return list.Find((item) => { return item.view == itemView; }) != null;
        }

        /// <summary>
        /// Duplicates are checked only against the pending queue. The view is put in its start
        /// state at once, so it stays hidden until its turn comes in DoItemEnterTween.
        /// </summary>
        private void AddToEnterAnimQueue(UIListItemViewBase itemView, string animTag)
        {
            if (!HasItemView(enterItemAnimInfo.queue, itemView))
            {
                enterItemAnimInfo.queue.Add(new ItemAnimInfo.QueueItem { view = itemView, tag = animTag });
                itemView.InitForEnterAnim(prevNormalizedPosition - normalizedPosition, animTag);
            }
        }

        /// <summary>
        /// Exit needs no start state; views keep their current look until PlayExitAnim runs.
        /// </summary>
        private void AddToExitAnimQueue(UIListItemViewBase itemView, string animTag)
        {
            if (!HasItemView(exitItemAnimInfo.queue, itemView))
                exitItemAnimInfo.queue.Add(new ItemAnimInfo.QueueItem { view = itemView, tag = animTag });
        }

        /// <summary>
        /// One queued view is played per wait. waitingQueue and intervals are parallel lists, so
        /// they are always removed from together.
        /// </summary>
        private IEnumerator DoItemEnterTween()
        {
            while (enterItemAnimInfo.waitingQueue.Count > 0)
            {
                yield return new WaitForSeconds(enterItemAnimInfo.intervals[0]);
                // The lists can be cleared during the wait by a Play call or by UpdateItemsAnim,
                // so the count is checked again.
                if (enterItemAnimInfo.waitingQueue.Count > 0)
                {
                    UIListItemViewBase itemView = enterItemAnimInfo.waitingQueue[0].view;
                    // A view destroyed during the wait compares equal to null and is skipped, but
                    // its entry is still removed to keep the two lists aligned.
                    if (itemView != null && itemView.isActiveAndEnabled)
                        itemView.PlayEnterAnim(prevNormalizedPosition - normalizedPosition, enterItemAnimInfo.waitingQueue[0].tag);

                    enterItemAnimInfo.waitingQueue.RemoveAt(0);
                    enterItemAnimInfo.intervals.RemoveAt(0);
                }
            }

            // Clearing the handle lets the opposite Play call know no coroutine needs stopping.
            enterTweenCoroutine = null;
        }

        private IEnumerator DoItemExitTween()
        {
            while (exitItemAnimInfo.waitingQueue.Count > 0)
            {
                yield return new WaitForSeconds(exitItemAnimInfo.intervals[0]);
                if (exitItemAnimInfo.waitingQueue.Count > 0)
                {
                    UIListItemViewBase itemView = exitItemAnimInfo.waitingQueue[0].view;
                    if (itemView != null && itemView.isActiveAndEnabled)
                        itemView.PlayExitAnim(prevNormalizedPosition - normalizedPosition, exitItemAnimInfo.waitingQueue[0].tag);

                    exitItemAnimInfo.waitingQueue.RemoveAt(0);
                    exitItemAnimInfo.intervals.RemoveAt(0);
                }
            }

            exitTweenCoroutine = null;
        }

        /// <summary>
        /// Handles kept so PlayItemsEnterAnim and PlayItemsExitAnim can stop the other kind's
        /// sequence.
        /// </summary>
        Coroutine enterTweenCoroutine;
        Coroutine exitTweenCoroutine;

        /// <summary>
        /// Handles enter before exit, so at most one kind is scheduled per frame. Entries still
        /// waiting, when more than one, are merged ahead of the new ones and all are respaced.
        /// </summary>
        private void UpdateItemsAnim()
        {
            ItemAnimInfo animInfo = null;
            if (enterItemAnimInfo.queue.Count > 0)
                animInfo = enterItemAnimInfo;
            else if (exitItemAnimInfo.queue.Count > 0)
                animInfo = exitItemAnimInfo;

            if (animInfo != null)
            {
                // Before the merge below, an entry still waiting means a sequence of this kind is
                // already in progress.
                bool hasTweenCoroutine = animInfo.waitingQueue.Count > 0;
                List<ItemAnimInfo.QueueItem> sumQueue = new List<ItemAnimInfo.QueueItem>();

                if (animInfo.waitingQueue.Count > 1)
                {
                    sumQueue.AddRange(animInfo.waitingQueue);
                    animInfo.waitingQueue.Clear();
                    animInfo.intervals.Clear();
                }

                sumQueue.AddRange(animInfo.queue);

                // The total spread uses only the new entries. Example: 4 new views, nothing
                // waiting, intervalAvg 0.02 give 0.06 seconds in all.
                float totalDelay = (animInfo.queue.Count - 1) * m_ItemAnimParam.intervalAvg;

                float progress;
                float prevDelay = 0;

                for (int i = 0; i < sumQueue.Count; i++)
                {
                    progress = (float)(i + 1) / sumQueue.Count;
                    animInfo.waitingQueue.Add(sumQueue[i]);

                    // Cumulative delays follow EaseInSine. For the example above they are about
                    // 0.005, 0.018, 0.037 and 0.06, so the waits are 0.005, 0.013, 0.019 and
                    // 0.023: views start close together and then spread out.
                    var animDelay = EaseInSine(0, totalDelay, progress);
                    animInfo.intervals.Add(animDelay - prevDelay);

                    prevDelay = animDelay;
                }

                sumQueue.Clear();

                // Starts the coroutine for whichever kind was scheduled and keeps its handle for
                // the opposite Play call.
                if (enterItemAnimInfo.queue.Count > 0)
                    enterTweenCoroutine = StartCoroutine(DoItemEnterTween());
                else if (exitItemAnimInfo.queue.Count > 0)
                    exitTweenCoroutine = StartCoroutine(DoItemExitTween());

                // Cleared only after copying, because the checks just above still read the pending
                // queue.
                animInfo.queue.Clear();
            }
        }

        /// <summary>
        /// queue collects views added this frame. waitingQueue and intervals are index-aligned
        /// lists, one wait before each view.
        /// </summary>
        public class ItemAnimInfo
        {
            /// <summary>
            /// One scheduled view and the tag passed to its InitForEnterAnim, PlayEnterAnim or
            /// PlayExitAnim.
            /// </summary>
            public class QueueItem
            {
                internal string tag;
                internal UIListItemViewBase view;
            }

            public float lastEnterDelay;
            public float lastUpdateTime;
            public List<QueueItem> queue = new List<QueueItem>();
            public List<QueueItem> waitingQueue = new List<QueueItem>();
            public List<float> intervals = new List<float>();
        }

        [Serializable]
        public class ItemAnimParams
        {
            public bool playEnterAnimAtCreate = true;
            /// <summary>
            /// Average seconds between the starts of consecutive views in a batch; a batch of n new
            /// views is spread over (n-1) times this.
            /// </summary>
            public float intervalAvg = 0.02f;
        }

        /// <summary>
        /// Plays item's enter animation one by one.
        /// </summary>
        /// <param name="order">Descending order if order is negative, otherwise ascending.</param>
        /// <param name="animTag">The tag for invoking UIListItemViewBase's InitForEnterAnim and PlayEnterAnim functions.</param>
        public void PlayItemsEnterAnim(int order = 1, string animTag = null)
        {
            // Stopping the exit sequence and dropping its queues keeps stale exits from running
            // after the enter; exit tweens already started keep running.
            if (exitTweenCoroutine != null)
                StopCoroutine(exitTweenCoroutine);

            exitItemAnimInfo.waitingQueue.Clear();
            exitItemAnimInfo.intervals.Clear();
            exitItemAnimInfo.queue.Clear();

            // Only views already built are queued; the next LateUpdate schedules them.
            if (_inViewItemIndices.Count < 1)
                return;

            ListItem item;
            for (int i = 0; i < _inViewItemIndices.Count; i++)
            {
                if (order < 0)
                    item = GetItem(_inViewItemIndices[_inViewItemIndices.Count - 1 - i]);
                else
                    item = GetItem(_inViewItemIndices[i]);
                UIListItemViewBase itemView = ItemToView(item);

                if (itemView != null)
                    AddToEnterAnimQueue(itemView, animTag);
            }
        }

        /// <summary>
        /// Plays item's exit animation one by one.
        /// </summary>
        /// <param name="order">Descending order if order is negative, otherwise ascending.</param>
        /// <param name="animTag">The tag for invoking UIListItemViewBase's PlayExitAnim function.</param>
        public void PlayItemsExitAnim(int order = -1, string animTag = null)
        {
            // The enter sequence is stopped and its queues dropped, mirroring PlayItemsEnterAnim.
            if (enterTweenCoroutine != null)
                StopCoroutine(enterTweenCoroutine);

            enterItemAnimInfo.waitingQueue.Clear();
            enterItemAnimInfo.intervals.Clear();
            enterItemAnimInfo.queue.Clear();

            // The exit animation only fades and moves each view's first child; entries stay in the
            // data and views stay built until the window changes.
            if (_inViewItemIndices.Count < 1)
                return;

            ListItem item;
            for (int i = 0; i < _inViewItemIndices.Count; i++)
            {
                if (order < 0)
                    item = GetItem(_inViewItemIndices[_inViewItemIndices.Count - 1 - i]);
                else
                    item = GetItem(_inViewItemIndices[i]);
                UIListItemViewBase itemView = ItemToView(item);

                if (itemView != null)
                    AddToExitAnimQueue(itemView, animTag);
            }
        }

        public bool ScrollEnabled
        {
            get
            {
                return m_ScrollEnabled;
            }
            set
            {
                // The early return avoids touching the ScrollRect when nothing changes;
                // SetScrollRectEnabled does nothing before init.
                if (m_ScrollEnabled == value)
                    return;

                m_ScrollEnabled = value;
                SetScrollRectEnabled();
            }
        }

        /// <summary>
        /// Events fire only through these hiding methods, so calls made via a List&lt;T&gt; or
        /// IList reference, or members such as AddRange, Sort or Reverse, change the data without
        /// notifying the list view.
        /// </summary>
        public class ListCollection<T> : List<T>
        {
            public delegate void ListChanged(ListChangedKind kind, ListChangedValue value);

            public event ListChanged OnListChanged;

            public new void Add(T item)
            {

                base.Add(item);
                if (OnListChanged != null)
                {
                    // After the append the new entry's index is Count-1, which is what
                    // OnCollectionChanged needs for selection shifting and measured sizes.
                    ListChangedValue val = new ListChangedValue(Count - 1, item);
                    OnListChanged(ListChangedKind.Add, val);
                }
            }

            public new void Insert(int index, T item)
            {
                base.Insert(index, item);

                if (OnListChanged != null)
                {
                    ListChangedValue val = new ListChangedValue(index, item);
                    OnListChanged(ListChangedKind.Insert, val);
                }
            }

            public new void RemoveAt(int index)
            {
                // The entry is read before removal so the handler still receives the removed
                // object.
                object item = this[index];

                base.RemoveAt(index);

                if (OnListChanged != null)
                {
                    ListChangedValue val = new ListChangedValue(index, item);
                    OnListChanged(ListChangedKind.Remove, val);
                }
            }

            public new void Remove(T item)
            {
                // The entry must be present: IndexOf gives -1 for a missing one, and RemoveAt then
                // throws.
                this.RemoveAt(this.IndexOf(item));
            }

            /// <summary>
            /// Clear passes a null value; the Clear handler in OnCollectionChanged never reads it.
            /// </summary>
            public new void Clear()
            {
                base.Clear();
                if (OnListChanged != null)
                    OnListChanged(ListChangedKind.Clear, null);
            }
        }

        [Serializable]
        public class LayoutSetting
        {
            /// <summary>
            /// Spacing and size are read per mode: vertical uses the y parts for stacking,
            /// horizontal the x parts, and grid both.
            /// </summary>
            public LayoutMode layoutMode = LayoutMode.Vertical;
            public RectOffset padding;
            /// <summary>
            /// column count if layoutMode is Grid.
            /// </summary>
            public int column = 1;
            /// <summary>
            /// row count if layoutMode is Grid.
            /// </summary>
            public int row = 1;
            public GridLayoutGroup.Axis startAxis = GridLayoutGroup.Axis.Vertical;
            /// <summary>
            /// Also used as the content height of a horizontal list, as CalcContentSize notes.
            /// </summary>
            public Vector2 spacing = new Vector2(10, 10);
            /// <summary>
            /// The size of each item will be measured individually when enabled.
            /// </summary>
            public bool autoItemSize = false;
            public Vector2 itemSize = new Vector2(160, 42);
            public TextAnchor itemAlignment = TextAnchor.MiddleCenter;
        }

        /// <summary>
        /// Index at which the change happened, counted after an add or insert and before a removal,
        /// with the affected entry as data.
        /// </summary>
        public class ListChangedValue
        {
            public int index;
            public object data;

            public ListChangedValue(int index = -1,
                object data = null)
            {
                this.index = index;
                this.data = data;
            }
        }

        /// <summary>
        /// Keys are the lower-case names "tag", "caption", "customObject" and "interactable" raised
        /// by ListItem's setters.
        /// </summary>
        public delegate void PropertyChanged(string key, object newValue, object oldValue);

        /// <summary>
        /// The list data item.
        /// </summary>
        public class ListItem
        {
            /// <summary>
            /// the owner of this list items.
            /// </summary>
            public UIListView owner;

            private string _tag;
            private string _caption;
            private object _customObject;
            private bool _interactable = true;

            /// <summary>
            /// Views subscribe to this while they are enabled and show this entry, so property
            /// changes reach the live view.
            /// </summary>
            public event PropertyChanged OnPropertyChanged;

            /// <summary>
            /// Get the custom object cast to the given type.
            /// </summary>
            public T CustomObjectAs<T>()
            {
                // A stored null gives the type's default; any other value is cast directly, which
                // throws if the type does not match.
                if (_customObject == null)
                    return default(T);

                return (T)_customObject;
            }

            public void NotifyPropertyChanged(string key, object newValue, object oldValue)
            {
                if (OnPropertyChanged != null)
                    OnPropertyChanged(key, newValue, oldValue);
            }

            /// <summary>
            /// The item's tag for ListView to update the item viewing.
            /// </summary>
            public string Tag
            {
                get { return _tag; }
                set
                {
                    // Each setter raises an event only on a real change. CustomObject compares by
                    // reference, and Interactable raises its event directly rather than through
                    // NotifyPropertyChanged.
                    if (_tag != value)
                    {
                        object oldVal = _tag;
                        _tag = value;
                        NotifyPropertyChanged("tag", value, oldVal);
                    }
                }
            }

            /// <summary>
            /// The item's display caption on the item viewing.
            /// </summary>
            public string Caption
            {
                get { return _caption; }
                set
                {
                    if (_caption != value)
                    {
                        object oldVal = _caption;
                        _caption = value;
                        NotifyPropertyChanged("caption", value, oldVal);
                    }
                }
            }

            public object CustomObject
            {
                get { return _customObject; }
                set
                {
                    if (_customObject != value)
                    {
                        object oldVal = _customObject;
                        _customObject = value;
                        NotifyPropertyChanged("customObject", value, oldVal);
                    }
                }
            }

            /// <summary>
            /// indicate the item can interact or not.
            /// </summary>
            public bool Interactable
            {
                get { return _interactable; }
                set
                {
                    if (_interactable != value)
                    {
                        object oldVal = _interactable;
                        _interactable = value;
                        if (OnPropertyChanged != null)
                            OnPropertyChanged("interactable", value, oldVal);
                    }
                }
            }

            /// <summary>
            /// Looked up by a linear search on every read, so it always reflects the current
            /// position after inserts or removals.
            /// </summary>
            public int ItemIndex
            {
                get
                {
                    return owner != null ? owner.ItemIndexOf(this) : -1;
                }
            }

            /// <summary>
            /// Row and column come from the owner's current layout mode, so they change if the
            /// layout settings change.
            /// </summary>
            public int RowIndex
            {
                get
                {
                    return owner != null ? owner.ItemLayoutIndexOf(this)[1] : -1;
                }
            }

            public int ColIndex
            {
                get
                {
                    return owner != null ? owner.ItemLayoutIndexOf(this)[0] : -1;
                }
            }

            public bool Selected
            {
                get
                {
                    return owner != null ? owner.ItemInSelection(this) : false;
                }
            }

            /// <summary>
            /// Null while the entry has no built view, such as when it is scrolled outside the
            /// window.
            /// </summary>
            public GameObject gameObject
            {
                get
                {
                    UIListItemViewBase view = null;

                    if (owner != null)
                        view = owner.ItemToView(this);

                    return view != null ? view.gameObject : null;
                }
            }

            public override string ToString()
            {
                return string.Format("{{itemIndex:{0}, caption:{1}, interactable:{2}}}",
                    ItemIndex,
                    Caption,
                    Interactable);
            }
        }

        /// <summary>
        /// Base for item views. As an ILayoutElement it gives the layout group its size through
        /// minWidth and minHeight, and as an ILayoutIgnorer it lets the hidden typical view stay
        /// out of layout. Pointer callbacks forward the event with the view's current entry.
        /// </summary>
        public abstract class UIListItemViewBase : UIBehaviour, ILayoutElement, ILayoutIgnorer, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
        {
            public class ListItemPointerEvent : UnityEvent<PointerEventData, ListItem>
            {
            }

            CanvasGroup _canvasGroup;
            ListItem _data;
            bool _interactable = true;

            public float Alpha
            {
                get
                {
                    return this.CanvasGroup.alpha;
                }
                set
                {
                    this.CanvasGroup.alpha = value;
                }
            }

            /// <summary>
            /// Found or added on first use, so views that never change Alpha or interactable carry
            /// no extra CanvasGroup.
            /// </summary>
            protected virtual CanvasGroup CanvasGroup
            {
                get
                {
                    if (_canvasGroup == null)
                    {
                        _canvasGroup = GetComponent<CanvasGroup>();
                    }

                    if (_canvasGroup == null)
                    {
                        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }

                    return _canvasGroup;
                }
            }

            protected virtual void OnDataPropertyChanged(string key, object newValue, object oldValue)
            {

            }

            public ListItem Data
            {
                get { return _data; }
            }

            /// <summary>
            /// Reached through SendMessage from CreateItemView. The old entry is unsubscribed
            /// before the new one is subscribed, so a reused view never listens to two entries.
            /// </summary>
            protected virtual void OnCommitData(ListItem item)
            {
                if (_data != null)
                    _data.OnPropertyChanged -= OnDataPropertyChanged;

                _data = item;
                if (_data != null)
                    _data.OnPropertyChanged += OnDataPropertyChanged;
            }

            protected virtual float NoninteractableAlpha
            {
                get
                {
                    return 0.5f;
                }
            }

            /// <summary>
            /// Affects only this view's own CanvasGroup: a disabled view stops receiving pointer
            /// events and is dimmed to NoninteractableAlpha, 0.5 by default.
            /// </summary>
            public bool interactable
            {
                get { return _interactable; }
                set
                {
                    _interactable = value;
                    if (value)
                    {
                        CanvasGroup.interactable = true;
                        CanvasGroup.blocksRaycasts = true;
                        Alpha = 1.0f;
                    }
                    else
                    {
                        CanvasGroup.interactable = false;
                        CanvasGroup.blocksRaycasts = false;
                        Alpha = NoninteractableAlpha;
                    }
                }
            }

            /// <summary>
            /// The list view adds its handlers to these four events in CreateItemView and removes
            /// them before destroying the view.
            /// </summary>
            public ListItemPointerEvent onPointerClick = new ListItemPointerEvent();

            public void OnPointerClick(PointerEventData eventData)
            {
                onPointerClick.Invoke(eventData, _data);
            }

            public ListItemPointerEvent onPointerEnter = new ListItemPointerEvent();

            public void OnPointerEnter(PointerEventData eventData)
            {
                onPointerEnter.Invoke(eventData, _data);
            }

            public ListItemPointerEvent onPointerExit = new ListItemPointerEvent();

            public void OnPointerExit(PointerEventData eventData)
            {
                onPointerExit.Invoke(eventData, _data);
            }

            public ListItemPointerEvent onPointerDown = new ListItemPointerEvent();

            public void OnPointerDown(PointerEventData eventData)
            {
                onPointerDown.Invoke(eventData, _data);
            }

            /// <summary>
            /// The base returns zero; AutoItemSize needs views that override this to measure an
            /// entry without showing it.
            /// </summary>
            public virtual Vector2 MeasureSize(ListItem item)
            {
                return Vector2.zero;
            }

            /// <summary>
            /// Unsubscribing on disable stops a removed or deactivated view from reacting to later
            /// changes of its former entry. A view shown again listens to its entry again.
            /// </summary>
            protected override void OnDisable()
            {
                base.OnDisable();
                if (_data != null)
                    _data.OnPropertyChanged -= OnDataPropertyChanged;
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                if (_data != null)
                    _data.OnPropertyChanged += OnDataPropertyChanged;
            }

            /// <summary>
            /// Inactive views are skipped; the minimum sizes still apply when the view is next laid
            /// out.
            /// </summary>
            protected void SetDirty()
            {
                if (!IsActive())
                    return;

                LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            }

            /// <summary>
            /// -1 means unset: Unity's layout calculation skips negative values, so only the
            /// minimum sizes set by SetItemViewSize normally count.
            /// </summary>
            private bool m_IgnoreLayout = false;
            private float m_MinWidth = -1;
            private float m_MinHeight = -1;
            private float m_PreferredWidth = -1;
            private float m_PreferredHeight = -1;
            private float m_FlexibleWidth = -1;
            private float m_FlexibleHeight = -1;
            /// <summary>
            /// Priority 1 lets these values win over elements with lower priority on the same
            /// object.
            /// </summary>
            private int m_LayoutPriority = 1;

            public bool ignoreLayout
            {
                get { return m_IgnoreLayout; }
                set { m_IgnoreLayout = value; }
            }

            /// <summary>
            /// Nothing to compute here, since the values are stored directly by their setters.
            /// </summary>
            public void CalculateLayoutInputHorizontal()
            {
            }

            public void CalculateLayoutInputVertical()
            {
            }

            public float minWidth
            {
                get { return m_MinWidth; }
                set
                {
                    if (SetPropertyUtil.SetStruct(ref m_MinWidth, value))
                        SetDirty();
                }
            }

            public float minHeight
            {
                get { return m_MinHeight; }
                set
                {
                    if (SetPropertyUtil.SetStruct(ref m_MinHeight, value))
                        SetDirty();
                }
            }

            public float preferredWidth
            {
                get { return m_PreferredWidth; }
                set { m_PreferredWidth = value; }
            }

            public float preferredHeight
            {
                get { return m_PreferredHeight; }
                set { m_PreferredHeight = value; }
            }

            public float flexibleWidth
            {
                get { return m_FlexibleWidth; }
                set { m_FlexibleWidth = value; }
            }

            public float flexibleHeight
            {
                get { return m_FlexibleHeight; }
                set { m_FlexibleHeight = value; }
            }

            public int layoutPriority
            {
                get { return m_LayoutPriority; }
                set { m_LayoutPriority = value; }
            }

            /// <summary>
            /// Animating the first child rather than the root leaves the root where the layout
            /// group placed it.
            /// </summary>
            protected virtual GameObject GetAnimGameObject()
            {
                return transform.childCount > 0 ? transform.GetChild(0).gameObject : null;
            }

            /// <summary>
            /// Start state for the enter tween: the child is centred, scaled to 0.85 and made
            /// transparent through its own CanvasGroup, so it stays hidden until PlayEnterAnim
            /// runs.
            /// </summary>
            public virtual void InitForEnterAnim(Vector2 scrollPosOffset, string tag)
            {
                GameObject obj = GetAnimGameObject();
                if (obj == null)
                    return;

                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = new Vector3(0.85f, 0.85f, 1);

                obj.GetOrAddComponent<CanvasGroup>().alpha = 0;
            }

            public virtual void PlayEnterAnim(Vector2 scrollPosOffset, string animTag = null)
            {
                GameObject obj = GetAnimGameObject();
                if (obj == null)
                    return;

                // Over 0.3 seconds the child grows back to full size with a slight overshoot and
                // fades in; the scroll offset and tag are not used by the base version.
                obj.transform.DOScale(new Vector2(1, 1), 0.3f).SetEase(Ease.OutBack);
                obj.GetOrAddComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutSine);
            }

            public virtual void PlayExitAnim(Vector2 scrollPosOffset, string animTag = null)
            {
                GameObject obj = GetAnimGameObject();
                if (obj == null)
                    return;

                // Over 0.2 seconds the child shrinks to 0.85, moves 100 units up locally and fades
                // out; the view stays in the hierarchy.
                obj.transform.DOScale(new Vector2(0.85f, 0.85f), 0.2f).SetEase(Ease.InSine);
                obj.transform.DOLocalMoveY(100, 0.2f).SetEase(Ease.InSine);
                obj.GetOrAddComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.InSine);
            }
        }
    }
}
