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
            if (!(bool)instance)
                instance = Resources.FindObjectsOfTypeAll<DonateHelpWindowController>()[0];
            return instance;
        }
    }

    /// <summary>
    /// On screens that are not big, content is enlarged by 1.3 and the close button shrunk to 0.75.
    /// </summary>
    protected void SetScale()
    {
        if (UIManager.IsBigScreen())
            return;
        float num1 = 1.3f;
        float num2 = 0.75f;
        Vector3 vector3_1 = new Vector3(num1, num1, num1);
        Vector3 vector3_2 = new Vector3(num2, num2, num2);
        contentPlace.transform.localScale = vector3_1;
        closeButton.transform.localScale = vector3_2;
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
        // Android 6 and above get a different help text; both branches write to the Android text.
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
