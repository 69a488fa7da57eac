/*
 * Keeps one info panel visible according to a panel type; only the default type exists, so setting
 * it hides the default panel and shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowContentMEngineerTxtController : WindowContentController
{
    public enum PanelType
    {
        Default,
    }

    protected PanelType infoPanelType;

    public Image defaultInfoPanel;

    protected void HideInfoPanels()
    {
        defaultInfoPanel.gameObject.SetActive(false);
    }

    protected void ShowActivePanel()
    {
        switch (infoPanelType)
        {
            case PanelType.Default:
                defaultInfoPanel.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hiding every panel first leaves only the chosen one active.
    /// </summary>
    public void SetPanelType(PanelType _panelType)
    {
        infoPanelType = _panelType;
        HideInfoPanels();
        ShowActivePanel();
    }
}
