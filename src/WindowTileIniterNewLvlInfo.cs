/*
 * New-level info tile that shows the item's icon. Unlike the base tile, it passes false as the
 * second argument when asking itemDescription for the main engineer message.
 */
using UnityEngine.UI;

public class WindowTileIniterNewLvlInfo : WindowTileIniter {
    public Image productIcon;

    public WindowTileIniterNewLvlInfo() {
    }

    public override void Init () {
        base.Init();

        SetSpriteImage (productIcon, itemDescription.FullIconFileName ());
    }

    public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true) {
        if (itemDescription != null) {
            itemDescription.ShowMainEngineerMessage(_visibleBuyButtons, false);
        }
    }
}
