/*
 * Statistics graph tab content that chooses its background by screen size: the pad prefab when
 * UIManager reports a big screen, otherwise the phone prefab.
 */
using UnityEngine;

public class WindowTabContentStatGraph : WindowTabContent {
    public WindowTabContentStatGraph () {
    }

    public override GameObject GetBackgroundPrefab () {
        GameObject obj = null;
        if (UIManager.IsBigScreen()) {
            obj = Singleton.Instance.uiManager.prefabStatGraphWindowTabPad;
        } else {
            obj = Singleton.Instance.uiManager.prefabStatGraphWindowTabPhone;
        }
        return obj;
    }
}
