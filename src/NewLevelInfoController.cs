/*
 * Shows the level-up window for the player's current level and credits its reward when the window
 * closes. ShowLevelInfo works out the reward amount and currency. It collects the items unlocked
 * at this level, which decides between the small and big window, and fills a horizontal scroll
 * with those items. A rewarded advert can double the reward once per showing, and Update keeps the
 * double-reward buttons in step with advert readiness. CloseWindow pays the reward stored at that
 * moment and then activates tutorial targets for some levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewLevelInfoController : WindowController {
	public GameObject smallWindow;
	public GameObject bigWindow;
	public Text lvlText;
	public Text rewardSmallWindow;
	public Text rewardBigWindow;
	public Button addButtonX2SmallWindow;
	public Button addButtonX2BigWindow;
	public WindowContentScrollHController scrollHController;
	public AudioSource audioSource;
	public Color rewardTextColorRub;
	public Color rewardTextColorGold;
	public EveryDayRewardAddButton everyDayRewardAddButton_1;
	public EveryDayRewardAddButton everyDayRewardAddButton_2;

	protected Singleton.Currency currentRewardCurrency;
	protected bool advertIsShown = false;
	
	protected string currentRewardStr;
	/// <summary>
	/// The reward is kept only as an encrypted string, so every read decrypts it and casts it back
	/// to int.
	/// </summary>
	protected int CurrentReward {
		get { return (int)PlayerState.Decrypt(currentRewardStr); }
		set { currentRewardStr = PlayerState.Encrypt(value); }
	}

	protected List<ItemDescription> currentItemList = new List<ItemDescription> ();

	private static NewLevelInfoController instance;

	public static NewLevelInfoController Instance {	
		get {
			if (instance == null) {
				// FindObjectsOfTypeAll also returns inactive objects, so a hidden window is found;
				// with none in the scene, index 0 throws, and the first result is cached.
				instance = Resources.FindObjectsOfTypeAll<NewLevelInfoController> () [0];
			}

			return instance; 
		}
	}

	public static int CurrentLvl {
		get {
			return Singleton.Instance.gameDataManager.playerState.Lvl;
		}
	}

	protected bool IsBigWindow () {
		return currentItemList.Count > 0;
	}

	/// <summary>
	/// A level-up target for the current level supplies the reward directly; otherwise it is level
	/// * k * 1000, e.g. level 12 gives k 0.6 and 7200, and level 3 or 40 falls to the else branch
	/// with k 1.0.
	/// </summary>
	public int GetReward4Lvl () {
		int reward = 0;
		if (Singleton.Instance.gameDataManager.playersTargetList.Exists (x => x.IsLvlUpTarget () && x.LvlUpNum () == CurrentLvl)) {
			reward = Singleton.Instance.gameDataManager.playersTargetList.Find (x => x.IsLvlUpTarget () && x.LvlUpNum () == CurrentLvl).ProfitValue ();
		} else {
			float k = 0.5f;
			if (CurrentLvl >= 6 && CurrentLvl <= 10) {
				k = 0.5f;
			} else if (CurrentLvl >= 11 && CurrentLvl <= 15) {
				k = 0.6f;
			} else if (CurrentLvl >= 16 && CurrentLvl <= 20) {
				k = 0.7f;
			} else if (CurrentLvl >= 21 && CurrentLvl <= 25) {
				k = 0.8f;
			} else if (CurrentLvl >= 26 && CurrentLvl <= 30) {
				k = 0.9f;
			} else {
				k = 1.0f;
			}

			reward = (int)(CurrentLvl * k * 1000);
		}

		return reward;
	}
	
	/// <summary>
	/// Gold is chosen only when a matching level-up target pays in gold; everything else, including
	/// no target, pays RUB.
	/// </summary>
	public Singleton.Currency GetRewardCurrency () {
		Singleton.Currency rewardCurrency = Singleton.Currency.RUB;
		if (Singleton.Instance.gameDataManager.playersTargetList.Exists (x => x.IsLvlUpTarget () && x.LvlUpNum () == CurrentLvl)) {
			if (Singleton.Instance.gameDataManager.playersTargetList.Find (x => x.IsLvlUpTarget () && x.LvlUpNum () == CurrentLvl).profitType == PlayersTargetState.ProfitType.Gold) {
				rewardCurrency = Singleton.Currency.Gold;
			}
		}
		
		return rewardCurrency;
	}

	protected void InitRewardText () {
		// Both windows show the same text, so whichever one is active is correct.
		rewardSmallWindow.text = string.Format ("+{0} {1}", Singleton.Int2Str (CurrentReward), currentRewardCurrency.ToDescription ()); 
		rewardBigWindow.text = rewardSmallWindow.text; 

		rewardSmallWindow.color = (currentRewardCurrency == Singleton.Currency.Gold ? rewardTextColorGold : rewardTextColorRub);
		rewardBigWindow.color = (currentRewardCurrency == Singleton.Currency.Gold ? rewardTextColorGold : rewardTextColorRub);
	}

	protected void InitCurrentItemList () {
		currentItemList = new List<ItemDescription> ();
		// Only items flagged for this window and unlocked exactly at the current level are kept,
		// replacing the previous level's list.
		foreach (ItemDescription item in AllItemsRepository.Instance.itemList.FindAll (x=> x.ShowInLvlInfoWindow() && x.playerLvl == CurrentLvl)) {
			currentItemList.Add (item);
		}

		SortCurrentItemList ();
	}

	protected bool AdvertButtonIsVisible () {
		// The button disappears once the reward has been doubled, so an advert can double it at
		// most once per showing.
		return !advertIsShown && AdvertManager.Instance.AdvertIsReady ();
	}

	protected void InitAddButtons (bool _value) {
		addButtonX2SmallWindow.gameObject.SetActive (_value);
		addButtonX2BigWindow.gameObject.SetActive (_value);
	}

	public void ShowLevelInfo () {
		// Reward and currency must be set before InitRewardText, and the item list before
		// IsBigWindow, since both read these values.
		CurrentReward = GetReward4Lvl ();
		currentRewardCurrency = GetRewardCurrency ();
		advertIsShown = false;

		InitCurrentItemList ();
		InitRewardText ();

		lvlText.text = Singleton.Int2Str (CurrentLvl);

		bool isBigWindow = IsBigWindow ();
		bigWindow.SetActive (isBigWindow);
		smallWindow.SetActive (!isBigWindow);
		
		InitAddButtons (AdvertButtonIsVisible ());

		var itemListForShow = new WindowTileListScroll();
		// A fresh scroll content with needReinit set makes the scroll rebuild its tiles for this
		// level's items.
		itemListForShow.InitFromList<ItemDescription>(currentItemList);

		var tabContentForshow = new WindowTabContentScrollH();
		tabContentForshow.scrollItemList = itemListForShow;
		tabContentForshow.itemPrefabType = ItemDescription.ItemPrefabType.NewLvlInfo;
		tabContentForshow.ScaleTileBigScreen = 1.0f;
		tabContentForshow.ScaleTileSmallScreen = 1.0f;
		tabContentForshow.needReinit = true;

		scrollHController.allowBigScreenView = false;
		scrollHController.Init(this, tabContentForshow); // WindowController тут не важен

		if (everyDayRewardAddButton_1) {
			everyDayRewardAddButton_1.Restart ();
		}
		if (everyDayRewardAddButton_2) {
			everyDayRewardAddButton_2.Restart ();
		}

		ShowWindow (0);

		PlaySound ();
	}

	protected override void Update () {
		base.Update ();

		bool canShowAdvertButton = AdvertButtonIsVisible ();
		// The big window's button stands for both buttons' state, so they are toggled only when
		// advert availability changes.
		if (addButtonX2BigWindow.gameObject.activeSelf != canShowAdvertButton) {
			InitAddButtons (canShowAdvertButton);
		}
	}

	public void OkOnClick () {
		CloseWindow ();
	}
	
	public void ShowAdvert () {
		AdvertManager.Instance.ShowRewardedAdvert (RewardAdvert);
	}

	public void RewardAdvert (UnityEngine.Advertisements.ShowResult _result) {
		switch (_result) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown RUB."); 

			if (!advertIsShown) {
				// A finished advert doubles the stored reward, e.g. 7200 becomes 14400; skipped or
				// failed adverts only show a message and leave it unchanged.
				CurrentReward = CurrentReward * 2;
				InitRewardText ();

				advertIsShown = true;
				
				InfoActionDialogController.Instance ().ShowMessage (LangManager.Translate ("LBLY0650"));
			}
			
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.LogWarning ("The ad was skipped before reaching the end RUB.");
			InfoActionDialogController.Instance ().ShowMessage (LangManager.Translate ("LBLY0637"));
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown RUB.");
			InfoActionDialogController.Instance ().ShowMessage (LangManager.Translate ("LBLY0448"));
			break;
		}
	}

	public override void CloseWindow ()
	{
		base.CloseWindow ();

		// The amount credited is the reward as it stands on close, including any doubling.
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans (currentRewardCurrency, CurrentReward, 0, true);

		PlayersTargetHintManager.ShowHint (PlayersTargetHintManager.HintType.ResearchesIsAivailable);

		// обновим подсказку невыполненных целей, если это необходимо
		if (Singleton.Instance.gameDataManager != null && Singleton.Instance.gameDataManager.playerState.Lvl == 2) {
			PlayersTargetState.ActivateTarget (PlayersTargetState.TargetType.EduFactoryEmpls);
		}

		// The flag is true only while the level 3, 4 and 6 targets are being activated, and is
		// cleared afterwards.
		Singleton.isCloseNewLvlWindow = true;
		if (Singleton.Instance.IsGameDataManagerNotNull ()) {
			if (Singleton.Instance.gameDataManager.playerState.Lvl == 3) {
				PlayersTargetState.ActivateTarget (PlayersTargetState.TargetType.EduMachineImprove);
			}	
			if (Singleton.Instance.gameDataManager.playerState.Lvl == 4) {
				PlayersTargetState.ActivateTarget (PlayersTargetState.TargetType.EduPremiumResearch);
			}

			if (Singleton.Instance.gameDataManager.playerState.Lvl == 6) {
				PlayersTargetState.ActivateTarget (PlayersTargetState.TargetType.HowToBuildWorkshop);
			}
		}

		Singleton.isCloseNewLvlWindow = false;
	}

	public void PlaySound () {
		if (SettingManager.Instance.PlayOtherSounds) {
			audioSource.Play ();
		}
	}

	protected void SortCurrentItemList () {
		// Items are sorted ascending by SortNum; List.Sort is not stable, so items with equal
		// SortNum may come out in any order.
		currentItemList.Sort ((_a, _b) => {
			if (_a.SortNum () == _b.SortNum ()) {
				return 0;
			} else if (_a.SortNum () < _b.SortNum ()) {
				return -1;
			} else {
				return 1;
			}
		});	
	}
}
