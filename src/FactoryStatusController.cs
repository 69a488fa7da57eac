/*
 * Renders the player block of the factory panel: status icon, status text and level stars, profit
 * figures for today and yesterday, the rating name and flag, and three ratings with their signed
 * changes. Update calls InitViewDynamicControls every frame, so the profit texts and status text
 * follow the factory stats manager without explicit refreshes. Rating values come in from
 * FactoryPanelWindowController, either as new numbers or, through InitRatingCurrentValues, from
 * those stored in the game data manager; a ban shows dashes instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using System;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public class FactoryStatusController : MonoBehaviour {
	public Color colorRed = Color.red;
	public Color colorGreen = Color.green;

	public Image statusIcon;
	public Text statusText;
	public Image star_1;
	public Image star_2;
	public Image star_3;
	public Image star_4;
	public Image star_5;
	public Image star_6;
	public Image star_7;
	public Image star_8;
	public Image star_9;
	public Image star_10;
	public Text rubTextYesterday;
	public Text goldTextYesterday;
	public Text rubTextToday;
	public Text goldTextToday;

	public Text playerNameText;
	public Image flagImage;
	public Text efficiencyRatingText;
	public Text profitGoldRatingText;
	public Text profitRubRatingText;

	public Text efficiencyRatingDifferentText;
	public Text profitGoldRatingDifferentText;
	public Text profitRubRatingDifferentText;

	public Button ratingButton;
	public RectTransform editButtonRectTransform;
	/// <summary>
	/// Edit button x positions: the right one is used when a flag is shown, the left one when it is
	/// not.
	/// </summary>
	public int editButtonLeftXPos = 10;
	public int editButtonRightXPos = 60;

	/// <summary>
	/// ChangeCounter of LangManager recorded when the cached description was built.
	/// </summary>
	protected int langChangeNum;
	protected PlayerStatusDescription playerStatusDescription;

	/// <summary>
	/// Returns a cached description, rebuilt whenever none exists yet, the player's current status
	/// differs from the cached one, or the language counter has moved, so the texts follow language
	/// switches.
	/// </summary>
	public PlayerStatusDescription PlayerStatusDescription {
		get {
			if ((playerStatusDescription == null) 
			    || (playerStatusDescription.StatusType != PlayerStatusManager.Instance.CurrentStatus)
			    || (langChangeNum != LangManager.Instance.ChangeCounter)) {
				playerStatusDescription = new PlayerStatusDescription(PlayerStatusManager.Instance.CurrentStatus);
				langChangeNum = LangManager.Instance.ChangeCounter;
			}
			return playerStatusDescription;
		}
	}

	/// <summary>
	/// Runs every frame from Update; each text is written only when the new string differs from the
	/// one shown.
	/// </summary>
	public void InitViewDynamicControls() {
		InitStatusTxt();
		string rateStr = Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRubStr;
		if (rubTextToday.text != rateStr) { rubTextToday.text = rateStr; }
		rateStr = Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGoldStr;
		if (goldTextToday.text != rateStr) { goldTextToday.text = rateStr; }

		rateStr = Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRubYesterdayStr;
		if (rubTextYesterday.text != rateStr) { rubTextYesterday.text = rateStr; }
		rateStr = Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGoldYesterdayStr;
		if (goldTextYesterday.text != rateStr) { goldTextYesterday.text = rateStr; }
	}

	public void InitStatusTxt() {
		string statusTxt = PlayerStatusDescription.tileTxt;
		if (statusText.text != statusTxt) { statusText.text = statusTxt; }
	}

	public void InitView() {
		statusIcon.sprite = PlayerStatusDescription.LoadShopIconSprite(PlayerStatusDescription.FullIconFileName());
		InitStarIcons();
		InitViewDynamicControls();
	}

	/// <summary>
	/// Shows one to three stars from the level modulo 3: level 7 gives 1 (one star), level 8 gives
	/// 2 (two stars), level 9 gives 0 (three stars). Nothing changes when the game data manager is
	/// missing.
	/// </summary>
	public void InitStarIcons() {
		int statusNum = (int) PlayerStatusDescription.StatusType;
		if (Singleton.Instance.IsGameDataManagerNotNull()) {
			int lvlMod3 = Singleton.Instance.gameDataManager.playerState.Lvl % 3;
			star_1.gameObject.SetActive(true);
			star_2.gameObject.SetActive((lvlMod3 == 0) || (lvlMod3 == 2));
			star_3.gameObject.SetActive(lvlMod3 == 0);
		}
	}

	public void InitPlayerName() {
		string playerNameStr = SettingManager.RatingName;
		// A null or empty rating name falls back to a translated label.
		if (String.IsNullOrEmpty(playerNameStr)) {
			playerNameStr = LangManager.Translate("LBLX0162");
		}
		playerNameText.text = playerNameStr;
		Sprite flagSprite = RatingManager.Instance.GetFlagSprite(SettingManager.RatingCountry);
		flagImage.sprite = flagSprite;
		flagImage.gameObject.SetActive(flagSprite != null);

		// Keeps the y position and places the edit button at the right x when a flag sprite was
		// found, else at the left x (60 or 10 with the defaults).
		editButtonRectTransform.anchoredPosition = new Vector2(flagImage.gameObject.activeSelf ? editButtonRightXPos : editButtonLeftXPos, editButtonRectTransform.anchoredPosition.y);
	}

	public void InitRatingValues(int _efficiency, int _profitGold, int _profitRub) {
		efficiencyRatingText.text = Singleton.Int2Str(_efficiency);
		profitGoldRatingText.text = Singleton.Int2Str(_profitGold);
		profitRubRatingText.text = Singleton.Int2Str(_profitRub);
	}

	/// <summary>
	/// Each diff gets a leading plus only when positive, is coloured through GetDifferentColor, and
	/// is hidden when it is zero.
	/// </summary>
	public void InitRatingDifferents(int _efficiencyDiff, int _profitGoldDiff, int _profitRubDiff) {
		efficiencyRatingDifferentText.text = string.Format("({0}{1})", _efficiencyDiff > 0 ? "+" : string.Empty, Singleton.Int2Str(_efficiencyDiff));
		profitGoldRatingDifferentText.text = string.Format("({0}{1})", _profitGoldDiff > 0 ? "+" : string.Empty, Singleton.Int2Str(_profitGoldDiff));
		profitRubRatingDifferentText.text = string.Format("({0}{1})", _profitRubDiff > 0 ? "+" : string.Empty, Singleton.Int2Str(_profitRubDiff));

		efficiencyRatingDifferentText.color = GetDifferentColor(_efficiencyDiff);
		profitGoldRatingDifferentText.color = GetDifferentColor(_profitGoldDiff);
		profitRubRatingDifferentText.color = GetDifferentColor(_profitRubDiff);

		efficiencyRatingDifferentText.gameObject.SetActive(_efficiencyDiff != 0);
		profitGoldRatingDifferentText.gameObject.SetActive(_profitGoldDiff != 0);
		profitRubRatingDifferentText.gameObject.SetActive(_profitRubDiff != 0);
	}

	public void ClearRatingValues() {
		efficiencyRatingText.text = "-";
		profitGoldRatingText.text = "-";
		profitRubRatingText.text = "-";

		efficiencyRatingDifferentText.gameObject.SetActive(false);
		profitGoldRatingDifferentText.gameObject.SetActive(false);
		profitRubRatingDifferentText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Red below zero, green above, white for zero.
	/// </summary>
	protected Color GetDifferentColor(int _value) {
		Color result = Color.white;
		if (_value < 0) {
			result = colorRed;
		}
		else if (_value > 0) {
			result = colorGreen;
		}
		return result;
	}

	/// <summary>
	/// A ban from either manager shows dashes; otherwise stored values are drawn only when the
	/// stored efficiency is above 0, and at 0 or below the view is left as it was.
	/// </summary>
	public void InitRatingCurrentValues() {
		if (FraudManager.IsPlayerBanned || RatingManager.IsPlayerBanned) {
			ClearRatingValues();
		}
		else if (Singleton.Instance.gameDataManager.efficiencyRatingValue > 0) {
			InitRatingValues(Singleton.Instance.gameDataManager.efficiencyRatingValue, Singleton.Instance.gameDataManager.profitGoldRatingValue, Singleton.Instance.gameDataManager.profitRubRatingValue);
			InitRatingDifferents(Singleton.Instance.gameDataManager.efficiencyRatingDiff, Singleton.Instance.gameDataManager.profitGoldRatingDiff, Singleton.Instance.gameDataManager.profitRubRatingDiff);
		}
	}

	protected void Update() {
		InitViewDynamicControls();
	}
}
