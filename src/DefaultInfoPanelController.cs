/*
 * Fills an info panel either from an item description or from a window tab's content. Research
 * descriptions go to a research message view. Other items, and tabs without a content panel, show
 * their text in the default content object. A tab with a content panel has its prefab instantiated
 * once under contentPanel and refreshed on every later call.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultInfoPanelController : MonoBehaviour
{
    public Text headerText;
    public Text infoText;
    public GameObject contentDefault;
   
    public GameObject contentPanel;
    public GameObject researchInfopanel;

    protected ContentPanelController contentPanelController;
    protected bool contentPanelInited;

    public void InitFromItemDescription(ItemDescription _itemDescription)
    {
        // The type test is exact, so a subclass of ResearchDescription falls through to the plain
        // extended-description text.
        if (_itemDescription.GetType() == typeof(ResearchDescription))
        {
            InitViewResearchDescription((ResearchDescription)_itemDescription);
        }
        else
        {
            HideItemInfoPanels();
            contentDefault.SetActive(true);
            infoText.text = _itemDescription.ExtendedDescription();
        }
    }

    protected void InitViewResearchDescription(ResearchDescription _researchDescription)
    {
        MEMessageResearchController mEMessageResearchController = researchInfopanel.GetComponent<MEMessageResearchController>();
        mEMessageResearchController.InitView(_researchDescription, false, null);

        contentDefault.SetActive(false);
        researchInfopanel.SetActive(true);
    }

    public void InitFromWindowTabContent(WindowTabContent _tabContent)
    {
        if (_tabContent.contentPanel)
        {
            contentDefault.SetActive(false);
            // The flag stops the prefab from being instantiated again on repeat calls; the same
            // controller is refreshed each time.
            if (!contentPanelInited)
            {
                GameObject contentGO = Singleton.Instance.gameManager.InstantiateUIObject(_tabContent.contentPanel);
                contentGO.transform.SetParent(contentPanel.transform, false);

                contentPanelController = contentGO.GetComponent<ContentPanelController>();
                contentPanelInited = true;
            }

            // Stays null if the instantiated prefab has no ContentPanelController, and then
            // nothing is refreshed.
            if (contentPanelController)
            {
                contentPanelController.UpdateInfo();
            }
        }
        else
        {
            HideItemInfoPanels();
            contentDefault.SetActive(true);

            headerText.text = _tabContent.headerTxt;
            infoText.text = _tabContent.infoTxt;
        }
    }

    protected void HideItemInfoPanels()
    {
        researchInfopanel.gameObject.SetActive(false);
    }
}
