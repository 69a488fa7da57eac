/*
 * Horizontal tile list for an order: tiles keep scale 1, every item is shown regardless of its
 * visibility, and each tile's initialiser receives orderDescription before the base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowContentScrollHOrderInfoController : WindowContentScrollHController
{
    public OrderDescription orderDescription;

    protected override float GetTileScale()
    {
        return DEFAULT_SCALE_VALUE;
    }

    public override bool ShowAllItems()
    {
        return true;
    }

    protected override void InitWindowTileIniter(WindowTileIniter _windowTileIniter, IUIWindowTile _uiItemTile)
    {
        // The cast requires every tile to carry a WindowTileIniterOrderInfoItem.
        WindowTileIniterOrderInfoItem windowTileIniterOrderInfoItem = (WindowTileIniterOrderInfoItem)_windowTileIniter;
        windowTileIniterOrderInfoItem.orderDescription = orderDescription;
        base.InitWindowTileIniter(_windowTileIniter, _uiItemTile);
    }
}
