/*
 * Appends one product's localized store price to the child "donation_text" label once the store
 * controller exists, and forwards purchase clicks for that product to IAPController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class IAPMenuController : MonoBehaviour
{
	public string productId = "com.alrebex.apollonull.***";
	private IAPController iapCon;
	private bool isInitialized;
	
	public void Start()
	{
		iapCon = MainGameControl.control.GetComponent<IAPController>();
	}
	
	public void Update()
	{
		if (iapCon.controller != null && isInitialized == false)
		{
			GameObject removeAdsContainer = GameObject.Find(this.gameObject.name+"/donation_text");
			Text removeAdsTxt = removeAdsContainer.GetComponent<Text>();
			
			if (iapCon.controller.products.WithID(productId) != null)
			{
				removeAdsTxt.text = removeAdsTxt.text + "(" + iapCon.controller.products.WithID(productId).metadata.localizedPriceString + ")";
				// Setting this stops further appends; until the product is found, Update retries
				// every frame.
				isInitialized = true;
			}
		}
	}
	
	public void PurchaseThis()
	{
		iapCon.OnPurchaseClicked(productId);
	}
}
