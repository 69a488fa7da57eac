using UnityEngine;
using UnityEngine.UI;

public class FeedbackController : WindowController 
{
	//Уровень игрока, с которого начинаем показвать диалог
	public const int FEEDBACK_LVL = 6;
	//Рейтинг, с котрого поднимаем окно класса
	public const int GOOD_RATE = 4;
	//Ссылка на страничку
	public const string FEEDBACK_URL = "https://play.google.com/store/apps/details?id=com.example.factorygame";
	public const string PREFS_VAR_NAME = "FeedbackState_v4";

	public enum FeedbackState {None, Later, Done}

	public Image starImage_1;
	public Image starImage_2;
	public Image starImage_3;
	public Image starImage_4;
	public Image starImage_5;
	public Button starButton_1;
	public Button starButton_2;
	public Button starButton_3;
	public Button starButton_4;
	public Button starButton_5;
	public Sprite goldStarSprite;
	public Sprite grayStarSprite;

	public Button yesButton;
	public Button noButton;
	public Text questionText;

	protected bool needShowDialog = true;
	private static FeedbackController instance;
	public static FeedbackController Instance
	{
		get
		{
			if (instance==null)
				instance = Resources.FindObjectsOfTypeAll<FeedbackController>()[0];
			return instance;
		}
	}

	/// <summary>
	/// Состояние окна оценки
	/// </summary>
	/// <returns>Состояние окна</returns>
	public FeedbackState State
	{
		get
		{
			FeedbackState retValue = FeedbackState.None;
			// Reading a missing key also writes None, so the key always exists after the first
			// read.
			if (PlayerPrefs.HasKey(PREFS_VAR_NAME))
				retValue = (FeedbackState) PlayerPrefs.GetInt(PREFS_VAR_NAME);
			else
				PlayerPrefs.SetInt(PREFS_VAR_NAME, (int) retValue);

			return retValue;
		}
		set
		{
			PlayerPrefs.SetInt(PREFS_VAR_NAME, (int) value);
		}
	}

	/// <summary>
	/// Проверка будем ли показывать окно оценки
	/// </summary>
	/// <returns>Показывать окно вообще или нет</returns>
	public bool NeedShowFeedbackWindow()
	{
		// Once Done is stored, the flag stays false for the rest of this instance's life, so the
		// window is never offered again.
		if (needShowDialog && State == FeedbackState.Done) needShowDialog = false;

		// Shown only when game data exists and the fraud rule does not block it: for None the
		// player needs level FEEDBACK_LVL or higher, and for Later the stored feedbackLater time
		// must have passed.
		return ( needShowDialog && Singleton.Instance.gameDataManager != null && (Singleton.Instance.gameDataManager.isFraud && StockManager.Instance.UseFraundManagerV2  ? false : ( (State == FeedbackState.None && Singleton.Instance.gameDataManager.playerState.Lvl >= FEEDBACK_LVL) || (State == FeedbackState.Later && System.DateTime.Now >= Singleton.Instance.gameDataManager.feedbackLater) ) ) );
	}

	public void ShowDialog()
	{
		if (NeedShowFeedbackWindow())
			ShowWindow(0);
	}

	protected override void ShowWindow (int _activeTabNum = 0)
	{
		// Returns early if the window is already active so a second call does not open it again.
		if (this.gameObject.activeSelf)
			return;
		
		base.ShowWindow (_activeTabNum);
	}

	/// <summary>
	/// Нажали да на диалоге оценки
	/// будем открывать магазин
	/// </summary>
	public void YesAction()
	{
		State = FeedbackState.Done;
		CloseWindow();
		//Открваем ссылку
		Application.OpenURL(FEEDBACK_URL);
	}
	
	/// <summary>
	/// Нажали нет на диалоге оценки
	/// не будем открывать магазин
	/// </summary>
	public void NoAction()
	{
		State = FeedbackState.Done;
		CloseWindow();
	}
	
	/// <summary>
	/// Нажали позже на диалоге оценки
	/// будем ждать пока не прийдет время показывать диалог
	/// </summary>
	public void LaterAction()
	{
		State = FeedbackState.Later;
		// Adds one day to Singleton.CurrentDateTime, but NeedShowFeedbackWindow compares the
		// result against System.DateTime.Now.
		Singleton.Instance.gameDataManager.feedbackLater = Singleton.CurrentDateTime.AddDays(1);
		CloseWindow();
	}

	/// <summary>
	/// Нажимаем кнопку со звездой
	/// </summary>
	/// <param name="_rate">Рейтинг</param>
	public void PressStar(int _rate)
	{
		// Stars are only ever turned gold here and never reset to gray, and every star button is
		// then disabled, so a rating can be chosen only once per showing of the window.
		if (_rate >= 1) starImage_1.sprite = goldStarSprite;
		if (_rate >= 2) starImage_2.sprite = goldStarSprite;
		if (_rate >= 3) starImage_3.sprite = goldStarSprite;
		if (_rate >= 4) starImage_4.sprite = goldStarSprite;
		if (_rate >= 5) starImage_5.sprite = goldStarSprite;

		starButton_1.interactable = false;
		starButton_2.interactable = false;
		starButton_3.interactable = false;
		starButton_4.interactable = false;
		starButton_5.interactable = false;

		// A rating of 4 or 5 offers the store, and anything lower only offers to close.
		if (_rate >= GOOD_RATE) 
		{
			questionText.text = string.Format(LangManager.Translate("LBLY0281"), DonateManager.StoreName());
			yesButton.gameObject.SetActive(true);
		}
		else
		{
			questionText.text = LangManager.Translate("LBLY0283");
			noButton.gameObject.SetActive(true);
		}

		//Пишем событие в аналитику
		AnalyticsController.Instance.FeedbackGameEvent(_rate);

	}

}
