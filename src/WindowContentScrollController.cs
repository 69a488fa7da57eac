/*
 * Builds a scroll area of tiles for a tab. Init either downloads server data first or builds
 * directly. InitScrollView either creates a tile for each item that passes the visibility filter
 * or re-inits and reactivates the tiles it already has, then lets subclasses resize the content.
 * Each tile is instantiated under scrollPlace, scaled, placed by the subclass's CalcTileOffset and
 * given its item data through WindowTileIniter.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class WindowContentScrollController : WindowContentController
{
    /// <summary>
    /// The cast fails unless the tab content given to Init is a WindowTabContentScroll.
    /// </summary>
    protected WindowTabContentScroll windowTabContentScroll { get { return (WindowTabContentScroll)windowTabContent; } }

    /// <summary>
    /// Tiles in creation order; the list's count before a tile is added is that tile's index, which
    /// CalcTileOffset uses for placement.
    /// </summary>
    protected List<GameObject> uiTileList = new List<GameObject>();

    public const float DEFAULT_SCALE_VALUE = 1f;

    public GameObject scrollPlace;
    public GameObject scrollView;
    public GameObject scrollBarGO;

    protected ScrollRect scrollRect;

    protected float tileLen;

    protected virtual void InitEnlargerTile()
    {

    }

    protected virtual void ResetVarValues()
    {

    }

    protected abstract Vector2 CalcTileOffset(RectTransform _rectTransform, GameObject _uiItemTilePrefab, float _scaleTile = DEFAULT_SCALE_VALUE);

    protected virtual void RecalcContentSize(bool _savePosition = false)
    {

    }

    public virtual bool ShowAllItems()
    {
        return false;
    }

    public void InitScrollViewPublic(bool _reinit)
    {
        InitScrollView(_reinit);
    }

    protected virtual void InitScrollView(bool _reinit)
    {
        // A reinit discards every tile and re-sorts the item list, so the tiles are rebuilt in the
        // new order.
        if (_reinit)
        {
            Clear();
            windowTabContentScroll.scrollItemList.SortList();
        }

        if (uiTileList.Count == 0)
        {
            // Offsets are reset and the enlarger tile, if any, is created before the items, so it
            // takes the first slot.
            ResetVarValues();
            InitEnlargerTile();

            List<IUIWindowTile> itemList = windowTabContentScroll.scrollItemList.FindAll((x) => { return (ShowAllItems() || x.Visible()); });
            foreach (IUIWindowTile uiItemTile in itemList)
            {
                GameObject uiItemTilePrefab = uiItemTile.GetTilePrefab(windowTabContent.itemPrefabType);
                CreateTile(uiItemTilePrefab, uiItemTile);
            }
        }
        else
        {
            foreach (GameObject item in uiTileList)
            {
                WindowTileIniter windowTileIniter = item.GetComponent<WindowTileIniter>();
                windowTileIniter.Init();
                item.SetActive(true);
            }
        }

        RecalcContentSize();
    }

    public override void Init(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        base.Init(_windowController, _windowTabContent);

        // The first time, server content is downloaded after the old tiles are cleared, with this
        // controller passed to Download. Once downloadedContentInited is set, the existing tiles
        // are only re-initialised.
        if (_windowTabContent.IsServerData())
        {
            if (downloadedContentInited)
            {
                InitScrollView(false);
            }
            else
            {
                Clear();
                HideRatingBotLine();

                _windowTabContent.Download(this);
            }

        }
        else
        {
            InitScrollView(_windowTabContent.needReinit);
        }
    }

    public void Clear()
    {
        foreach (GameObject item in uiTileList)
        {
            Singleton.Instance.gameManager.DestroyGOUI(item);
        }
        // A fresh list is assigned, so the tile count starts again at zero.
        uiTileList = new List<GameObject>();
    }

    protected virtual float GetTileScale()
    {
        return DEFAULT_SCALE_VALUE;
    }

    protected virtual void InitWindowTileIniter(WindowTileIniter _windowTileIniter, IUIWindowTile _uiItemTile)
    {
        _windowTileIniter.Reset();

        _windowTileIniter.itemDescription = _uiItemTile.GetItemDescription();
        _windowTileIniter.sceneObjectState = _uiItemTile.GetSceneObjectState();
        _windowTileIniter.SetWindowController(windowController);
        _windowTileIniter.Init();
    }

    protected virtual void CreateTile(GameObject _uiItemTilePrefab, IUIWindowTile _uiItemTile)
    {
        RectTransform rectTransform;

        float tileScale = GetTileScale();

        GameObject uiItemTile = Singleton.Instance.gameManager.InstantiateUIObject(_uiItemTilePrefab);
        uiItemTile.transform.SetParent(scrollPlace.transform, false);

        rectTransform = (RectTransform)uiItemTile.transform;
        rectTransform.localScale = new Vector3(tileScale, tileScale, 1);

        // The offset is computed before the tile is added to uiTileList, so the index used is this
        // tile's own position.
        Vector2 tileOffset = CalcTileOffset(rectTransform, _uiItemTilePrefab, GetTileScale());
        uiItemTile.transform.localPosition += new Vector3(tileOffset.x, tileOffset.y, uiItemTile.transform.localPosition.z);

        WindowTileIniter windowTileIniter = uiItemTile.GetComponent<WindowTileIniter>();
        InitWindowTileIniter(windowTileIniter, _uiItemTile);

        uiTileList.Add(uiItemTile);
    }

    protected override void Start()
    {
        base.Start();

        scrollRect = scrollView.GetComponent<ScrollRect>();
    }

    public virtual void HideRatingBotLine()
    {

    }
}
