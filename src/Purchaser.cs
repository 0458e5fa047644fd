/*
 * Runs Unity IAP purchases for two consumable products. Start initializes the store once, since
 * the controller and extension provider live in static fields that OnInitialized fills. The buy
 * methods go through BuyProductID, and the store answers in ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase stores a no-ads flag in PlayerPrefs or adds 200000 coins and refreshes a coin
 * label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every instance and later scenes share one initialized store.
    /// </summary>
    private static IStoreController m_StoreController; 
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string PRODUCT_NOADS = "noads";
    public static string PRODUCT_UNLOCKALL = "unlockall";
    public Image noads;
    public Image unlockall;


    void Start()
    {
        Debug.Log("In Start Purchaser>>>>");
        if (m_StoreController == null)
        {
            this.InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {

            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
              // Consumable products can be bought again, so each purchase of either runs
              // ProcessPurchase anew.
              builder.AddProduct(PRODUCT_NOADS, ProductType.Consumable);
              builder.AddProduct(PRODUCT_UNLOCKALL, ProductType.Consumable);
   
        // Initialization is asynchronous; until OnInitialized runs, IsInitialized is false and
        // purchases only log.
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoads()
    {
        BuyProductID(PRODUCT_NOADS);
    }
    public void BuyUnlockAll()
    {
        BuyProductID(PRODUCT_UNLOCKALL);
    }

    /// <summary>
    /// A purchase starts only when the store is ready and the product exists and is available;
    /// otherwise this logs and returns.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    public void RestorePurchases()
    {
        
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NOADS, StringComparison.Ordinal))
        {
            Debug.Log("NoAds>>> purchase successful....");
            // A stored 1 under noAds marks the ads as bought.
            PlayerPrefs.SetInt("noAds", 1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_UNLOCKALL, StringComparison.Ordinal))
        {
            // The coin label refreshed depends on the loaded level: UpgradeScript's on Upgrade,
            // LevelSelectionScript's anywhere else.
            if (Application.loadedLevelName == "Upgrade")
            {
                // Coins are read and rewritten under the key named by
                // GameManager.instance.TotalCoins: 5000 stored becomes 205000.
                PlayerPrefs.SetInt(GameManager.instance.TotalCoins, (PlayerPrefs.GetInt(GameManager.instance.TotalCoins) + 200000));
                UpgradeScript.instance.totalCoinsText.text = PlayerPrefs.GetInt(GameManager.instance.TotalCoins).ToString();
            }
            else
            {
                PlayerPrefs.SetInt(GameManager.instance.TotalCoins, (PlayerPrefs.GetInt(GameManager.instance.TotalCoins) + 200000));
                LevelSelectionScript.instance.coin_text.text = PlayerPrefs.GetInt(GameManager.instance.TotalCoins).ToString();
               
            }
            Debug.Log("unlock all>>> purchase successful....");
        }
        else
        {
            Debug.Log("ProcessPurchase: FAIL. Unrecognized product: ");
        }

        // Complete is returned for every outcome, including unrecognized ids, so the store
        // finishes the transaction and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
