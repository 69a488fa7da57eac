/*
 * Runs the donation window: it watches the in-app store connection, fills in purchase button
 * titles once the store connects, and offers rewarded adverts that pay RUB or Gold up to a daily,
 * level-based limit. Update drives three separate timers: a store timeout that shows one
 * not-responding message per opening, a one-time pass over IAP button titles, and a refresh of the
 * advert buttons about every second. Pressing an advert button sets adButtonPressedToShow, which
 * keeps both advert buttons disabled until the advert callback, ProcessTimer or ResetAdvertButtons
 * clears it. The daily view counters are kept in gameDataManager.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class DonateWindowController : WindowController
{
    /// <summary>
    /// Seconds Update waits for the store to connect before it shows the not-responding message;
    /// the count restarts with each opening of the window.
    /// </summary>
    public float timeOutConnect = 15f;
    public const float ADVERT_BUTTONS_UPDATE_DELEY = 1f;
    public Button advertRubButton_400;
    public Button advertGoldButton_1;
    public Text rewardedAdvertDayCounterRub;
    public Text rewardedAdvertDayCounterGold;
    public Text rewardAdvertValueRubText;
    public Text rewardAdvertValueGoldText;
    public const string REWARDED_ADVERT_NAME = "rewardedVideo";
    public const int REWARD_VALUE_GOLD_ADVERT = 1;
    public ButtonInteractionIniter buttonInterIniterAdvertRub;
    public ButtonInteractionIniter buttonInterIniterAdvertGold;
    public GameObject advertLoaderRub;
    public GameObject advertLoaderGold;
    protected float timeOutCounter;
    /// <summary>
    /// Limits the timeout message to one showing until ResetTimeOut runs again, because the counter
    /// stays above the limit on every later frame.
    /// </summary>
    protected bool messageIsShown;
    protected float advertButtonsUpdateDeleyCounter;
    protected bool donateButtonTitlesInited;
    /// <summary>
    /// Set while a requested advert has not reported back. It forces both advert buttons to be
    /// non-interactable, so a second press cannot start another advert.
    /// </summary>
    protected bool adButtonPressedToShow;
    /// <summary>
    /// Counts ProcessTimer calls, not seconds, while a press is pending.
    /// </summary>
    protected float pressedToShowDelayCoutner;
    public const float PRESSED_TO_SHOW_DELAYE_MAX = 20f;
    private static DonateWindowController instance;

    public static DonateWindowController Instance
    {
        get
        {
            // Cached lookup that also finds the window while it is inactive.
            if (!(bool)instance)
            {
                instance = Resources.FindObjectsOfTypeAll<DonateWindowController>()[0];
                if (!(bool)instance)
                    Debug.LogError("DonateWindowController не найден");
            }
            return instance;
        }
    }

    public void ShowDonateWindow()
    {
        // Opens on the first tab and marks the free-coins player target as done.
        this.ShowWindow(0);
        PlayersTargetState_GetFreeCoins.DoDone();
    }

    public void DonateCopmlete(Product _product)
    {
        DonateManager.Instance.CompleteDonate(_product, false);
    }

    public void DonateFailed(Product _product, PurchaseFailureReason _reasone)
    {
        DonateManager.Instance.DonateFailed(_product, _reasone);
    }

    protected void ResetTimeOut()
    {
        this.timeOutCounter = 0.0f;
        this.messageIsShown = false;
    }

    protected override void Start()
    {
        base.Start();
        this.ResetTimeOut();
    }

    /// <summary>
    /// Each opening restarts the store timeout. The interaction initers are first synced to the
    /// buttons' current state, because EnableAdvertButtons updates them only when interactable
    /// changes.
    /// </summary>
    private void OnEnable()
    {
        this.ResetTimeOut();
        this.buttonInterIniterAdvertRub.UpdateState(this.advertRubButton_400.interactable);
        this.buttonInterIniterAdvertGold.UpdateState(this.advertGoldButton_1.interactable);
        this.InitAdvertButtons();
    }

    protected void EnableAdvertButtons(Singleton.Currency _currency)
    {
        bool canBeShown = DonateWindowController.RewardedAdvertCanBeShown(_currency);
        bool advertIsReady = AdvertManager.Instance.AdvertIsReady();
        // Example: an advert not loaded yet with the limit not reached gives a disabled button, a
        // visible loader and a hidden day counter. With the limit reached, the button is disabled,
        // the loader is hidden and the day counter shows the remaining count.
        bool buttonInteractable = advertIsReady && canBeShown && !this.adButtonPressedToShow;
        bool showLoader = !advertIsReady && canBeShown;
        bool showDayCounter = !showLoader;
        if (_currency == Singleton.Currency.RUB)
        {
            // Each UI change is applied only when it differs from the current state, since this
            // runs about once a second.
            if (this.advertRubButton_400.interactable != buttonInteractable)
            {
                UIManager.SetButtonInteractable(this.advertRubButton_400, buttonInteractable);
                this.InitButtonInteractionIniter(this.advertRubButton_400, buttonInteractable);
                this.buttonInterIniterAdvertRub.UpdateState(buttonInteractable);
            }
            if (this.rewardedAdvertDayCounterRub.gameObject.activeSelf != showDayCounter)
                this.rewardedAdvertDayCounterRub.gameObject.SetActive(showDayCounter);
            if (this.advertLoaderRub.activeSelf != showLoader)
                this.advertLoaderRub.SetActive(showLoader);
        }
        if (_currency == Singleton.Currency.Gold)
        {
            if (this.advertGoldButton_1.interactable != buttonInteractable)
            {
                UIManager.SetButtonInteractable(this.advertGoldButton_1, buttonInteractable);
                this.InitButtonInteractionIniter(this.advertGoldButton_1, buttonInteractable);
                this.buttonInterIniterAdvertGold.UpdateState(buttonInteractable);
            }
            if (this.rewardedAdvertDayCounterGold.gameObject.activeSelf != showDayCounter)
                this.rewardedAdvertDayCounterGold.gameObject.SetActive(showDayCounter);
            if (this.advertLoaderGold.activeSelf != showLoader)
                this.advertLoaderGold.SetActive(showLoader);
        }
    }

    /// <summary>
    /// Updates the initer on the button's own GameObject, if there is one; the caller updates the
    /// separately assigned initer fields.
    /// </summary>
    protected void InitButtonInteractionIniter(Button _button, bool _value)
    {
        ButtonInteractionIniter component = _button.gameObject.GetComponent<ButtonInteractionIniter>();
        if (!(bool)component)
            return;
        component.UpdateState(_value);
    }

    /// <summary>
    /// Groups digits in threes from the right, separated by spaces, by moving the last three
    /// characters to the front of the result on each pass. Example: "1234567" becomes "1 234 567",
    /// "1000" becomes "1 000" and "250" stays "250"; an empty string stays empty. After more than
    /// 100 passes, or on any exception such as a null input, the original string is returned.
    /// </summary>
    public static string AddAmountDelimiters(string _amountStr)
    {
        string _str = string.Empty;
        string str = _amountStr;
        int loopCounter = 0;
        try
        {
            while (str.Length > 0)
            {
                if (str.Length > 3)
                {
                    _str = _str.Insert(0, " " + str.Substring(str.Length - 3, 3));
                    str = str.Remove(str.Length - 3, 3);
                }
                else
                {
                    _str = _str.Insert(0, str);
                    str = string.Empty;
                }
                ++loopCounter;
                if (loopCounter > 100)
                {
                    _str = _amountStr;
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            _str = _amountStr;
            Debug.LogError(string.Format("DonateWindowController.AddAmountDelimiters() | {0}", ex.Message));
        }
        return _str;
    }

    /// <summary>
    /// Button states are refreshed even without gameDataManager, because RewardedAdvertCanBeShown
    /// then allows adverts; the texts need gameDataManager and are skipped until it exists. Any
    /// exception is logged and swallowed, so the periodic refresh keeps running.
    /// </summary>
    protected void InitAdvertButtons()
    {
        try
        {
            this.EnableAdvertButtons(Singleton.Currency.RUB);
            this.EnableAdvertButtons(Singleton.Currency.Gold);
            if (Singleton.Instance.gameDataManager == null)
                return;
            this.rewardedAdvertDayCounterRub.text = Singleton.Int2Str(DonateWindowController.RemainsToLookAdvertPerDay(Singleton.Currency.RUB));
            this.rewardedAdvertDayCounterGold.text = Singleton.Int2Str(DonateWindowController.RemainsToLookAdvertPerDay(Singleton.Currency.Gold));
            // Example: at level 22 the RUB text shows "+500", and at level 30 it shows "+1 000"
            // after digit grouping; the Gold text is always "+1".
            this.rewardAdvertValueGoldText.text = string.Format("+{0}", Singleton.Int2Str(DonateWindowController.GetRewardAdvert(Singleton.Currency.Gold)));
            this.rewardAdvertValueRubText.text = string.Format("+{0}", DonateWindowController.AddAmountDelimiters(Singleton.Int2Str(DonateWindowController.GetRewardAdvert(Singleton.Currency.RUB))));
        }
        catch
        {
            Debug.LogError("DonateWindowController.InitAdvertButtons() error");
        }
    }

    protected override void Update()
    {
        base.Update();
        // While the store is not connected, frame time accumulates, and once it passes
        // timeOutConnect the message is shown a single time. The counter is not reset when the
        // store connects later.
        if (!IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
        {
            if ((double) this.timeOutCounter > (double) this.timeOutConnect)
            {
                if (!this.messageIsShown)
                {
                    DonateWindowController.ShowStoreNotRespondMessage();
                    this.messageIsShown = true;
                }
            }
            else
                this.timeOutCounter += Time.deltaTime;
        }
        // Runs once per controller after the store connects. FindObjectsOfType finds only active
        // IAP buttons, and buttons whose titles are already initialized are left alone.
        if (!this.donateButtonTitlesInited && IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
        {
            foreach (IAPButton iapButton in UnityEngine.Object.FindObjectsOfType<IAPButton>())
            {
                if (!iapButton.TitlesIsInited)
                    iapButton.InitButtonTitles();
            }
            this.donateButtonTitlesInited = true;
        }
        // Refreshes the advert buttons once the counter exceeds one second, so each refresh
        // follows a little more than a second of frames.
        if (this.advertButtonsUpdateDeleyCounter > ADVERT_BUTTONS_UPDATE_DELEY)
        {
            this.InitAdvertButtons();
            this.advertButtonsUpdateDeleyCounter = 0.0f;
        }
        else
            this.advertButtonsUpdateDeleyCounter += Time.deltaTime;
    }

    /// <summary>
    /// With a connected store, the response preloader appears and starts its own timeout; without
    /// one, only a warning is shown.
    /// </summary>
    public void ValidateStoreConnection()
    {
        if (IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
            DonateStoreResponsePreloader.Instance.Show();
        else
            DonateWindowController.ShowConnectionWarningMessage();
    }

    public static void ShowConnectionWarningMessage()
    {
        InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0635"));
    }

    /// <summary>
    /// Static so that the preloader can show the same message; the translated text is followed by
    /// the store name.
    /// </summary>
    public static void ShowStoreNotRespondMessage()
    {
        InfoActionDialogController.Instance().ShowMessage(string.Format("{0} {1}", LangManager.Translate("LBLY0636"), DonateManager.StoreName()));
    }

    /// <summary>
    /// The pressed flag and its delay counter are set before the refresh, so the buttons become
    /// non-interactable before the advert starts. RewardGoldAdvert clears the flag when the advert
    /// reports back.
    /// </summary>
    public void ShowGoldRewardedAdvert()
    {
        if (AdvertManager.Instance.AdvertIsReady())
        {
            this.adButtonPressedToShow = true;
            this.pressedToShowDelayCoutner = 0.0f;
            this.InitAdvertButtons();
            AdvertManager.Instance.ShowRewardedAdvert(new Action<ShowResult>(this.RewardGoldAdvert));
        }
        else
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0448"));
    }

    /// <summary>
    /// Clears the pending press for any result. Only Finished grants the reward; Skipped and Failed
    /// show messages.
    /// </summary>
    public void RewardGoldAdvert(ShowResult _result)
    {
        this.adButtonPressedToShow = false;
        switch (_result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown GOLD.");
                this.RewardAdvert(Singleton.Currency.Gold);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("The ad was skipped before reaching the end GOLD.");
                InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0637"));
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown GOLD.");
                InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0448"));
                break;
        }
    }

    /// <summary>
    /// Same flow as the Gold advert, with RewardRubAdvert as the callback.
    /// </summary>
    public void ShowRubRewardedAdvert()
    {
        if (AdvertManager.Instance.AdvertIsReady())
        {
            this.adButtonPressedToShow = true;
            this.pressedToShowDelayCoutner = 0.0f;
            this.InitAdvertButtons();
            AdvertManager.Instance.ShowRewardedAdvert(new Action<ShowResult>(this.RewardRubAdvert));
        }
        else
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0448"));
    }

    public void RewardRubAdvert(ShowResult _result)
    {
        this.adButtonPressedToShow = false;
        switch (_result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown RUB.");
                this.RewardAdvert(Singleton.Currency.RUB);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("The ad was skipped before reaching the end RUB.");
                InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0637"));
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown RUB.");
                InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0448"));
                break;
        }
    }

    /// <summary>
    /// On success the amount is committed and that currency's daily counter goes up by one. A
    /// translated message with the currency-specific labels and the amount is shown, and the
    /// buttons are refreshed so that the new remaining count applies.
    /// </summary>
    public void RewardAdvert(Singleton.Currency _currency)
    {
        int rewardAdvert = DonateWindowController.GetRewardAdvert(_currency);
        if (Singleton.Instance.gameDataManager == null)
            return;
        Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, rewardAdvert, 0, true);
        if (_currency == Singleton.Currency.RUB)
            ++Singleton.Instance.gameDataManager.rewardedAdvertDayCounterRub;
        if (_currency == Singleton.Currency.Gold)
            ++Singleton.Instance.gameDataManager.rewardedAdvertDayCounterGold;
        InfoActionDialogController.Instance().ShowMessage(string.Format(LangManager.Translate("LBLY0638"), (_currency == Singleton.Currency.RUB ? LangManager.Translate("LBLY0639") : LangManager.Translate("LBLY0640")), rewardAdvert, (_currency == Singleton.Currency.RUB ? _currency.ToDescription() : LangManager.Translate("LBLY0641"))));
        this.InitAdvertButtons();
    }

    /// <summary>
    /// Without gameDataManager there is no count to compare, so adverts are allowed. Example: Gold
    /// at level 12 with 6 views today gives 6 &lt; 6, which is false.
    /// </summary>
    public static bool RewardedAdvertCanBeShown(Singleton.Currency _currency)
    {
        bool canBeShown = true;
        if (Singleton.Instance.gameDataManager != null)
            canBeShown = DonateWindowController.GetCurrentAdvertPerDay(_currency) < DonateWindowController.GetMaxAdvertPerDay(_currency);
        return canBeShown;
    }

    /// <summary>
    /// Currencies other than RUB and Gold count as 0; gameDataManager must exist.
    /// </summary>
    public static int GetCurrentAdvertPerDay(Singleton.Currency _currency)
    {
        int count = 0;
        if (_currency == Singleton.Currency.RUB)
            count = Singleton.Instance.gameDataManager.rewardedAdvertDayCounterRub;
        else if (_currency == Singleton.Currency.Gold)
            count = Singleton.Instance.gameDataManager.rewardedAdvertDayCounterGold;
        return count;
    }

    /// <summary>
    /// Currencies other than Gold allow 20 views a day. The Gold limit rises with player level: up
    /// to 9 gives 5, 10–14 gives 6, 15–19 gives 7, 20–24 gives 8, 25–29 gives 9, and 30 or more
    /// gives 10. Level 17, for example, allows 7.
    /// </summary>
    public static int GetMaxAdvertPerDay(Singleton.Currency _currency)
    {
        int maxPerDay = 20;
        if (_currency == Singleton.Currency.Gold)
        {
            int lvl = Singleton.Instance.gameDataManager.playerState.Lvl;
            maxPerDay = lvl > 9 ? (lvl > 14 ? (lvl > 19 ? (lvl > 24 ? (lvl > 29 ? 10 : 9) : 8) : 7) : 6) : 5;
        }
        return maxPerDay;
    }

    /// <summary>
    /// Gold and any other currency that is not RUB pay REWARD_VALUE_GOLD_ADVERT. RUB pays by level:
    /// up to 9 gives 250, 10–14 gives 300, 15–19 gives 400, 20–24 gives 500, 25–29 gives 600, and
    /// 30 or more gives 1000.
    /// </summary>
    public static int GetRewardAdvert(Singleton.Currency _currency)
    {
        int reward = REWARD_VALUE_GOLD_ADVERT;
        if (_currency == Singleton.Currency.RUB)
        {
            int lvl = Singleton.Instance.gameDataManager.playerState.Lvl;
            reward = lvl > 9 ? (lvl > 14 ? (lvl > 19 ? (lvl > 24 ? (lvl > 29 ? 1000 : 600) : 500) : 400) : 300) : 250;
        }
        return reward;
    }

    /// <summary>
    /// The result is not clamped, so it is negative if the current count exceeds the limit.
    /// Example: Gold at level 5 with 2 views gives 5 - 2 = 3.
    /// </summary>
    public static int RemainsToLookAdvertPerDay(Singleton.Currency _currency)
    {
        int remains = DonateWindowController.GetMaxAdvertPerDay(_currency) - DonateWindowController.GetCurrentAdvertPerDay(_currency);
        return remains;
    }

    /// <summary>
    /// Zeroes both daily counters; it does nothing before gameDataManager exists.
    /// </summary>
    public static void ResetRewardedAdvertDayCounter()
    {
        if (Singleton.Instance.gameDataManager == null)
            return;
        Singleton.Instance.gameDataManager.rewardedAdvertDayCounterRub = 0;
        Singleton.Instance.gameDataManager.rewardedAdvertDayCounterGold = 0;
    }

    public void SupportInfoDialog()
    {
        DonateHelpWindowController.Instance.Show();
    }

    /// <summary>
    /// Releases a press whose advert never reported back. The counter grows by one per call, and
    /// the check is a strict greater-than. The counter reaches 21 only on the 21st call, so with a
    /// limit of 20 the flag is cleared on the 22nd call after the press.
    /// </summary>
    public void ProcessTimer()
    {
        if (this.adButtonPressedToShow)
        {
            if (this.pressedToShowDelayCoutner > DonateWindowController.PRESSED_TO_SHOW_DELAYE_MAX)
            {
                this.pressedToShowDelayCoutner = 0.0f;
                this.adButtonPressedToShow = false;
                this.InitAdvertButtons();
            }
            else
                ++this.pressedToShowDelayCoutner;
        }
    }

    /// <summary>
    /// Clears a pending press at once. If no press is pending, it does nothing and causes no
    /// refresh.
    /// </summary>
    public void ResetAdvertButtons()
    {
        if (!this.adButtonPressedToShow)
            return;
        this.pressedToShowDelayCoutner = 0.0f;
        this.adButtonPressedToShow = false;
        this.InitAdvertButtons();
    }
}
