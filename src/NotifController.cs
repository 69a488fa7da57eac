using UnityEngine;

/// <summary>
/// Local notifications of the game, sent through AndroidLocalNotification. They are set up when the
/// game goes to the background or quits, and taken back when the player returns (GameManager).
/// </summary>
public class NotifController
{
    private static NotifController instance;

    // Уведомления уже поставлены и еще не сняты (пауза и потеря фокуса приходят друг за другом)
    protected bool notifsAdded = false;

    public static NotifController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotifController();
            }
            return instance;
        }
    }

    /// <summary>
    /// Sets up the notifications once until they are cleared: the reminder to pay the salaries at
    /// the next salary time, repeated every day after that.
    /// </summary>
    public void AddAllNotifs()
    {
        if (notifsAdded)
        {
            return;
        }

        long salaryDelay = (long)(HRManager.GetNextPaySalaryDateTime4Notification() - Singleton.CurrentDateTime).TotalSeconds;
        if (salaryDelay > 0)
        {
            AndroidLocalNotification.SendNotification(salaryDelay,
                Application.productName,
                PlayersTargetHintManager.GetHintText(PlayersTargetHintManager.HintType.NeedPaySalary),
                StockManager.Instance.PlaySoundNotification,
                true);
        }

        notifsAdded = true;
    }

    /// <summary>
    /// Cancels every notification set up or shown.
    /// </summary>
    public void ClearNotifList()
    {
        AndroidLocalNotification.CancelAllNotifications();
        notifsAdded = false;
    }

    /// <summary>
    /// On Android the badge of the app icon counts the notifications shown, so they are taken away.
    /// </summary>
    public void ResetAppBadgeIcon()
    {
        ClearNotifList();
    }
}
