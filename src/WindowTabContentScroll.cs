/*
 * Abstract base for scrolling tab content. It holds the tile list scroller, an enlarger
 * description, a vertical tile offset and two tile scale factors, one for big screens and one for
 * small.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class WindowTabContentScroll : WindowTabContent {
    public WindowTileListScroll scrollItemList = new WindowTileListScroll();

    public EnlargerDescription enlargerDescription;

    public float tileOffsetYPos;

    /// <summary>
    /// Defaults are 0.7 for big screens and 1.32 for small; the properties below can replace both.
    /// </summary>
    protected float scaleTileBigScreen = 0.7f;
    protected float scaleTileSmallScreen = 1.32f;

    protected WindowTabContentScroll () {
    }

    public float ScaleTileBigScreen {
        get { return this.scaleTileBigScreen; }
        set { this.scaleTileBigScreen = value; }
    }

    public float ScaleTileSmallScreen {
        get { return this.scaleTileSmallScreen; }
        set { this.scaleTileSmallScreen = value; }
    }
}
