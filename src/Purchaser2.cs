/*
 * Registers eight products with Unity IAP in Awake and keeps one instance alive across scene
 * loads. The store's OnInitialized callback fills storeController and storeExtensions; until it
 * arrives, PurchaseItem reports failure and RestorePurchases only logs. Purchase outcomes reach
 * listeners through the static events OnPurchaseSuccess and OnPurchaseFailure, each carrying the
 * product id.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// The game's store: sets up the products with the store, buys them and tells the menus how each
/// purchase ended. Lives across scene loads.
/// </summary>
public class Purchaser2 : MonoBehaviour, IStoreListener
{
	public static Purchaser2 I { get; private set; }

	public static event Action<string> OnPurchaseSuccess;
	public static event Action<string> OnPurchaseFailure;

	IStoreController storeController;
	IExtensionProvider storeExtensions;

	public Product[] AllProducts
	{
		get { return storeController != null ? storeController.products.all : new Product[0]; }
	}

	void Awake()
	{
		// A second copy destroys itself and returns before calling UnityPurchasing.Initialize, so
		// the store is initialised once, with the first instance as its listener.
		if (I != null && I != this)
		{
			Destroy(gameObject);
			return;
		}
		I = this;
		DontDestroyOnLoad(gameObject);

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("zcoins1000", ProductType.Consumable);
		builder.AddProduct("zcoins5000", ProductType.Consumable);
		builder.AddProduct("adfree", ProductType.NonConsumable);
		builder.AddProduct("special1", ProductType.Consumable);
		builder.AddProduct("special2", ProductType.Consumable);
		builder.AddProduct("special3", ProductType.Consumable);
		builder.AddProduct("special4", ProductType.Consumable);
		builder.AddProduct("special5", ProductType.Consumable);
		UnityPurchasing.Initialize(this, builder);
	}

	void OnDestroy()
	{
		if (I == this)
		{
			I = null;
		}
	}

	public void PurchaseItem(string productId)
	{
		Product product = storeController != null ? storeController.products.WithID(productId) : null;
		// An unknown id and a store that is not yet initialised both end here and raise
		// OnPurchaseFailure at once, without calling the store.
		if (product == null || !product.availableToPurchase)
		{
			Debug.Log("Purchase of " + productId + " failed: not available");
			if (OnPurchaseFailure != null) OnPurchaseFailure(productId);
			return;
		}
		storeController.InitiatePurchase(product);
	}

	public void RestorePurchases()
	{
		if (storeExtensions == null)
		{
			Debug.Log("RestorePurchases failed: store not initialised");
			return;
		}
		// The callback only logs whether the restore succeeded; any restored transactions arrive
		// through ProcessPurchase like new purchases.
		storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("RestorePurchases finished: " + result));
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Store initialisation failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (OnPurchaseSuccess != null) OnPurchaseSuccess(args.purchasedProduct.definition.id);
		// Complete tells the store the purchase is finished, so listeners must grant the product
		// during this event. When nothing subscribes, the purchase is still completed and nothing
		// is granted.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
		if (OnPurchaseFailure != null) OnPurchaseFailure(product.definition.id);
	}
}
