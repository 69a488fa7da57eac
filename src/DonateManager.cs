/*
 * Credits in-game currency for finished store purchases and reports on them. CompleteDonate hides
 * the store preloader, drops a transaction id that IAPLog already holds, and reads the balances
 * before crediting. It then credits either through StockManager or by matching the product id to a
 * fixed amount. After that it saves both backups and sends the before and after balances to the
 * server and to analytics. Only at the end does it record the id in IAPLog. DonateFailed picks a
 * message by failure reason, and StoreName gives a store label for the running platform.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Класс отвечает за логику покупки для платного контента.
/// </summary>
public class DonateManager
{
    public const string GOLD50 = "gold.50";
    public const string GOLD110 = "gold.110";
    public const string GOLD300 = "gold.300";
    public const string GOLD500 = "gold.500_v2";
    public const string GOLD1000 = "gold.1000";
    public const string GOLD5000 = "gold.5000";

    public const string RUB20000 = "PlayRUB.20000";
    public const string RUB45000 = "PlayRUB.45000";
    public const string RUB120000 = "PlayRUB.120000";
    public const string RUB200000 = "PlayRUB.200000";
    public const string RUB400000 = "PlayRUB.400000";
    public const string RUB2500000 = "playrub.2500000";

    private static DonateManager instance;

    /// <summary>
    /// Created lazily on the first read; the class is not a MonoBehaviour, so a plain new is
    /// enough.
    /// </summary>
    public static DonateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DonateManager();
            }
            return instance;
        }
    }


    /// <summary>
    /// Commits the amount through CommitBuyTrans, then shows a localized message filled with the
    /// amount and the currency description, e.g. 300 for gold.300.
    /// </summary>
    protected void AddMoney4Donate(Singleton.Currency _currency, int _value)
    {
        Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, _value, 0, false);
        InfoActionDialogController.Instance().ShowMessage(String.Format(LangManager.Translate("LBLY0460"), _value, _currency.ToDescription()));  //На ваш счет добавлено X монет
    }


    public void CompleteDonate(Product _product, bool _isStock = false)
    {
        DonateStoreResponsePreloader.Instance.Hide();

        // IAPLog.Save runs only after crediting, saving and reporting are done, so a repeat
        // callback for the same id is stopped here only once that whole path has finished.
        if (IAPLog.Exists(_product.transactionID)) //защита от дублирования покупки
        {
            return;  //транзакция уже провелась
        }

        // Balances stay 0 if reading them throws. The server report at the end pairs these values
        // with the balances read after crediting.
        int lastRubCount = 0;
        int lastGoldCount = 0;
        try
        {
            lastRubCount = (int)Singleton.Instance.gameDataManager.playerState.MoneyRUB;
            lastGoldCount = (int)Singleton.Instance.gameDataManager.playerState.MoneyGold;
        }
        catch
        {
        }

        if (_isStock)
        {
            //аккаунты сторов
            StockManager.Instance.AddMoney4Donate();
        }
        else
        {
            // The amount comes from the case and not from the id text: gold.500_v2 credits 500.
            // Matching is exact and case-sensitive, so playrub.2500000 must arrive in lowercase.
            switch (_product.definition.id)
            {
                //покупка золота
                case GOLD50:
                    AddMoney4Donate(Singleton.Currency.Gold, 50);
                    break;

                case GOLD110:
                    AddMoney4Donate(Singleton.Currency.Gold, 110);
                    break;

                case GOLD300:
                    AddMoney4Donate(Singleton.Currency.Gold, 300);
                    break;

                case GOLD500:
                    AddMoney4Donate(Singleton.Currency.Gold, 500);
                    break;

                case GOLD1000:
                    AddMoney4Donate(Singleton.Currency.Gold, 1000);
                    break;

                case GOLD5000:
                    AddMoney4Donate(Singleton.Currency.Gold, 5000);
                    break;





                case RUB20000:
                    AddMoney4Donate(Singleton.Currency.RUB, 20000);
                    break;

                case RUB45000:
                    AddMoney4Donate(Singleton.Currency.RUB, 45000);
                    break;

                case RUB120000:
                    AddMoney4Donate(Singleton.Currency.RUB, 120000);
                    break;

                case RUB200000:
                    AddMoney4Donate(Singleton.Currency.RUB, 200000);
                    break;

                case RUB400000:
                    AddMoney4Donate(Singleton.Currency.RUB, 400000);
                    break;

                case RUB2500000:
                    AddMoney4Donate(Singleton.Currency.RUB, 2500000);
                    break;

                // An unknown id credits nothing but still goes on to save, report and record the
                // transaction.
                default:
                    #region [ UnityEngine.Debug. Ошибка при добавлении нового продукта ]

                    UnityEngine.Debug.LogError(String.Format("DonateManager.CompleteDonate() Неизвестный тип покупки: {0}.", _product.definition.id));

                    #endregion [ UnityEngine.Debug. Ошибка при добавлении нового продукта ]
                    break;
            }
        }

        SaveDataPreloader.Instance.Show();

        try
        {
            // The backup is skipped while canSave is false, and the flag is cleared for as long as
            // SaveBkp runs.
            if (GameManager.canSave)
            {
                GameManager.canSave = false;
                Singleton.Instance.gameDataManager.SaveBkp();
                GameManager.canSave = true;
            }
        }
        catch
        {
            UnityEngine.Debug.LogError("Ошибка сохранения после доната");
        }

        // This second backup runs whatever canSave is, and it has its own try, so a failure here
        // does not stop the report or the IAPLog record.
        try
        {
            Singleton.Instance.gameDataManager.SaveDubleBkp();
        }
        catch
        {
            UnityEngine.Debug.LogError("Ошибка сохранения после доната дабл бекапа");
        }

        SaveDataPreloader.Instance.Hide();

        InfoPanelController.Instance().SendPurchInfo2Server(_product.transactionID, _product.definition.id, lastRubCount, lastGoldCount, (int)Singleton.Instance.gameDataManager.playerState.MoneyRUB, (int)Singleton.Instance.gameDataManager.playerState.MoneyGold);

        AnalyticsController.Instance.DonateGameEvent(_product.definition.id);
        IAPLog.Save(_product.transactionID);
    }

    /// <summary>
    /// Only UserCancelled and SignatureInvalid get their own messages; every other reason shares
    /// the third message.
    /// </summary>
    public void DonateFailed(Product _product, PurchaseFailureReason _reasone)
    {
        DonateStoreResponsePreloader.Instance.Hide();
        if (_reasone == PurchaseFailureReason.UserCancelled)
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0461"));
        }
        else if (_reasone == PurchaseFailureReason.SignatureInvalid)
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0462"));
        }
        else
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0463"));
        }
    }


    //дополняет сообщения для покупок в сторах
    public static string StoreName()
    {
        // This default label stays for any platform other than Android and iPhone, such as desktop
        // or the editor.
        string _sourceInfo = "Магазин";
        //собираем информацию о магазине
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                _sourceInfo = "GooglePlay";
                break;
            case RuntimePlatform.IPhonePlayer:
                _sourceInfo = "AppStore";
                break;
        }
        return _sourceInfo;
    }
}
