/*
 * Shows a store window for one stock product. On show it fills the name, price and old price from
 * the connected IAP store. Each frame it then refreshes the buy button, the time-state text and
 * the purchase counter from StockManager, and closes itself once the stock is disabled. Purchase
 * results from the IAP button are handed on to DonateManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class StockWindowController : WindowController
{
	//разделитель
	public const char DELIMITER = '(';

	//стоимость энергии
	public Text priceText;

	//стоимость энергиии до скидки
	public Text oldPriceText;

	//название предмета
	public Text itemNameText;

	//кол-во купленных
	public Text countPurchText;
	
	//таймер состояния акции
	public Text timeStateText;

	public Text buyButtonText;
	public IAPButton iapButton;

	public Button buyButton;

	protected bool storeDataInited = false;

	private static StockWindowController instance;
	public static StockWindowController Instance
	{
		get
		{
			if (!instance)
			{
				// With no instance loaded, indexing [0] throws IndexOutOfRangeException.
				instance = Resources.FindObjectsOfTypeAll<StockWindowController>()[0];
			}
			return instance;
		}
	}

	//наполняет окно данными о цене, скидке, названии энергии
	public void InitWindowData()
	{
		if(!storeDataInited && IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
		{
			// Set before the lookups and cleared again if either product is missing, so store data
			// counts as loaded only once both are found; each later ShowWindow retries until then.
			storeDataInited = true;
			Product tmpProduct = IAPButton.IAPButtonStoreManager.Instance.GetProduct(StockManager.Instance.StockProductId);
			if(tmpProduct != null)
			{
				try
				{
					// Text before the first DELIMITER becomes the item name; a title of "Pack
					// (Game)" gives "Pack ", trailing space included.
					string[] tmpStrMas = tmpProduct.metadata.localizedTitle.Split(DELIMITER);
					if(tmpStrMas.Length > 0)
					{
						itemNameText.text = tmpStrMas[0];
					}
					else
					{
						itemNameText.text = tmpProduct.metadata.localizedTitle;
					}
				}
				catch{}

				priceText.text = tmpProduct.metadata.localizedPriceString;
				iapButton.productId = StockManager.Instance.StockProductId;
			}
			else
			{
				storeDataInited = false;
			}

			Product tmpOldPriceProduct = IAPButton.IAPButtonStoreManager.Instance.GetProduct(StockManager.Instance.StockOldPriceProductId);
			if (tmpOldPriceProduct != null)
			{
				oldPriceText.text = tmpOldPriceProduct.metadata.localizedPriceString;
			}
			else
			{
				storeDataInited = false;
			}
		}
	}

	protected void UpdateDynamicWindowData()
	{
		// The buy button is enabled only once the store data has loaded fully.
		if (buyButton.interactable != storeDataInited)
		{
			UIManager.SetButtonInteractable(buyButton, storeDataInited);
		}

		string tmpNewText = (storeDataInited) ? LangManager.Translate("LBLY0654") : LangManager.Translate("LBLY0655");
		if (buyButtonText.text != tmpNewText)
		{
			buyButtonText.text = tmpNewText;
		}

		string tmpStr = StockManager.Instance.GetTimeStateStr();
		if (timeStateText.text != tmpStr)
		{
			timeStateText.text = tmpStr;
		}

		tmpStr = StockManager.Instance.GetPurchCounterStr();
		if (countPurchText.text != tmpStr)
		{
			countPurchText.text = tmpStr;
		}
	}

	protected override void ShowWindow(int _activeTabNum = 0)
	{
		InitWindowData();
		UpdateDynamicWindowData();

		base.ShowWindow(_activeTabNum);
	}

	protected override void Update()
	{
		base.Update();
		UpdateDynamicWindowData();
		// Polled each frame, so ending the stock closes an open window.
		if(!StockManager.Instance.StockEnabled)
		{
			CloseWindow();
		}
	}

	public void ShowStockWindow()
	{
		// Without a store connection only a message is shown and the window stays closed.
		if(IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
		{
			this.ShowWindow(0);
		}
		else
		{
			InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0656"));
		}
	}

	public void DonateCopmlete(Product _product)
	{
		DonateManager.Instance.CompleteDonate(_product, true);
	}

	public void DonateFailed(Product _product, PurchaseFailureReason _reasone)
	{
		DonateManager.Instance.DonateFailed(_product, _reasone);
	}
}
