using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс - контроллер кнопок окна выбора языка
/// </summary>
public class SetLanguageButtonController : MonoBehaviour
{
    /// <summary>
    /// Текущий язык
    /// </summary>
    public SystemLanguage language;

    /// <summary>
    /// GameObject метки выбранного языка
    /// </summary>
    public GameObject markObject;

    /// <summary>
    /// Флаг страны
    /// </summary>
    public Image flagImage;

    /// <summary>
    /// Сообщение главной сцене
    /// </summary>
    public string preloaderMessage;

    private void Start()
    {
        flagImage.sprite = Singleton.Instance.uiManager.GetFlagSpriteByCurrentLanguage(language);
    }

    private void Update()
    {
        // Runs every frame so the mark follows a language change made by any button.
        InitView();
    }

    /// <summary>
    /// Обработка события нажания кнопки
    /// </summary>
    public void ButtonOnClick()
    {
        ChangeLanguagePreloaderController.Instance.Show(preloaderMessage, language);
        // Update refreshes the mark as well, so it catches up once CurrentLanguage changes.
        InitView();
    }

    /// <summary>
    /// Инициализация представления
    /// </summary>
    public void InitView()
    {
        bool needActive = language == LangManager.Instance.CurrentLanguage;

        // SetActive is called only on change.
        if (markObject.activeSelf != needActive)
        {
            markObject.SetActive(needActive);
        }
    }

    /// <summary>
    /// Определение является элемент списка
    /// выбранным текущим
    /// </summary>
    public bool IsCurrentLang()
    {
        return language == LangManager.Instance.CurrentLanguage;
    }
}
