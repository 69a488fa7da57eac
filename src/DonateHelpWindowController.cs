/*
 * Shows a help window for donations, which opens through Show and closes before the email button
 * sends a support email. On start it fills the Android info text with one of two translated
 * messages, chosen by the Android version. It then shrinks the content and the close button on
 * screens that are not big, using the scale constants from MainEngineerMessageWindowController.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonateHelpWindowController : WindowController
{
    public Text androidInfoText;
    public Text iOSInfoText;
    public Button closeButton;
    private static DonateHelpWindowController instance;

    public static DonateHelpWindowController Instance
    {
        get
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects, so this lookup works
            // while the window is hidden. The result is cached after the first access.
            if (!(bool)instance)
                instance = Resources.FindObjectsOfTypeAll<DonateHelpWindowController>()[0];
            return instance;
        }
    }

    protected void SetScale()
    {
        if (UIManager.IsBigScreen())
            return;
        float contentScale = MainEngineerMessageWindowController.SMALL_SCREEN_SCALE;
        float closeButtonScale = MainEngineerMessageWindowController.CLOSE_BUTTON_SCALE;
        contentPlace.transform.localScale = new Vector3(contentScale, contentScale, contentScale);
        closeButton.transform.localScale = new Vector3(closeButtonScale, closeButtonScale, closeButtonScale);
    }

    public void EmailButtonOnClick()
    {
        CloseWindow();
        Singleton.SendSupportEmail();
    }

    public void Show()
    {
        ShowWindow();
    }

    protected override void Start()
    {
        base.Start();
        androidInfoText.gameObject.SetActive(true);
        Text text;
        if (Singleton.GetAndroidVersion() >= 6)
        {
            text = androidInfoText;
            text.text = LangManager.Translate("LBLY0538");
        }
        else
        {
            text = androidInfoText;
            text.text = LangManager.Translate("LBLY0539");
        }
        SetScale();
    }
}
