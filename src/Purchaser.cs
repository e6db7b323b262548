using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells four non-consumable remove-ads products and passes purchases to LevelManager.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener{

	/// <summary>
	/// Static so the store connection survives scene reloads; Start initialises only once.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static string productNoAds199 = "com.fenranex.seeingstars.removeads199";
	public static string productNoAds299 = "com.fenranex.seeingstars.removeads299";
	public static string productNoAds399 = "com.fenranex.seeingstars.removeads399";
	public static string productNoAds499 = "com.fenranex.seeingstars.removeads499";
	public LevelManager levelMan;

	void Start() {
		if (m_StoreController == null) {
			InitializePurchasing ();
		}
	}

	public void InitializePurchasing() {
		if (IsInitialized()) {
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(productNoAds199, ProductType.NonConsumable);
		builder.AddProduct(productNoAds299, ProductType.NonConsumable);
		builder.AddProduct(productNoAds399, ProductType.NonConsumable);
		builder.AddProduct(productNoAds499, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

    private bool IsInitialized() {
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Indices 0–2 pick the first three products; any other value, negative included, buys the 499
	/// product.
	/// </summary>
	public void BuyNoAds(int index) {
		switch (index) {
		case 0:
			BuyProductID (productNoAds199);
			break;
		case 1:
			BuyProductID (productNoAds299);
			break;
		case 2:
			BuyProductID(productNoAds399);
			break;
		default:
			BuyProductID (productNoAds499);
			break;
		}
	}


	/// <summary>
	/// Purchases started before OnInitialized has run are only logged and dropped.
	/// </summary>
	void BuyProductID(string productId) {
		if (IsInitialized()) {
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase) {
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else {
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else {
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases() {

		// Runs the refresh animation even when the store is not ready or restoring is unsupported.
		levelMan.doRefreshAnim ();
		if (!IsInitialized()) {
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring purchases is only started on iOS and macOS players; on other platforms it is
		// only logged.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer) {
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {

				Debug.Log("\n\n\n\n\nRestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				// no ProcessPurchase if no received products
			});
		} else {
			Debug.Log("\n\n\n\nRestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Each product unlocks a different DoRemoveAds level, 2 through 5; ids are compared exactly
	/// and case-sensitively.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (String.Equals(args.purchasedProduct.definition.id, productNoAds199, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			levelMan.DoRemoveAds (2);
		} else if (String.Equals(args.purchasedProduct.definition.id, productNoAds299, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			levelMan.DoRemoveAds (3);
		}  else if (String.Equals(args.purchasedProduct.definition.id, productNoAds399, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			levelMan.DoRemoveAds (4);
		}  else if (String.Equals(args.purchasedProduct.definition.id, productNoAds499, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			levelMan.DoRemoveAds (5);
		} 
		else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating wither this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
