// Stand-in for Unity IAP's codeless IAP button (UnityEngine.Purchasing.IAPButton) as the game's author
// modified it (TitlesIsInited, InitButtonTitles, IAPButtonStoreManager.StoreIsConnected/Init/GetProduct).
// A press (the Button's onClick calls Purchase) never pays: the store declines and the failure reaches
// the game through onPurchaseFailed. Only a test's own call to IAPButtonStoreManager.TestCompletePurchase
// completes a purchase, through onPurchaseComplete, as a real store success does.
using System;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
        public Text titleText;
        public Text priceText;

        public bool TitlesIsInited { get; private set; }

        protected void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(Purchase);
        }

        // Stand-in only: what a press of the button does.
        public void Purchase()
        {
            if (IAPButtonStoreManager.Instance.StoreIsConnected)
                IAPButtonStoreManager.Instance.InitiatePurchase(productId);
            else
                onPurchaseFailed.Invoke(null, PurchaseFailureReason.PurchasingUnavailable);
        }

        public void InitButtonTitles()
        {
            Product product = IAPButtonStoreManager.Instance.GetProduct(productId);
            if (product == null) return;
            if (titleText != null) titleText.text = product.metadata.localizedTitle;
            if (priceText != null) priceText.text = product.metadata.localizedPriceString;
            TitlesIsInited = true;
        }

        // Connects to the store with the products of the IAP catalogue (the TextAsset "IAPProductCatalog":
        // {"products":[{"id":"gold.50","type":0}, ...]}, type as ProductType) and hands each purchase
        // result to the active buttons of that product.
        public class IAPButtonStoreManager : IStoreListener
        {
            private static IAPButtonStoreManager instance;
            private IStoreController controller;

            public static IAPButtonStoreManager Instance
            {
                get
                {
                    if (instance == null) instance = new IAPButtonStoreManager();
                    return instance;
                }
            }

            public bool StoreIsConnected
            {
                get { return controller != null; }
            }

            public void Init()
            {
                ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                TextAsset catalog = Resources.Load<TextAsset>("IAPProductCatalog");
                if (catalog != null)
                {
                    using (JsonDocument json = JsonDocument.Parse(catalog.text))
                    {
                        foreach (JsonElement product in json.RootElement.GetProperty("products").EnumerateArray())
                            builder.AddProduct(product.GetProperty("id").GetString(), (ProductType)product.GetProperty("type").GetInt32());
                    }
                }
                UnityPurchasing.Initialize(this, builder);
            }

            public Product GetProduct(string productId)
            {
                return controller.products.WithID(productId);
            }

            public void InitiatePurchase(string productId)
            {
                controller.InitiatePurchase(productId);
            }

            // Stand-in only, for tests: the store reports productId as paid under transactionId.
            public static PurchaseProcessingResult TestCompletePurchase(string productId, string transactionId)
            {
                return ((StandInStore)Instance.controller).CompletePurchase(productId, transactionId);
            }

            public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
            {
                this.controller = controller;
            }

            public void OnInitializeFailed(InitializationFailureReason error)
            {
                Debug.LogError("IAPButtonStoreManager: store initialisation failed: " + error);
            }

            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
            {
                foreach (IAPButton button in Object.FindObjectsOfType<IAPButton>())
                {
                    if (button.productId == e.purchasedProduct.definition.id) button.onPurchaseComplete.Invoke(e.purchasedProduct);
                }
                return PurchaseProcessingResult.Complete;
            }

            public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
            {
                foreach (IAPButton button in Object.FindObjectsOfType<IAPButton>())
                {
                    if (product != null && button.productId == product.definition.id) button.onPurchaseFailed.Invoke(product, reason);
                }
            }
        }
    }
}
