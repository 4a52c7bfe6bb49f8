/*
 * Lazily created singleton that sets up Unity IAP with four consumable products and then serves as
 * the store listener. Initialize must be called first. The store controller arrives later through
 * OnInitialized, and until then Ready is false. ProcessPurchase checks each receipt. A valid one
 * is handed to the local player and left pending until CompletePurchase confirms it. An invalid
 * one is closed as complete without granting anything.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager:IStoreListener
{
    IStoreController _controller;
    IExtensionProvider _extensions;
    ConfigurationBuilder _confbuilder;
    LocalPlayer _local;

    static IAPManager _instance;

    public void Initialize(LocalPlayer lp)
    {
        _local = lp;
        _confbuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        _confbuilder.Configure<IGooglePlayConfiguration>().SetPublicKey(Globals.GooglePlayKey);

        _confbuilder.AddProduct("com.jallerel.gts.5k", ProductType.Consumable);
        _confbuilder.AddProduct("com.jallerel.gts.12k", ProductType.Consumable);
        _confbuilder.AddProduct("com.jallerel.gts.30k", ProductType.Consumable);
        _confbuilder.AddProduct("com.jallerel.gts.100k", ProductType.Consumable);

        // Unity IAP answers asynchronously with OnInitialized or OnInitializeFailed on this
        // object.
        UnityPurchasing.Initialize(this, _confbuilder);
    }

    public static IAPManager Instance
    {
        get
        {
            if (_instance == null)
                _instance=new IAPManager();
            return _instance;
        }
    }

    public bool Ready
    {
        get
        {
            // Precondition for InitiatePurchase, CompletePurchase, Restore and AllProducts, which
            // use the controller or extensions without a null check.
            return _controller != null;
        }
    }

    public void InitiatePurchase(Product p)
    {
        _controller.InitiatePurchase(p);
    }

    public void InitiatePurchase(string id)
    {
        _controller.InitiatePurchase(id);
    }

    public void CompletePurchase(Product p)
    {
        _controller.ConfirmPendingPurchase(p);
    }

    public void Restore()
    {
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
            if (result) {
                // This does not mean anything was restored,
                // merely that the restoration process succeeded.
            } else {
                // Restoration failed.
            }
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _extensions = extensions;
        // Signals readiness to other code through a global flag, in addition to Ready.
        Globals.BillerReady = true;
        foreach (var p in _controller.products.all)
        {
            Debug.Log(p.definition.id+" "+p.metadata.localizedTitle+" "+p.metadata.localizedPriceString);
        }
        
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP InitializeFailed "+error.ToString());
    }

    public Product GetProduct(string id)
    {
        if (_controller == null)
        {
            // Before initialization this returns null instead of throwing, so callers can probe
            // safely.
            return null;

        }
        return _controller.products.WithID(id);
    }

    public Product[] AllProducts
    {
        get
        {
            return _controller.products.all;
        }
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (ValidatePurchase(e))
        {
            _local.AddPurchase(e.purchasedProduct);
            // Pending keeps the transaction open, and Unity IAP delivers it again on a later
            // launch until CompletePurchase confirms it. This gives the player a chance to record
            // it before it is finalized.
            return PurchaseProcessingResult.Pending;
            
        }
        // Complete closes the transaction, so a purchase with a rejected receipt is finished
        // without granting anything.
        return PurchaseProcessingResult.Complete;
        
    }

    bool ValidatePurchase(PurchaseEventArgs e)
    {
        var validPurchase = true; // Presume valid for platforms with no R.V.

        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        // Validate signals a bad receipt by throwing IAPSecurityException. Only that exception
        // type is caught, so any other exception leaves ProcessPurchase.
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        return validPurchase;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {

    }




}
