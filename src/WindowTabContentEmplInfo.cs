/*
 * Employee-info tab content whose background is the UI manager's employee-info tab prefab.
 */
using UnityEngine;

public class WindowTabContentEmplInfo : WindowTabContent {
    public WindowTabContentEmplInfo () {
    }

    public override GameObject GetBackgroundPrefab () {
        return Singleton.Instance.uiManager.prefabEmplInfoWindowTab;
    }
}
