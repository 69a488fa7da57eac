/*
 * Window tab content that refreshes the employee info panel's counts and bars each time the tab is
 * initialised.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowContentEmplInfoController : WindowContentController
{
    public GameObject emplInfoContentPanel;

    // Use this for initialization
    public override void Init(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        base.Init(_windowController, _windowTabContent);
        emplInfoContentPanel.GetComponent<EmplInfoContentPanelController>().UpdateInfo();
    }
}
