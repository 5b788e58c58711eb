using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys donations through the store. It sits on the MainGameControl object: at start it registers
/// the products set on it and initialises the store; once the store is ready, controller is set,
/// and a paid purchase raises OnProcessPurchase.
/// </summary>
[Serializable]
public class IAPController : MonoBehaviour, IStoreListener
{
	public string[] productIds = new string[0];

	[HideInInspector]
	public IStoreController controller;

	public event Action OnProcessPurchase;

	public virtual void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string productId in productIds)
		{
			builder.AddProduct(productId, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public virtual void OnPurchaseClicked(string productId)
	{
		controller.InitiatePurchase(productId);
	}

	public virtual void OnInitialized(IStoreController storeController, IExtensionProvider extensions)
	{
		controller = storeController;
	}

	public virtual void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Store failed to start: " + error);
	}

	public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		if (OnProcessPurchase != null)
		{
			OnProcessPurchase();
		}
		return PurchaseProcessingResult.Complete;
	}

	public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase failed: " + reason);
	}
}
