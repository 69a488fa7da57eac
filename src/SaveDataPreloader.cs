using UnityEngine;

/// <summary>
/// Иконка ожидания загрузки данных с сервера
/// </summary>
public class SaveDataPreloader : MonoBehaviour
{
    /// <summary>
    /// Ссылка на объект инстанса
    /// </summary>
    private static SaveDataPreloader instance;

    /// <summary>
    /// Таймаут ожидания ответа от сервера
    /// </summary>
    public float timeOutConnect = 15.0f;
    protected float timeOutCounter = 0.0f;

    /// <summary>
    /// Ссылка на данный экземпляр класса
    /// </summary>
    public static SaveDataPreloader Instance
    {
        get
        {
            if (!instance)
            {
                // Also finds inactive objects, which matters since the spinner is usually hidden;
                // with none present, [0] throws.
                instance = Resources.FindObjectsOfTypeAll<SaveDataPreloader>()[0];
                if (!instance)
                {
                    Debug.LogError("SaveDataPreloader не найден");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Сброс таймера
    /// </summary>
    protected void ResetTimeOut()
    {
        timeOutCounter = 0.0f;
    }

    public void Show()
    {
        // Reset before activation so every show gets the full timeout.
        ResetTimeOut();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Update runs only while the object is active, so the counter advances only while shown.
        // After timeOutConnect seconds the spinner hides itself.
        if (timeOutCounter > timeOutConnect)
        {
            Hide();
        }
        else
        {
            timeOutCounter += Time.deltaTime;
        }
    }

    /// <summary>
    /// Проверка активности спиннера
    /// </summary>
    /// <returns>Активность</returns>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
