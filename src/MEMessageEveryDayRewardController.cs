/*
 * Daily reward window. Show fills five day slots and the current reward amount from the
 * everyDayRewardState held on Singleton.Instance.gameDataManager, then opens the window. Closing
 * the window pays the reward. Each slot's colours and icon depend on whether its level is active
 * and on its reward currency. A rewarded-advert button stays visible while no advert reward has
 * been granted in the current showing and the device has network access; a finished advert adds
 * Gold once per showing.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class MEMessageEveryDayRewardController : WindowController
{

	public Text rewardCurrentAmountText;

	public Text rewardDayText_1;
	public Text rewardDayText_2;
	public Text rewardDayText_3;
	public Text rewardDayText_4;
	public Text rewardDayText_5;

	public Text rewardAmountText_1;
	public Text rewardAmountText_2;
	public Text rewardAmountText_3;
	public Text rewardAmountText_4;
	public Text rewardAmountText_5;

	public Image rewardIconDay_1;
	public Image rewardIconDay_2;
	public Image rewardIconDay_3;
	public Image rewardIconDay_4;
	public Image rewardIconDay_5;

	public Color enabledRubTextColor;

	public Color enabledGoldTextColor;

	public Color disabledTextColor;

	public Color dayNumTextColor;

	public Sprite rewardIconEnabled;

	public Sprite rewardIconDisabled;

	public Image rewardAdvertImage;

	public Text rewardAdvertValueText;

	public EveryDayRewardAddButton everyDayRewardAddButton;

	protected bool advertIsShown;

	private static MEMessageEveryDayRewardController instance;

	public static MEMessageEveryDayRewardController Instance { 
		get {
			if (!instance) {
				// FindObjectsOfTypeAll also returns inactive objects, so the window is found while
				// hidden. This throws if no instance exists, and the first match is cached until
				// it is destroyed.
				instance = Resources.FindObjectsOfTypeAll<MEMessageEveryDayRewardController> () [0];
			}
			return instance;
		} 
	}

	protected Color GetDayNumTextColor(EveryDayRewardState.RewardLvl _rewardLvl){
		// Active levels use dayNumTextColor; inactive ones are greyed with disabledTextColor.
		Color _color = dayNumTextColor;
		if(!Singleton.Instance.gameDataManager.everyDayRewardState.IsActiveLvl(_rewardLvl)){
			_color = disabledTextColor;
		}
		return _color;
	}

	protected Sprite GetRewardIconSprite(EveryDayRewardState.RewardLvl _rewardLvl){
		Sprite _sprite = rewardIconEnabled;
		if(!Singleton.Instance.gameDataManager.everyDayRewardState.IsActiveLvl(_rewardLvl)){
			_sprite = rewardIconDisabled;
		}
		return _sprite;
	}

	protected Color GetRewardValueTextColor(EveryDayRewardState.RewardLvl _rewardLvl){
		// The white start value is always replaced. Active levels are coloured by currency (Gold
		// or RUB), and inactive levels get disabledTextColor.
		Color _color = UnityEngine.Color.white;
		if(Singleton.Instance.gameDataManager.everyDayRewardState.IsActiveLvl(_rewardLvl)){
			if (Singleton.Instance.gameDataManager.everyDayRewardState.GetRewardCurrency (_rewardLvl) == Singleton.Currency.Gold) {
				_color = enabledGoldTextColor;
			} else {
				_color = enabledRubTextColor;
			}
		}else{
			_color = disabledTextColor;
		}
		return _color;
	}
	
	protected void InitDayWindowControls(Text _dayNumText, Text _rewardValueText, Image _rewardIcon, EveryDayRewardState.RewardLvl _rewardLvl){
		_dayNumText.color =  GetDayNumTextColor (_rewardLvl);

		_rewardIcon.sprite = GetRewardIconSprite(_rewardLvl);

		_rewardValueText.color = GetRewardValueTextColor (_rewardLvl);
		// The amount text is built from the level's currency and value.
		_rewardValueText.text = UIManager.BuildCurrencyStr(Singleton.Instance.gameDataManager.everyDayRewardState.GetRewardCurrency (_rewardLvl), Singleton.Instance.gameDataManager.everyDayRewardState.GetRewardValueByLvl(_rewardLvl), false);
	}


	protected void InitView ()
	{
		// Resetting here lets every Show grant one more advert reward.
		advertIsShown = false;

		InitRewardText();

		rewardCurrentAmountText.text = UIManager.BuildCurrencyStr(Singleton.Instance.gameDataManager.everyDayRewardState.GetRewardCurrency (), Singleton.Instance.gameDataManager.everyDayRewardState.GetCurrentRewardValue (), true);

		// The current amount is coloured by the current reward level, with the same rules as the
		// day slots.
		rewardCurrentAmountText.color = GetRewardValueTextColor(Singleton.Instance.gameDataManager.everyDayRewardState.CurrentRewardLvl);

		InitDayWindowControls (rewardDayText_1, rewardAmountText_1, rewardIconDay_1, EveryDayRewardState.RewardLvl.Lvl_1);

		InitDayWindowControls (rewardDayText_2, rewardAmountText_2, rewardIconDay_2, EveryDayRewardState.RewardLvl.Lvl_2);

		InitDayWindowControls (rewardDayText_3, rewardAmountText_3, rewardIconDay_3, EveryDayRewardState.RewardLvl.Lvl_3);

		InitDayWindowControls (rewardDayText_4, rewardAmountText_4, rewardIconDay_4, EveryDayRewardState.RewardLvl.Lvl_4);

		InitDayWindowControls (rewardDayText_5, rewardAmountText_5, rewardIconDay_5, EveryDayRewardState.RewardLvl.Lvl_5);

		everyDayRewardAddButton.Restart ();
	}

	public override void CloseWindow ()
	{
		base.CloseWindow ();

		// PayReward runs after the base close, on every close that goes through this override.
		Singleton.Instance.gameDataManager.everyDayRewardState.PayReward ();
	}

	public void Show ()
	{
		InitView ();
		ShowWindow();
	}

	/// <summary>
	/// Always returns 1, so an advert pays 1 Gold and the label reads "+1".
	/// </summary>
	public int GetReward4Lvl(){
		int _reward = 1;
		return _reward;
	}

	protected void InitRewardText(){
		rewardAdvertValueText.text = String.Format("+{0}", GetReward4Lvl());
	}

	protected bool AdvertButtonIsVisible(){
		// Visible only before an advert reward in this showing and while some network is
		// reachable.
		return (!advertIsShown && Application.internetReachability != NetworkReachability.NotReachable);
	}

	protected override void Update ()
	{
		base.Update ();

		bool _isVisible = AdvertButtonIsVisible();
		// Checked every frame, but SetActive is called only when the visibility changes.
		if(rewardAdvertImage.gameObject.activeSelf != _isVisible){
			rewardAdvertImage.gameObject.SetActive(_isVisible);
		}

	}

	public void ShowAdvert () {
		// If no advert is ready, nothing happens and no message is shown.
		if (AdvertManager.Instance.AdvertIsReady()) {
			AdvertManager.Instance.ShowRewardedAdvert (RewardAdvert);
		} 
	}

	public void RewardAdvert(ShowResult _result)
	{
		switch (_result){
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown Gold.");

			// This guard stops a second finished advert in the same showing from paying again.
			if(!advertIsShown){
				Singleton.Instance.gameDataManager.playerState.CommitBuyTrans (Singleton.Currency.Gold, GetReward4Lvl (), 0, true);

				advertIsShown = true;
				InfoActionDialogController.Instance ().ShowMessage (String.Format(LangManager.Translate("LBLY0649"), GetReward4Lvl (), LangManager.Translate("LBLY0641")));
			}
			break;
		// Skipped and failed adverts only show a message. advertIsShown stays false, so the button
		// remains available.
		case ShowResult.Skipped:
			Debug.LogWarning ("The ad was skipped before reaching the end RUB.");
			InfoActionDialogController.Instance ().ShowMessage (LangManager.Translate ("LBLY0637"));
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown RUB.");
			InfoActionDialogController.Instance ().ShowMessage (LangManager.Translate ("LBLY0448"));
			break;
		}
	}
}
