/*
 * Drives the factory panel window: it fills the status block and three direction tiles each time
 * the window opens, then asks the rating manager for fresh rating values. Incoming ratings arrive
 * through the static RefreshRatings, which stores each value and its change in the shared game
 * data manager and then pushes both to the FactoryStatusController. A canvas scaler is switched
 * between width and height matching once, at Start, from the screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public class FactoryPanelWindowController : WindowController {
	/// <summary>
	/// Sentinel passed for any rating that should be left untouched; InitRatingValues skips the
	/// matching field when it sees this value.
	/// </summary>
	public const int RATING_NOT_REFRESH_VIEW_VALUE = int.MinValue;
	public const float WINDOW_SCALE_SCREEN_FACTOR = 1.8f;

	public CanvasScaler canvasScaler;

	public FactoryStatusController factoryStatusController;
	public FactoryDirectionTileController fameDierectionTileController;
	public FactoryDirectionTileController technologyDierectionTileController;
	public FactoryDirectionTileController emplDierectionTileController;

	//icons
	public Sprite InternetAdvertSprite;
	public Sprite OutsideAdvertSprite;
	public Sprite TVAdvertSprite;
	public Sprite ExhibitionAdvertSprite;
	public Sprite MechanickTechnologySprite;
	public Sprite ElectronicTechnologySprite;
	public Sprite SoftwareTechnologySprite;
	public Sprite NanoTechnologySprite;
	public Sprite MedicalPolicySprite;
	public Sprite SportEventSprite;
	public Sprite CreativeEventSprite;
	public Sprite CorporateEventSprite;

	static private FactoryPanelWindowController instance;

	public FactoryPanelWindowController () {
	}

	/// <summary>
	/// Lazily finds the window among all loaded objects, inactive ones included; if none exists,
	/// indexing the empty array throws.
	/// </summary>
	public static FactoryPanelWindowController Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<FactoryPanelWindowController>() [0];
			}
			return instance;
		}
	}

	protected override void Start() {
		base.Start();
		//set window scale
		if (canvasScaler) {
			// Matches height (1) when the factor from CamController is at least 1.8, otherwise
			// width (0); for example a factor of 2.0 gives 1 and 1.5 gives 0.
			if (CamController.CalcHeightWidthFactor() >= WINDOW_SCALE_SCREEN_FACTOR) { //1.8
				canvasScaler.matchWidthOrHeight = 1f;
			}
			else {
				canvasScaler.matchWidthOrHeight = 0f;
			}
		}
	}

	public void InitView() {
		factoryStatusController.InitView();
		// Progress on all three tiles is reset before any of them rebuilds its view.
		fameDierectionTileController.ResetProgress();
		technologyDierectionTileController.ResetProgress();
		emplDierectionTileController.ResetProgress();
		fameDierectionTileController.InitView();
		technologyDierectionTileController.InitView();
		emplDierectionTileController.InitView();
	}

	protected override void ShowWindow(int _activeTabNum = 0) {
		// Views are rebuilt before the base call shows the window, and the rating request is sent
		// only after the window is open.
		InitView();
		base.ShowWindow(_activeTabNum);
		RatingManager.Instance.RunGetPlayerRatingValues();
	}

	public void Show() {
		InitPlayerName();
		ShowWindow();
		InfoPanelController.Instance().PlayerStatusTextAnimationEnable(false);
	}

	public void ShowFromMainEngineerWindow() {
		MainEngineerMessageWindowController.Instance.CloseIfActive();
		Show();
	}

	/// <summary>
	/// Static entry point for rating results; the call is forwarded only when Instance yields a
	/// live panel, and _refreshName also reloads the player name.
	/// </summary>
	public static void RefreshRatings(int _efficiency, int _profitGold, int _profitRub, bool _refreshName = false) {
		if (Instance) {
			Instance.DoRefreshRatings(_efficiency, _profitGold, _profitRub, _refreshName);
		}
	}

	protected void InitPlayerName() {
		if (factoryStatusController) factoryStatusController.InitPlayerName();
	}

	protected void DoRefreshRatings(int _efficiency, int _profitGold, int _profitRub, bool _refreshName = false) {
		if (_refreshName) {
			InitPlayerName();
		}
		InitRatingValues(_efficiency, _profitGold, _profitRub);
	}
	
	/// <summary>
	/// For each rating not equal to the sentinel, stores the previous value minus the new one as
	/// its diff, then the new value. Example: stored efficiency 120 and new 100 give a diff of 20;
	/// a stored value of 0 counts as no earlier rating and gives a diff of 0. All three current
	/// values and diffs, skipped ones included, are then sent to the status controller.
	/// </summary>
	protected void InitRatingValues(int _efficiency, int _profitGold, int _profitRub) {
		if (_efficiency != RATING_NOT_REFRESH_VIEW_VALUE) {
			int difenence = Singleton.Instance.gameDataManager.efficiencyRatingValue - _efficiency;
			if (Singleton.Instance.gameDataManager.efficiencyRatingValue == 0) {
				difenence = 0;
			}
			Singleton.Instance.gameDataManager.efficiencyRatingDiff = difenence;
			Singleton.Instance.gameDataManager.efficiencyRatingValue = _efficiency;
		}
		if (_profitGold != RATING_NOT_REFRESH_VIEW_VALUE) {
			int difenence = Singleton.Instance.gameDataManager.profitGoldRatingValue - _profitGold;
			if (Singleton.Instance.gameDataManager.profitGoldRatingValue == 0) {
				difenence = 0;
			}
			Singleton.Instance.gameDataManager.profitGoldRatingDiff = difenence;
			Singleton.Instance.gameDataManager.profitGoldRatingValue = _profitGold;
		}
		if (_profitRub != RATING_NOT_REFRESH_VIEW_VALUE) {
			int difenence = Singleton.Instance.gameDataManager.profitRubRatingValue - _profitRub;
			if (Singleton.Instance.gameDataManager.profitRubRatingValue == 0) {
				difenence = 0;
			}
			Singleton.Instance.gameDataManager.profitRubRatingDiff = difenence;
			Singleton.Instance.gameDataManager.profitRubRatingValue = _profitRub;
		}
		if (factoryStatusController) {
			factoryStatusController.InitRatingValues(Singleton.Instance.gameDataManager.efficiencyRatingValue, Singleton.Instance.gameDataManager.profitGoldRatingValue, Singleton.Instance.gameDataManager.profitRubRatingValue);
			factoryStatusController.InitRatingDifferents(Singleton.Instance.gameDataManager.efficiencyRatingDiff, Singleton.Instance.gameDataManager.profitGoldRatingDiff, Singleton.Instance.gameDataManager.profitRubRatingDiff);
		}
	}

	/// <summary>
	/// Redraws from the values already stored in the game data manager without changing them.
	/// </summary>
	public void InitRatingCurrentValues() {
		if (factoryStatusController) { 
			factoryStatusController.InitRatingCurrentValues();
		}
	}

	public void ClearRatingValues() {
		if (factoryStatusController) { 
			factoryStatusController.ClearRatingValues();
		}
	}
}
