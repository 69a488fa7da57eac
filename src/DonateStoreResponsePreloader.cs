/*
 * Shows a waiting indicator while a store request is pending and gives up after timeOutConnect
 * seconds. Show restarts the counter and activates the object. Update, which Unity runs only while
 * the object is active, adds frame time until the counter passes the limit. It then shows
 * DonateWindowController's store-not-responding message and hides itself. With the default of 30,
 * the message appears on the first frame after more than 30 seconds.
 */
using UnityEngine;

public class DonateStoreResponsePreloader : MonoBehaviour
{
    public float timeOutConnect = 30f;
    protected float timeOutCounter;
    private static DonateStoreResponsePreloader instance;

    public static DonateStoreResponsePreloader Instance
    {
        get
        {
            if (!(bool)instance)
            {
                instance = Resources.FindObjectsOfTypeAll<DonateStoreResponsePreloader>()[0];
                if (!(bool)instance)
                    Debug.LogError("DonateStoreResponsePreloader не найден");
            }
            return instance;
        }
    }

    protected void ResetTimeOut()
    {
        this.timeOutCounter = 0.0f;
    }

    public void Show()
    {
        this.ResetTimeOut();
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (this.timeOutCounter > this.timeOutConnect)
        {
            DonateWindowController.ShowStoreNotRespondMessage();
            this.Hide();
        }
        else
            this.timeOutCounter += Time.deltaTime;
    }

    public bool IsActive()
    {
        return this.gameObject.activeSelf;
    }
}
