/*
 * Drives an in-game settings panel: two sound buttons flip flags on SettingManager and swap their
 * sprites to match, and a new-game button asks for confirmation first. QuitGame only raises a
 * flag; the later Update calls show a preloader, wait for GameManager.canSave or a timeout, write
 * two saves and then call Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SettingController : MonoBehaviour 
{
	public GameObject settingPanel; //Панель внутриигровых настроек

	public Button backTrackButton;
	public Button otherSoundsButton;
	public Button startNewGameButton;
	public Button quitButton;

	public Sprite backTrackButtonSpriteEnable;
	public Sprite backTrackButtonSpriteDisable;
	public Sprite otherSoundsButtonSpriteEnable;
	public Sprite otherSoundsButtonSpriteDisable;

    protected bool quit = false;
    protected int quitLoopCounter = 0;
    protected float quitTimer = 0f; // Таймер для выхода из игры
    public float quitMaxTime = 5f; // Максимльное время работы таймера
    public float panelXSizeIOS = 420f; // Размер окна для системы исо

	public void ShowSettings()
	{
       
		SettingWindowController.Instance.Show();
	}

	/// <summary>
	/// Picks the enable or disable sprite from the current PlayBacktrack value, so it must run
	/// after every change to that flag to keep the icon in step.
	/// </summary>
	public void BacktrackButtonInitView()
	{
		if(SettingManager.Instance.PlayBacktrack)
		{
			backTrackButton.image.sprite = backTrackButtonSpriteEnable;
		}
		else
		{
			backTrackButton.image.sprite = backTrackButtonSpriteDisable;
		}
	}

	public void OtherSoundsButtonInitView()
	{
		
		if(SettingManager.Instance.PlayOtherSounds)
		{
			otherSoundsButton.image.sprite = otherSoundsButtonSpriteEnable;
		}
		else
		{
			otherSoundsButton.image.sprite = otherSoundsButtonSpriteDisable;
		}
	}

	public void InitViewButtons()
	{
		OtherSoundsButtonInitView();
		BacktrackButtonInitView();
	}

	/// <summary>
	/// The stored flag is flipped first and the view redrawn after, so the sprite shows the new
	/// value.
	/// </summary>
	public void BackTrackButtonOnClick()
	{
		SettingManager.Instance.PlayBacktrack = !SettingManager.Instance.PlayBacktrack;
		
		BacktrackButtonInitView();
	}

	public void OtherSoundsButtonOnClick()
	{
		SettingManager.Instance.PlayOtherSounds = !SettingManager.Instance.PlayOtherSounds;
		
		OtherSoundsButtonInitView();
	}	

	public void StartNewGameButtonOnClick()
	{
		// The new game starts only from the confirm callback, where ShowSettings opens the
		// settings window before StartNewGame runs.
		InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0567"), LangManager.Translate("LBLY0568"),

			LangManager.Translate("LBLY0303"),
			delegate()
			{
				ShowSettings();
				Singleton.Instance.gameManager.StartNewGame();
			},
			null, false, "#FD5E5EFF", "#00FF56FF");
	}

	void Start()
	{
		InitViewButtons();
	}

    public void QuitGame()
    {
        quit = true;
        quitTimer = 0.0f;
    }

    protected void Update()
    {
        if (quit)
        {
            if (!SaveDataPreloader.Instance.IsActive())
            {
                SaveDataPreloader.Instance.Show();
            }

            // quitLoopCounter is never reset, so on the first quit it reaches 1 in this Update and
            // only the preloader is shown, giving it a frame to appear before the saves run; from
            // the next Update on, the save check runs.
            quitLoopCounter++;
            if (quitLoopCounter > 1)
            {
                // Waits until GameManager.canSave is true or quitTimer passes quitMaxTime; with
                // the default 5 at 60 frames a second that is about 300 frames.
                if (GameManager.canSave || quitTimer > quitMaxTime)
                {
                    // quit is cleared before saving so this block runs once, and each step has its
                    // own try so a failing save still lets the next save and the quit run.
                    quit = false;
                    try
                    {
                        GameManager.canSave = false;
                        Singleton.Instance.gameDataManager.SaveBkp(); // Выполняем жесткое сохранение
                        GameManager.canSave = true;
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Singleton.Instance.gameDataManager.SaveBkp();");
                    }
                    try
                    {
                        Singleton.Instance.gameDataManager.SaveDubleBkp(); // Выполняем сохранение в бэкап
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Singleton.Instance.gameDataManager.SaveDubleBkp();");
                    }
                    SaveDataPreloader.Instance.Hide();
                    try
                    {
                        Application.Quit();
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Application.Quit();");
                    }
                }
                else
                {
                    quitTimer += Time.deltaTime;
                }
            }
        }
    }
}
