using UnityEngine;

/// <summary>
/// The two workshop kinds sold in the shop. Every WorkshopState of a kind shares its description,
/// so the price shown is always the price of the next workshop; it doubles with each built one.
/// </summary>
public class WorkshopItemRepository : ItemRepository
{
	/// <summary>
	/// Workshops are sold from level 6, where the HowToBuildWorkshop and BuyWorkshop_2 goals start.
	/// </summary>
	public const int PLAYER_LVL_WORKSHOP = 6;

	/// <summary>
	/// Price of the second workshop; with n built the next costs PRICE_RUB_BASE * 2^(n-1), so
	/// 100000, 200000, 400000 and on.
	/// </summary>
	public const float PRICE_RUB_BASE = 100000f;

	// Премиумный цех строится сразу и стоит в полтора раза больше золота
	public const float PREMIUM_PRICE_FACTOR = 1.5f;

	// Ускорение стройки стоит половину золотой цены цеха
	public const float ACCELERATOR_PRICE_FACTOR = 0.5f;

	public static float AcceleratorWorkshopPriceGold;

	protected WorkshopDescription defaultWorkshop;
	protected WorkshopDescription premiumWorkshop;

	public WorkshopItemRepository()
	{
		defaultWorkshop = new WorkshopDescription(WorkshopDescription.Type.DefaultWorkshop);
		defaultWorkshop.description = LangManager.Translate("Workshop");
		defaultWorkshop.playerLvl = PLAYER_LVL_WORKSHOP;
		itemList.Add(defaultWorkshop);
		premiumWorkshop = new WorkshopDescription(WorkshopDescription.Type.PremiumWorkshop);
		premiumWorkshop.description = LangManager.Translate("Premium workshop");
		premiumWorkshop.playerLvl = PLAYER_LVL_WORKSHOP;
		premiumWorkshop.isPremium = true;
		itemList.Add(premiumWorkshop);

		// Rebuilt on a language change too, so the prices follow the loaded game if there is one.
		SetPrices(ConstructedCount());
	}

	// Количество построенных цехов; до загрузки игры построен только первый
	protected static int ConstructedCount()
	{
		if (!Singleton.Instance.IsGameDataManagerNotNull())
			return 1;
		return Singleton.Instance.gameDataManager.workshopList.FindAll(x => x.isConstructed).Count;
	}

	/// <summary>
	/// Only built workshops raise the price, so RecalcPrice runs when one is finished (bought
	/// premium, built out or sped up) and after a game is loaded.
	/// </summary>
	protected void SetPrices(int _constructedCount)
	{
		float priceRUB = PRICE_RUB_BASE * (1 << (Mathf.Max(_constructedCount, 1) - 1));
		defaultWorkshop.priceRUB = priceRUB;
		defaultWorkshop.priceGold = Mathf.Ceil(priceRUB / Singleton.Instance.currencyRate);
		// The premium workshop is sold for gold only.
		premiumWorkshop.priceRUB = 0f;
		premiumWorkshop.priceGold = Mathf.Ceil(defaultWorkshop.priceGold * PREMIUM_PRICE_FACTOR);
		AcceleratorWorkshopPriceGold = Mathf.Ceil(defaultWorkshop.priceGold * ACCELERATOR_PRICE_FACTOR);
	}

	/// <summary>
	/// Re-prices from the built workshops of the loaded game; with _updateTiles the shop tiles on
	/// screen show the new price at once.
	/// </summary>
	public static void RecalcPrice(bool _updateTiles)
	{
		Singleton.Instance.workshopItemRepository.SetPrices(ConstructedCount());

		if (_updateTiles)
		{
			foreach (WindowTileIniterBuyItem tile in Object.FindObjectsOfType<WindowTileIniterBuyItem>())
			{
				if (tile.itemDescription is WorkshopDescription)
				{
					tile.Init();
				}
			}
		}
	}
}
