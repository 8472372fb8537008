/*
 * Sells three consumable gold packs through Unity IAP and credits the player's currency when a
 * purchase arrives. Start calls InitializePurchasing, which registers the three products with
 * their Apple and Google store IDs and passes this object to UnityPurchasing.Initialize as the
 * listener. OnInitialized then stores the controller and extension provider in static fields, and
 * BuyProduct, GetProductPrice and RestorePurchases check those fields before acting. A purchase
 * started by BuyProduct comes back asynchronously through ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase validates the receipt with CrossPlatformValidator and passes 50, 120 or 250 to
 * CurrencyExpManager. Because the fields are static, a second instance of this component reuses an
 * existing store connection instead of initializing again.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace CompleteProject
{
    public class PurchasesManager : MonoBehaviour, IStoreListener
    {       
        /// <summary>
        /// Static so the store connection is shared by all instances; it is set only in
        /// OnInitialized and stays null until the asynchronous initialization succeeds.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// Generic product IDs registered with the builder. ProcessPurchase compares them with the
        /// purchased product's definition id to choose how much currency to grant.
        /// </summary>
        private static string product50Gold = "com.cyteno.tpsgame.50gold";
        private static string product120Gold = "com.cyteno.tpsgame.120gold";
        private static string product250Gold = "com.cyteno.tpsgame.250gold";
        /// <summary>
        /// Store-specific IDs mapped to the Apple App Store; each holds the same string as its
        /// generic ID.
        /// </summary>
        private static string product50GoldApple = "com.cyteno.tpsgame.50gold";
        private static string product120GoldApple = "com.cyteno.tpsgame.120gold";
        private static string product250GoldApple = "com.cyteno.tpsgame.250gold";

        /// <summary>
        /// Store-specific IDs mapped to Google Play; like the Apple ones, each equals its generic
        /// ID.
        /// </summary>
        private static string product50GoldGoogle = "com.cyteno.tpsgame.50gold";
        private static string product120GoldGoogle = "com.cyteno.tpsgame.120gold";
        private static string product250GoldGoogle = "com.cyteno.tpsgame.250gold";

        private void Start()
        {
            // Skips initialization when an earlier instance already connected, since the
            // controller is static.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            // Prevents the products from being registered a second time if this is called again
            // after initialization.
            if (IsInitialized())
            {
                Debug.Log("Initialized!");
                return;
            }
            // The builder collects the product definitions. Initialize below consumes it and
            // answers later through OnInitialized or OnInitializeFailed on this object.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(product50Gold, ProductType.Consumable, new IDs()
            {
                { product50GoldApple, AppleAppStore.Name },
                { product50GoldGoogle, GooglePlay.Name },
            });
            builder.AddProduct(product120Gold, ProductType.Consumable, new IDs()
            {
                { product120GoldApple, AppleAppStore.Name },
                { product120GoldGoogle, GooglePlay.Name },
            });
            builder.AddProduct(product250Gold, ProductType.Consumable, new IDs()
            {
                { product250GoldApple, AppleAppStore.Name },
                { product250GoldGoogle, GooglePlay.Name },
            });
            // Asynchronous: the store is not usable when this returns, so purchases and prices
            // fail until OnInitialized runs.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both references are assigned in the same OnInitialized call, so either being null
            // means initialization has not completed.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Public entry point for UI; it only forwards to BuyProductID, which does the checks and
        /// logging.
        /// </summary>
        public void BuyProduct(string productId)
        {
            BuyProductID(productId);
        }

        /// <summary>
        /// Returns the store's localized price text. It returns "?" when the store is not ready,
        /// the ID is unknown or the product cannot be bought, so callers can display the result
        /// directly.
        /// </summary>
        public string GetProductPrice(string productId)
        {
            try
            {
                if (IsInitialized())
                {
                    Product product = m_StoreController.products.WithID(productId);
                    if (product != null && product.availableToPurchase)
                    {
                        return product.metadata.localizedPriceString;
                    }
                    else
                    {
                        return "?";
                    }
                }
                else
                {
                    return "?";
                }
            } catch(Exception e)
            {
                // Any exception from the store lookup is logged with print and turned into the
                // same "?" placeholder instead of reaching the caller.
                print(e);
                return "?";
            }
        }

        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                // WithID yields null for an ID that was not registered. Only products the store
                // reports as purchasable are passed to InitiatePurchase.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asynchronously: '{0}'", product.definition.id));
                    // Only starts the transaction; the outcome arrives later through
                    // ProcessPurchase on success or OnPurchaseFailed otherwise.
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

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
        // Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Unity IAP calls this after Initialize succeeds. Storing both references here is what
        /// makes IsInitialized true for every later call.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            foreach (var product in controller.products.all)
            {
                if (product.availableToPurchase)
                {
                }
            }
        }

        /// <summary>
        /// Leaves the static fields null, so the buy, price and restore methods keep reporting that
        /// the store is not initialized.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Runs for each completed or restored purchase. The receipt is validated first against the
        /// embedded Google Play and Apple data and the application identifier, and an
        /// IAPSecurityException ends processing without granting currency. Otherwise the purchased
        /// definition id is compared ordinally against the three generic IDs and the matching
        /// amount is granted. Returning Complete tells the store the transaction is finished, so
        /// these consumables are not delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            bool validPurchase = true; // Presume valid for platforms with no R.V.

            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            try
            {
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                // Validate returns every receipt in the payload. Each is only logged here; the
                // grant below depends on the purchased product, not on these entries.
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                    // The as-casts pick out the platform-specific receipt types; a receipt from
                    // the other platform yields null and skips that block.
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        Debug.Log(apple.originalTransactionIdentifier);
                        Debug.Log(apple.subscriptionExpirationDate);
                        Debug.Log(apple.cancellationDate);
                        Debug.Log(apple.quantity);
                    }
                }
            }
            catch (IAPSecurityException ex)
            {
                Debug.Log("Invalid receipt, not unlocking content. " + ex);
                validPurchase = false;
                // Completes the transaction even though the receipt was rejected, so the store
                // stops redelivering it while no currency is granted.
                return PurchaseProcessingResult.Complete;
            }

            if (validPurchase)
            {
                // Ordinal comparison requires an exact match, case included. An ID matching none
                // of the three grants nothing and still returns Complete.
                if (String.Equals(e.purchasedProduct.definition.id, product50Gold, StringComparison.Ordinal))
                {
                    Debug.Log("20 crystals was successfully purchased");                   
                    // Passes the pack's amount to CurrencyExpManager.ChangeCurrencyCount: 50 here,
                    // and 120 and 250 in the branches below.
                    CurrencyExpManager.ChangeCurrencyCount(50);
                }
                else if (String.Equals(e.purchasedProduct.definition.id, product120Gold, StringComparison.Ordinal))
                {
                    Debug.Log("50 crystals was successfully purchased");                   
                    CurrencyExpManager.ChangeCurrencyCount(120);
                }
                else if (String.Equals(e.purchasedProduct.definition.id, product250Gold, StringComparison.Ordinal))
                {
                    Debug.Log("120 crystals was successfully purchased");                  
                    CurrencyExpManager.ChangeCurrencyCount(250);
                }                
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Only logs the store-specific ID and the reason; no fields change.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
    }
}
