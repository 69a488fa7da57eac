/*
 * Starts Unity IAP in Awake with one non-consumable product and uses itself as the store listener.
 * When setup succeeds, it logs every product id the controller returns.
 */
using UnityEngine;
using UnityEngine.Purchasing;
 
public class DonateManagerMono : MonoBehaviour, IStoreListener {

	// Use this for initialization
	private void Awake () {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("gold.25", ProductType.NonConsumable); 

        //инициализируем процесс покупки
        UnityPurchasing.Initialize(this, builder);


    }
	
    //Покупки инициализированы
    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
    {
        Debug.Log("OnInitialized");
        foreach (Product product in _controller.products.all)
        {
            Debug.Log(product.definition.id);
        }
    }

    //Покупки не инициализированы
    public void OnInitializeFailed(InitializationFailureReason _error)
    {
        Debug.Log("OnInitializeFailed");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _event)
    {
        // Returns Complete for every purchase, so Unity IAP treats each one as finished without
        // calling into DonateManager.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product _item, PurchaseFailureReason _reason)
    {

    }
}
