/*
 * Lays tiles out horizontally: in one row, or, on a big screen with allowBigScreenView, in two
 * rows filled column by column. Tile size comes from the tab content's scale for the screen size,
 * and the content width is set from the last tile. The left and right buttons move the content by
 * one column stride, snapping to whole columns, and their interactability follows the scrollbar
 * every frame and on scroll changes. An enlarger tile, when present, gets a buy action that
 * enlarges, adds one tile and widens the content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowContentScrollHController : WindowContentScrollController
{
    public const float SCALE_TILE_BIG_SCREEN = 0.7f;
    public const float SCALE_TILE_SMALL_SCREEN = 1.32f;
    public const float TILE_VERTICAL_OFFSET_LEN = 10f;
    public const float TILE_VERTICAL_OFFSET_SMALL_SCREEN = 30;
    public const int TILE_VERITCAL_COUNT_SMALL_SCREEN = 1;
    public const int TILE_VERITCAL_COUNT_BIG_SCREEN = 2;

    public bool allowBigScreenView = true;

    public Button goLeftButton;
    public Button goRightButton;
    public Image backgroundImage;
    public Sprite backgroundDefaultSprite;
    public Sprite backgroundWithNoTabSprite; 

    /// <summary>
    /// Stride of one column, taken from the first tile with a non-zero x offset; reset to zero
    /// before each rebuild.
    /// </summary>
    protected float offsetScrollLen;
    /// <summary>
    /// World x of the last prefab passed to CreateTile, used as the gap term in the content width.
    /// </summary>
    protected float prefabPosX;

    protected virtual bool IsBigScreen()
    {
        return UIManager.IsBigScreen();
    }

    /// <summary>
    /// Two rows only when big-screen view is allowed and the screen is big; one row otherwise.
    /// </summary>
    protected int GetVerticalTileCount()
    {
        int verticalROWCount = TILE_VERITCAL_COUNT_SMALL_SCREEN;
        if (allowBigScreenView)
        {
            if (IsBigScreen())
            {
                verticalROWCount = TILE_VERITCAL_COUNT_BIG_SCREEN;
            }
            else
            {
                verticalROWCount = TILE_VERITCAL_COUNT_SMALL_SCREEN;
            }
        }

        return verticalROWCount;
    }

    protected override float GetTileScale()
    {
        float scaleTile = DEFAULT_SCALE_VALUE;

        if (IsBigScreen())
        {
            scaleTile = windowTabContentScroll.ScaleTileBigScreen;
        }
        else
        {
            scaleTile = windowTabContentScroll.ScaleTileSmallScreen;
        }

        return scaleTile;
    }

    protected virtual float GetTileVericalOffsetSmallScreen()
    {
        float offsetTile = 0;
        if (allowBigScreenView)
        {
            offsetTile = TILE_VERTICAL_OFFSET_SMALL_SCREEN;
        }
        return offsetTile;
    }

    /// <summary>
    /// Uses the tile's index, the current list count. On a big screen, index 3 goes to column 1 in
    /// the second row, moved down by a scaled tile height plus 10 plus the tab's tileOffsetYPos; x
    /// is column times (scaled width plus prefab world x). On a small screen there is one row and
    /// the column equals the index; the heights cancel, so y is minus half the vertical offset,
    /// e.g. -15 for 30.
    /// </summary>
    protected override Vector2 CalcTileOffset(RectTransform _rectTransform, GameObject _uiItemTilePrefab, float _scaleTile = DEFAULT_SCALE_VALUE)
    {
        Vector2 tileOffset = Vector2.zero;

        int emplRowPrefab = (int)(uiTileList.Count / 2f);
        if (allowBigScreenView && IsBigScreen())
        {
            if (uiTileList.Count % 2 != 0)
            {
                tileOffset.y = -(_rectTransform.rect.height * _scaleTile + TILE_VERTICAL_OFFSET_LEN + windowTabContentScroll.tileOffsetYPos);
            }
            tileOffset.x = emplRowPrefab * _rectTransform.rect.width * _scaleTile + emplRowPrefab * _uiItemTilePrefab.transform.position.x;
        }
        else
        {
            tileOffset.y = -(_rectTransform.rect.height * _scaleTile + GetTileVericalOffsetSmallScreen() - _rectTransform.rect.height * _scaleTile) / 2f;
            tileOffset.x = uiTileList.Count * _rectTransform.rect.width * _scaleTile + uiTileList.Count * _uiItemTilePrefab.transform.position.x;
        }

        // The first tile sits at x 0, so the second column's x is the first non-zero value and
        // becomes the scroll step.
        if (offsetScrollLen == 0 && tileOffset.x != 0)
        {
            offsetScrollLen = tileOffset.x;
        }

        return tileOffset;
    }

    /// <summary>
    /// Resets the content rect to zero size and position, then, if any tiles exist, sets its width
    /// to the last tile's left edge plus its scaled width plus the prefab x, less 3.
    /// </summary>
    protected void RecalcContendWidht(float _prefabPosX)
    {
        RectTransform rectTransform = (RectTransform)scrollPlace.transform;
        rectTransform.sizeDelta = new Vector2(0, 0);
        rectTransform.localPosition = new Vector3(0, 0, 0);

        float tileScale = GetTileScale();
        if (uiTileList.Count != 0)
        {
            GameObject emplTilePrefab = uiTileList[uiTileList.Count - 1];
            RectTransform emplTileRectTransform = (RectTransform)emplTilePrefab.transform;
            float emplWidth = emplTileRectTransform.offsetMin.x + emplTileRectTransform.rect.width * tileScale + _prefabPosX - 3f;
            rectTransform.sizeDelta = new Vector2(emplWidth, rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Runs as the enlarger's buy action: the description is enlarged first, then an empty cell
    /// tile is appended and the content widened to include it.
    /// </summary>
    public void Enlarge(EnlargerDescription _enlargerDescription)
    {
        _enlargerDescription.Enlarge();
        CreateTile(_enlargerDescription.GetEmptyStoreCellState().GetTilePrefab(ItemDescription.ItemPrefabType.Default), _enlargerDescription.GetEmptyStoreCellState());
        RecalcContendWidht(_enlargerDescription.GetEmptyStoreCellState().GetTilePrefab(ItemDescription.ItemPrefabType.Default).transform.position.x);
    }

    protected override void ResetVarValues()
    {
        base.ResetVarValues();

        offsetScrollLen = 0;
        prefabPosX = 0;
    }

    protected override void InitEnlargerTile()
    {
        base.InitEnlargerTile();

        if (windowTabContentScroll.enlargerDescription != null)
        {
            CreateTile(windowTabContentScroll.enlargerDescription.GetPrefab(), windowTabContentScroll.enlargerDescription);
            // The delegate reads the tab's enlargerDescription when it is invoked, not when it is
            // assigned.
            windowTabContentScroll.enlargerDescription.buyAction = delegate
            {
                Enlarge(windowTabContentScroll.enlargerDescription);
            };
        }
    }

    protected override void CreateTile(GameObject _uiItemTilePrefab, IUIWindowTile _uiItemTile)
    {
        prefabPosX = _uiItemTilePrefab.transform.position.x;
        base.CreateTile(_uiItemTilePrefab, _uiItemTile);
    }


    protected override void RecalcContentSize(bool _savePosition = false)
    {
        base.RecalcContentSize(_savePosition);
        RecalcContendWidht(prefabPosX);
    }

    protected override void InitScrollView(bool _reinit)
    {
        base.InitScrollView(_reinit);

        gameObject.GetComponentInChildren<ScrollRect>().verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        gameObject.GetComponentInChildren<ScrollRect>().verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
        InitGoButtons();
    }

    /// <summary>
    /// Snaps the content to a multiple of the step, and the 0.1 nudge makes an exact multiple move
    /// a full step. With step 200 at x -400, left gives k = 1 and x -200, and right gives k = 2 and
    /// x -600; from -450, left gives -400 and right -600. Positive x is clamped to 0 so the content
    /// never moves past its start.
    /// </summary>
    public void SetOffsetScrollPlace(float _offset)
    {
        RectTransform rectTransform = (RectTransform)scrollPlace.transform;
        Vector3 oldPos = rectTransform.anchoredPosition3D;

        if (_offset > 0)
        {
            oldPos.x += 0.1f;
        }
        else
        {
            oldPos.x -= 0.1f;
        }

        int k = (int)(Mathf.Abs(oldPos.x) / Mathf.Abs(_offset));

        if (_offset < 0)
        {
            oldPos.x = ((k + 1) * _offset);
        }
        else
        {
            oldPos.x = k * (-_offset);
        }

        if (oldPos.x > 0)
        {
            oldPos.x = 0;
        }

        // The target is in the parent's local space, so it is converted to world space before
        // assigning position.
        scrollPlace.transform.position = scrollPlace.transform.parent.TransformPoint(oldPos);
    }

    public void GoLeftButtonOnClick()
    {
        SetOffsetScrollPlace(offsetScrollLen);
        InitGoButtons();
    }

    public void GoRightButtonOnClick()
    {
        SetOffsetScrollPlace(-offsetScrollLen);
        InitGoButtons();
    }

    /// <summary>
    /// Left is enabled when the scrollbar is not at 0 and right when it is below 0.99, both only
    /// while the scrollbar is active; a normalized position above 1 is pulled back to 1.
    /// </summary>
    public virtual void InitGoButtons()
    {
        Scrollbar scrollbar = scrollBarGO.GetComponent<Scrollbar>();
        goLeftButton.interactable = scrollbar.value != 0 && scrollbar.IsActive();
        goRightButton.interactable = scrollbar.value < 0.99f && scrollbar.IsActive();

        if (scrollRect && scrollRect.horizontalNormalizedPosition > 1)
        {
            scrollRect.horizontalNormalizedPosition = 1;
        }
    }

    public void ScrollValueChanged(Vector2 _vector2)
    {
        InitGoButtons();
    }

    protected virtual void Update()
    {
        InitGoButtons();
    }

    protected override void Start()
    {
        base.Start();
        goLeftButton.onClick.AddListener(GoLeftButtonOnClick);
        goRightButton.onClick.AddListener(GoRightButtonOnClick);
        scrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(ScrollValueChanged);
    }

    public override void Init(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        base.Init(_windowController, _windowTabContent);
        //checking for only one panel, enabling the background without tabs
        if (_windowController && backgroundImage && backgroundWithNoTabSprite && _windowController.tabList != null && _windowController.tabList.Count <= 1)
            backgroundImage.sprite = backgroundWithNoTabSprite;
    }
}
