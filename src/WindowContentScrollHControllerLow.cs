/*
 * Horizontal tile list that on a big screen shows the main-engineer info content in place of the
 * left and right buttons. On a small screen it hides that content, shows the buttons and grows its
 * own height by 230. Init also passes the tab content to the default info panel inside the
 * main-engineer content.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowContentScrollHControllerLow : WindowContentScrollHController
{
    public const float HEIGHT_ADD_SMALL_SCREEN = 230;

    public GameObject mainEngineerContent;
    public GameObject researchInfoPanel;

    /// <summary>
    /// The vertical offset applies only on small screens, whatever allowBigScreenView says.
    /// </summary>
    protected override float GetTileVericalOffsetSmallScreen()
    {
        float scaleTile = 0;
        if (!IsBigScreen())
        {
            scaleTile = TILE_VERTICAL_OFFSET_SMALL_SCREEN;
        }
        return scaleTile;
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

    public override void InitGoButtons()
    {
        // With the buttons hidden on a big screen, their state is never updated.
        if (goLeftButton.gameObject.activeSelf && goRightButton.gameObject.activeSelf)
        {
            base.InitGoButtons();
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Button and content visibility are set before base.Start adds the click and scroll listeners.
    /// </summary>
    protected override void Start()
    {
        goRightButton.gameObject.SetActive(!IsBigScreen());
        goLeftButton.gameObject.SetActive(!IsBigScreen());

        mainEngineerContent.SetActive(IsBigScreen());

        base.Start();
        if (!IsBigScreen())
        {
            RectTransform rt = (RectTransform)gameObject.transform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + HEIGHT_ADD_SMALL_SCREEN);
        }
    }

    public override void Init(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        base.Init(_windowController, _windowTabContent);

        WindowContentMEngineerTxtController windowContentMEngineerTxtController = mainEngineerContent.GetComponent<WindowContentMEngineerTxtController>();
        if (windowContentMEngineerTxtController)
        {
            // Each lookup is checked, so a missing controller or panel simply skips the update.
            DefaultInfoPanelController infoContentPanelController = windowContentMEngineerTxtController.defaultInfoPanel.GetComponent<DefaultInfoPanelController>();
            if (infoContentPanelController)
            {
                infoContentPanelController.InitFromWindowTabContent(windowTabContent);
            }
        }
    }
}
