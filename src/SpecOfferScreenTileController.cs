using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tile of the special offer on the main screen: the machine on offer, its gold price and
/// profit, and the time left. A tap opens the machine's window with its buy buttons. The tile is
/// hidden while there is no offer (SpecOfferManager.SpecOfferStage.Waiting); this object stays
/// active, so the tile comes back with the next offer.
/// </summary>
public class SpecOfferScreenTileController : MonoBehaviour
{
    public GameObject specOfferTile;

    public Text nameText;

    public Text priceText;

    public Text profitText;

    public Text timeLeftText;

    public Image iconImage;

    public Button button;

    protected MachineDescription machineDescription = null;

    void Start()
    {
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Shows the current offer, or hides the tile when there is none.
    /// </summary>
    public void Init()
    {
        machineDescription = Singleton.Instance.gameDataManager.specOfferManager.CurrentMachine();
        specOfferTile.SetActive(machineDescription != null);

        if (machineDescription != null)
        {
            nameText.text = machineDescription.OfferWindowName();
            priceText.text = machineDescription.PriceGoldStr();
            profitText.text = machineDescription.ProfitGoldStr();
            iconImage.sprite = machineDescription.LoadShopIconSprite(machineDescription.FullIconFileName());
            timeLeftText.text = UIManager.Int2TimeStr(Singleton.Instance.gameDataManager.specOfferManager.TimeLeftInt());
        }
    }

    void Update()
    {
        if (!Singleton.Instance.IsGameDataManagerNotNull())
        {
            return;
        }

        // The offer changes when its time is up (or the texts after a change of language)
        if (machineDescription != Singleton.Instance.gameDataManager.specOfferManager.CurrentMachine())
        {
            Init();
        }
        else if (machineDescription != null)
        {
            timeLeftText.text = UIManager.Int2TimeStr(Singleton.Instance.gameDataManager.specOfferManager.TimeLeftInt());
        }
    }

    public void OnClick()
    {
        if (machineDescription != null)
        {
            machineDescription.ShowMainEngineerMessage();
        }
    }
}
