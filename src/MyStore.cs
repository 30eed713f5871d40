/*
 * Sets up Unity IAP from a serialized product list and applies purchase rewards. Start registers
 * each ProductStore under its own id with App Store and Google Play aliases, then starts
 * initialization. OnInitialized later stores the controller and extension provider that
 * GetProduct, PurchaseProduct and RestoreProducts depend on. ProcessPurchase turns each completed
 * purchase into an ads-removal flag in PlayerPrefs or a coin award.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Maps one product's own id to its App Store and Google Play ids. productType is passed unchanged
/// to the builder.
/// </summary>
[System.Serializable]
public class ProductStore
{
	public string myIdProduct;
	public string appelIdProduct;
	public string googleIdProduct;
	public ProductType productType;
}

public class MyStore : MonoBehaviour, IStoreListener
{
	public List<ProductStore> storeProductsList;
	/// <summary>
	/// This stays null until OnInitialized runs. PurchaseProduct checks for that, while GetProduct
	/// and RestoreProducts expect initialization to have finished.
	/// </summary>
	private IStoreController m_StoreController;
    private IExtensionProvider m_ExtensionProvider;
	private static MyStore _instance;

	public static MyStore Instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("MyStore").AddComponent<MyStore>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}

	void Start () {
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance ());

		for ( int i = 0; i < storeProductsList.Count; i++ )
		{
			var ids = new IDs
			{
				{ storeProductsList[i].appelIdProduct, new string[] { AppleAppStore.Name } },
				{ storeProductsList[i].googleIdProduct, new string[] { GooglePlay.Name } },
			};
			// The first argument is the id the rest of the class uses: PurchaseProduct looks
			// products up by it and ProcessPurchase switches on it. The case labels there must
			// therefore match myIdProduct values.
			builder.AddProduct(storeProductsList[i].myIdProduct, storeProductsList[i].productType, ids);
		}

		UnityPurchasing.Initialize (this , builder);
	}

	//Metodos propios

	/// <summary>
	/// Gets the product ID.
	/// </summary>
	/// <returns>The product I.</returns>
	/// <param name="indexProduct">Index product.</param>
	public static string GetProductID ( int indexProduct )
	{
		// indexProduct is a position in storeProductsList, so it must lie between 0 and Count - 1.
		return _instance.storeProductsList [ indexProduct ].myIdProduct;
	}

	/// <summary>
	/// Gets the product.
	/// </summary>
	/// <returns>The product.</returns>
	/// <param name="indexProduct">Index product.</param>
	public static ProductMetadata GetProduct ( int indexProduct )
	{
		return _instance.m_StoreController.products.WithID (_instance.storeProductsList[ indexProduct ].myIdProduct).metadata;
	}

    /// <summary>
    /// Restores the products.
    /// </summary>
    public static void RestoreProducts()
    {
		// Asks the Apple extension to restore transactions. On success it sets the same
		// PURCHASE_SINADS flag that buying RemoveAds sets, and a failed restore changes nothing.
		_instance.m_ExtensionProvider.GetExtension<IAppleExtensions> ().RestoreTransactions ((bool result) => {
			if (result) {
                PlayerPrefs.SetString( "PURCHASE_SINADS", "true" );
			}
			else {
				
			}
		});
    }

    /// <summary>
    /// Purchases the product.
    /// </summary>
    /// <param name="productID">Product I.</param>
    public static void PurchaseProduct (string productID)
    {
        if (_instance.m_StoreController != null) {
            Product myproduct = _instance.m_StoreController.products.WithID(productID);
            Debug.Log("comprando nuevo producto");
            // Nothing happens when the id is unknown or the product is not available to purchase.
            // The outcome of a started purchase arrives later through ProcessPurchase or
            // OnPurchaseFailed.
            if (myproduct != null && myproduct.availableToPurchase) {
            		_instance.m_StoreController.InitiatePurchase(myproduct);
		}

        }
    }

    /// <summary>
    /// Called when Unity IAP initialization completed. 
    /// </summary>
    /// <param name="controller">Controller.</param>
    /// <param name="extensions">Extensions.</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_ExtensionProvider = extensions;
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    /// Note that this interface we don't use.
    /// IStoreListeners have OnInitializeFailed method.
    /// 
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    /// <param name="error">Error.</param>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	/// <summary>
	/// Processes the purchase.
	/// </summary>
	/// <returns>The purchase.</returns>
	/// <param name="e">E.</param>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// A product has been purchased by this user.
		 switch (e.purchasedProduct.definition.id) 
        { 
            // Each case applies its reward once per processed purchase. RemoveAds stores the
            // PURCHASE_SINADS flag, which the ads code checks before loading an interstitial. The
            // coin products add 10, 50 or 100 points, and other ids are ignored.
            case "RemoveAds":
                PlayerPrefs.SetString("PURCHASE_SINADS", "true");
                break; 
            case "10Coins": 
             	ControllerPoints.S_AddPoints(10); 
                break; 
            case "50Coins":
				ControllerPoints.S_AddPoints(50); 
                break; 
			case "100Coins": 
				ControllerPoints.S_AddPoints(100);                 
				break; 
            default: 
                break; 
        }
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Raises the purchase failed event.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="r">Failure reason.</param>
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		
	} 
}
