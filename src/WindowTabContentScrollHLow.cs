/*
 * Horizontal scrolling tab variant that uses the UI manager's low horizontal scroll prefab as its
 * background.
 */
using UnityEngine;

public class WindowTabContentScrollHLow : WindowTabContentScrollH {
    public WindowTabContentScrollHLow () {
    }

    public override GameObject GetBackgroundPrefab () {
        return Singleton.Instance.uiManager.prefabWindowContentScrollHLow;
    }
}
