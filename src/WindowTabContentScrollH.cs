/*
 * Horizontal scrolling tab content whose background is the UI manager's horizontal scroll prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTabContentScrollH : WindowTabContentScroll {
    public WindowTabContentScrollH () {
    }

    public override GameObject GetBackgroundPrefab () {
        return Singleton.Instance.uiManager.prefabWindowContentScrollH;
    }
}
