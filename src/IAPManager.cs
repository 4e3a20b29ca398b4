using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Store;

// NOTE: This is a bit of a simplified version of the Unity Tutorial from https://unity3d.com/learn/tutorials/topics/analytics/integrating-unity-iap-your-game

public class IAPManager : IStoreListener, ILoginListener, StoreClient {
	/// <summary>
	/// Null until the store reports OnInitialized; every member that uses it assumes initialization
	/// finished.
	/// </summary>
	IStoreController _storeController;          // The Unity Purchasing system.
	IExtensionProvider _storeExtensionProvider; // The store-specific Purchasing subsystems.
	Listener _delegate;
	ConfigurationBuilder _config;


	/// <summary>
	/// Receives every store callback this class handles, plus OnPurchaseComplete once a purchase
	/// passes validation.
	/// </summary>
	public interface Listener : IStoreListener {
		void OnPurchaseComplete(PurchaseEventArgs args);
	}

	public IAPManager(Listener listener) {
		_delegate = listener;
	}



	/// <summary>
	/// Every id is registered as consumable, so a purchase can be repeated and the store never
	/// treats it as owned.
	/// </summary>
	public void InitializePurchasing(IEnumerable<string> itemIds) {
		// Create a builder, first passing in a suite of Unity provided stores.
		_config = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		Utils.ForEach(itemIds, (id) => {
			_config.AddProduct(id, ProductType.Consumable);
		});
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, _config);
	}

	/// <summary>
	/// Both references are set together in OnInitialized, so either being null means initialization
	/// has not finished.
	/// </summary>
	public bool IsControllerInitialized(){
		return _storeController != null && _storeExtensionProvider != null;
	}

	public void BuyProductID(string id)
	{
		// If Purchasing has been initialized ...
		try{
			// All failures here, including not being initialized, are only logged; the caller
			// receives no callback for them.
			if (IsControllerInitialized()) {
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				var product = _storeController.products.WithID (id);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase) {
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					_storeController.InitiatePurchase (product);
				} else {
					Debug.Log ("BuyProductID: " + id + " FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				Debug.Log ("BuyProductID: " + id + " FAIL. Not initialized.");
			}
		} catch( Exception ex ){
			Debug.Log ("BuyProductID: " + id + " FAIL. Exception during purchase. " + ex);
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases(){
		// If Purchasing has not yet been set up ...
		if (!IsControllerInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer) {
			// ... begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = _storeExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions){
		// Store these before notifying the delegate so that it can call BuyProductID or GetProduct
		// straight away.
		_storeController = controller;
		_storeExtensionProvider = extensions;

		_delegate.OnInitialized (controller, extensions);
	}

	public void OnInitializeFailed (InitializationFailureReason error){
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		_delegate.OnInitializeFailed (error);
	}

	/// <summary>
	/// Throws if called before initialization, because the controller is still null.
	/// </summary>
	public UnityEngine.Purchasing.Product GetProduct(string id){
		return _storeController.products.WithID (id);
	}


	/// <summary>
	/// Returns Complete on both paths, so the store treats the purchase as finished even when
	/// validation fails.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

		try {
			// A consumable product is a product that can be purchased more than once.
			// They should be consumed and delivered when the customer buys them so that 
			// they are available for the customer to purchase again.
			// Outside the editor the receipt is validated first; an invalid receipt throws.
			if(!Application.isEditor){
				// Receipt validation runs outside the editor only; editor purchases go straight to
				// the delegate.
				var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), Application.identifier);
				var result = validator.Validate(args.purchasedProduct.receipt);
			}
			_delegate.OnPurchaseComplete(args);

		} catch (Exception ex) {
			Debug.LogException (ex);
			// A validation exception is reported as an invalid signature, so the delegate receives
			// OnPurchaseFailed instead of OnPurchaseComplete.
			OnPurchaseFailed (args.purchasedProduct, PurchaseFailureReason.SignatureInvalid);
		}

		return PurchaseProcessingResult.Complete;

	}

	public void OnPurchaseFailed (UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason) {
		// This case will occur if the customer has tried to buy the preview item
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
			product.definition.storeSpecificId, failureReason));
		_delegate.OnPurchaseFailed (product, failureReason);
	}

	/// <summary>
	/// Only needed for purchases left pending; ProcessPurchase itself never returns Pending.
	/// </summary>
	public void CompletePurchase(UnityEngine.Purchasing.Product product){
		_storeController.ConfirmPendingPurchase (product);
	}




	//  
	// --- ILoginListener
	//


	public void OnInitialized() {
		Debug.Log("StoreService initialized"); 
		// The store service must log in before purchasing is initialized; OnLogin continues the
		// setup.
		StoreService.Login(this);		
	}

	public void OnInitializeFailed(string message)
	{
		Debug.LogErrorFormat("OnInitializeFailed: {0}", message);
		// Store service failures are reported to the delegate as PurchasingUnavailable so it
		// handles a single failure path.
		_delegate.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
	}

	public void OnLogin(UserInfo userInfo)
	{
		Debug.LogFormat("OnLogin: {0}, channel: {1}", userInfo.userId, userInfo.channel);
		// Reuses the builder from InitializePurchasing, so that method must already have run.
		UnityPurchasing.Initialize (this, _config);
	}

	public void OnLoginFailed(string message)
	{
		Debug.LogErrorFormat("OnLoginFailed: {0}", message);
		_delegate.OnInitializeFailed ( InitializationFailureReason.PurchasingUnavailable );
	}


}
