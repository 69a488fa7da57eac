using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Waits delayTime seconds, then loads sceneName asynchronously with activation held back.
/// LevelCoroutine drives the bar and lets the scene switch in once loading reaches 0.9.
/// </summary>
public class PreloaderController : MonoBehaviour
{
    /// <summary>
    /// Название сцены для загрузки
    /// </summary>
    public string sceneName;

    /// <summary>
    /// Полоска загрузки
    /// </summary>
    public Image loadingBar = null;

    /// <summary>
    /// Проценты загрузки
    /// </summary>
    public Text textPourcentage = null;

    /// <summary>
    /// Задержка перед стартом процесса загрузки (в секундах)
    /// </summary>
    public float delayTime;

    /// <summary>
    /// Картинка с логотипом магазина
    /// </summary>
    public Image logoTxtImage;

    /// <summary>
    /// Спрайт с логотипом магазина на русском языке
    /// </summary>
    public Sprite logoTxtSpriteRU;

    /// <summary>
    /// Спрайт с логотипом магазина на английском языке
    /// </summary>
    public Sprite logoTxtSpriteEN;

    /// <summary>
    /// Запущен ли процесс загрузки
    /// </summary>
    private bool estActive = false;

    /// <summary>
    /// Асинхронная операция загрузки сцены
    /// </summary>
    private AsyncOperation async = null;

    /// <summary>
    /// Текущее значение времени задержки
    /// </summary>
    protected float curDelayValue = 0.0f;

    /// <summary>
    /// Запущен ли процесс загрузки
    /// </summary>
    protected bool loadingIsStarted = false;

    void Start()
    {
        SystemLanguage storeLanguage = SystemLanguage.Unknown;

        // определение текущего языка
        if (SettingManager.CurrentLanguage == -1) // если не выбран
        {
            // A saved value of -1 means no language was chosen, so the system language is used,
            // mapped to a supported one if needed.
            storeLanguage = LangManager.GetSystemLanguage();

            // если язык системы не поддерживается языком
            if (!LangManager.IsLanguageAvailable(storeLanguage))
            {                
                // текущий язык равен не поддерживаемому языку игры, нужно найти соответствующий по традиционной кодировке. 
                storeLanguage = LangManager.GetCurrentBySystemLanguage(storeLanguage);
            }
        }
        else
        {
            // иначе получить из сохранённых настроек
            storeLanguage = (SystemLanguage)SettingManager.CurrentLanguage;
        }

        // не важно какой язык выбран, русский или другой, загружаем нужную картинку со словом "магазин"
        if (storeLanguage == SystemLanguage.Russian)
        {
            // Only Russian gets the Russian logo; every other language, including Unknown, uses
            // the English one.
            logoTxtImage.sprite = logoTxtSpriteRU;
        }
        else
        {
            logoTxtImage.sprite = logoTxtSpriteEN;
        }

        logoTxtImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Загрузка сцены асинхронным способом
    /// </summary>
    public void LoadSceneAsync(string _nom)
    {
        estActive = true;
        async = SceneManager.LoadSceneAsync(_nom);
        // With activation off, progress stops at 0.9 and isDone stays false until LevelCoroutine
        // allows activation.
        async.allowSceneActivation = false;
    }

    void Update()
    {
        if (estActive == true)
        {
            // estActive is set by LoadSceneAsync, so the coroutine starts in the frame after the
            // load begins. It starts only once because the flag is cleared right away.
            StartCoroutine(LevelCoroutine());
            estActive = false;
        }

        if (loadingIsStarted == false) // если процесс загрузки ещё не запущен
        {
            curDelayValue += Time.deltaTime; // продолжается счёт задержки
         
            // если истекла задержка в пределах процесса загрузки и имя сцены задано,
            // запуск отложенной загрузки
            if ((curDelayValue >= delayTime) && (sceneName != string.Empty))
            {
                // An empty sceneName never starts a load; loadingIsStarted then stays false and
                // the delay keeps counting every frame.
                LoadSceneAsync(sceneName);
                loadingIsStarted = true;
            }
        }
    }

    /// <summary>
    /// Корутин - процесс загрузки
    /// </summary>
    IEnumerator LevelCoroutine()
    {
        float pourcentage = 0;

        // пока не закончена асинхронная загрузка сцены
        while (!async.isDone)
        {
            if (async.progress < 0.9f) // если процесс загрузки ещё не дошёл до конца (90%)
            {
                // Rescales 0..0.9 to 0..100, e.g. progress 0.45 gives 50%.
                pourcentage = async.progress / 0.9f * 100f; // текущий процент загрузки
                if (loadingBar != null)
                {
                    loadingBar.fillAmount = pourcentage / 100f; // обновляем полоску загрузки
                }
                textPourcentage.text = (int)pourcentage + "%"; // обновляем автоматически текст процента на обёртке
            }
            else
            {
                // Allowed only after 0.9 so the bar reaches its end first. isDone turns true once
                // the scene activates, which ends the loop.
                async.allowSceneActivation = true; // сцена будет загружена на 100%
            }

            yield return null;
        }
        yield return async;
    }
}
