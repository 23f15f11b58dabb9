/*
 * Sells one non-consumable product through Unity IAP and records the purchase in an AES-encrypted
 * JSON license file that is tied to this device's unique identifier. InitializePurchasing
 * registers the product and passes this object to UnityPurchasing. The store then calls back
 * OnInitialized or OnInitializeFailed, which set the state that OpenStore checks before it starts
 * a purchase. A successful purchase arrives in ProcessPurchase, which writes the license and
 * raises OnGamePurchased; failures set LastError and raise OnGamePurchaseError. IsGamePurchased
 * reads the file back and accepts it only when it decrypts, parses and names the current device.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using SimpleJSON;
using AvoEx;

public class GameBillings : IStoreListener
{
    public delegate void Delegate();
    public delegate void DelegateString(string msg);
    public Delegate OnGamePurchased;
    public DelegateString OnGamePurchaseError;

    // Unity IAP objects 
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Persistent data path, so the license outlasts the session and is read back by
    /// IsGamePurchased on later runs.
    /// </summary>
    private string fileName = Application.persistentDataPath + "/license.dat";

    /// <summary>
    /// The single product id, used both to register with the store and to recognise incoming
    /// purchases in ProcessPurchase.
    /// </summary>
    private string googleStoreBuy1 = "full_version_discount_1";

    /// <summary>
    /// Last user-facing message, exposed through LastError; set by OpenStore, IsGamePurchased and
    /// OnPurchaseFailed, and cleared when a license is written.
    /// </summary>
    private string errorTransaction;
    /// <summary>
    /// Set only by OnInitializeFailed; it lets OpenStore tell a failed connection, which it
    /// retries, from one still in progress.
    /// </summary>
    private bool errorInitializing;

    // properties

    public string LastError
    {
        get
        {
            return errorTransaction;
        }
    }

    /// <summary>
    /// Initialization is asynchronous and reports back through OnInitialized or OnInitializeFailed,
    /// so the guard only skips once both store objects are already set.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(googleStoreBuy1, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are assigned together in OnInitialized, so a null in either means the store
    /// has not connected yet.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns true only when a purchase flow was started; the outcome comes later through
    /// ProcessPurchase or OnPurchaseFailed. On false, LastError holds a message to show.
    /// </summary>
    public bool OpenStore()
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(googleStoreBuy1);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
                return true;
            }
            else
            {
                errorTransaction = "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.";
                return false;
            }
        }
        else
        {
            // After a reported failure, a new initialization is started so that a later call can
            // succeed; otherwise the first initialization is assumed to be still pending.
            if (errorInitializing)
            {
                errorTransaction = "The Store seems not available at the moment,\ncheck your connection or try again in a few seconds.";
                InitializePurchasing();
            }
            else
            {
                errorTransaction = "Connecting to the store... Try again in a few seconds...";
            }

            return false;
        }
    }

    /// <summary>
    /// Writes a license only when no valid one for this device exists, so a repeated or restored
    /// purchase leaves the file alone. The JSON records the device id, a local timestamp and the
    /// prefixed id, for example "GooglePlay-full_version_discount_1".
    /// </summary>
    private void LicencePurchased(string licenceID)
    {
        if (!IsGamePurchased())
        {
            JSONNode jsonEncrypted = JSON.Parse("{}");
            jsonEncrypted["deviceUniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
            jsonEncrypted["dataRegistered"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            jsonEncrypted["licenceID"] = "GooglePlay-" + licenceID;

            // Marks the game as bought for the running session; the file written below carries
            // this to later runs.
            GlobalVariables.gamePurchased = true;
            errorTransaction = string.Empty;

            string encrypted = AesEncryptor.Encrypt(jsonEncrypted.ToString());
            File.WriteAllText(fileName, encrypted);
        }
    }

    /// <summary>
    /// A missing file returns false without setting LastError; a file that cannot be decrypted or
    /// parsed is logged and counts as not purchased.
    /// </summary>
    public bool IsGamePurchased()
    {
        if (!File.Exists(fileName))
        {
            return false;
        }

        JSONNode jsonEncrypted;

        try
        {
            jsonEncrypted = JSON.Parse(AesEncryptor.DecryptString(File.ReadAllText(fileName)));
        }
        catch (Exception error)
        {
            Debug.Log("Error reading license.dat file. " + error);
            errorTransaction = "Error reading license.dat file.";
            return false;
        }

        // A license copied from another device is rejected because the stored identifier differs
        // from this one.
        if (jsonEncrypted["deviceUniqueIdentifier"].Value != SystemInfo.deviceUniqueIdentifier)
        {
            errorTransaction = "Licence non valid for this device.";
            return false;
        }

        return true;
    } 

    /// <summary>
    /// Called by Unity IAP once the store is ready; storing both objects makes IsInitialized true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Uses the extension provider, so it needs OnInitialized to have run first; restored products
    /// come back through ProcessPurchase, and the callback here only logs.
    /// </summary>
    public void RestorePurchase()   // AppStore or MacAppStore 
    {
       
        // Fetch the Apple store-specific subsystem.

        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        // Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.

        apple.RestoreTransactions((result) =>
        {
            if (result){
                // Handle a success result.
                Debug.Log("Restoring purchase in process");

            }
            else
            {
                // Handle any other condition
                Debug.Log("Restoring failed");

            }
        });
    }
    

    /// <summary>
    /// The reason is dropped; a retry happens on the next OpenStore call.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        errorInitializing = true;
    }

    /// <summary>
    /// Only the registered product grants the license, and other ids are just logged; Complete is
    /// returned in both cases.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, googleStoreBuy1, StringComparison.Ordinal))
        {
            // The product id itself is passed as the licence id, so every license records the same
            // value.
            LicencePurchased(googleStoreBuy1);

            if (OnGamePurchased != null)
            {
                OnGamePurchased();
            }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Listeners get a message that holds only the failure reason; the product's store-specific id
    /// goes to the log alone.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        errorTransaction = string.Format("OnPurchaseFailed. Reason: {1}",
            product.definition.storeSpecificId, failureReason);

        if (OnGamePurchaseError != null)
        {
            OnGamePurchaseError(errorTransaction);
        }
    }
}
