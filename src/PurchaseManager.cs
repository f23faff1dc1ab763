/*
 * Registers every product ID as a non-consumable with Unity IAP and keeps the store controller
 * once initialization succeeds. Both restored receipts and new purchases go through Unlock by the
 * product's index, which frees a person or disables interstitials, then refreshes the GUI.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the non-consumable products by index: one for each person after the first (0 for person
/// 1, 1 for person 2), then the last one for no ads.
/// </summary>
public class PurchaseManager : SingletonPersistent<PurchaseManager>, IStoreListener
{
	public string[] NonConsumableProducts = { "person1", "person2", "noads" };

	private IStoreController StoreController;

	public override void Initialize()
	{
		Debug.Log("PurchaseManager Initialize");

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (string product in NonConsumableProducts)
		{
			builder.AddProduct(product, ProductType.NonConsumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized()
	{
		return StoreController != null;
	}

	public void BuyNonConsumable(int index)
	{
		// Until OnInitialized stores the controller, a purchase request is silently dropped.
		if (IsInitialized())
		{
			StoreController.InitiatePurchase(StoreController.products.WithID(NonConsumableProducts[index]));
		}
	}

	public void OnInitialized(IStoreController controller)
	{
		StoreController = controller;

		// Products bought before are reported as owned, and unlock again.
		for (int i = 0; i < NonConsumableProducts.Length; i++)
		{
			if (controller.products.WithID(NonConsumableProducts[i]).hasReceipt)
			{
				Unlock(i);
			}
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// IndexOf maps the product ID back to its position, e.g. "person2" gives 1.
		Unlock(System.Array.IndexOf(NonConsumableProducts, e.purchasedProduct.definition.id));

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("OnPurchaseFailed: " + product.definition.id + " " + reason);
	}

	void Unlock(int index)
	{
		var persons = SingletonPersistent<PersonsManager>.Instance.Persons;

		// With three persons, indexes 0 and 1 unlock persons 1 and 2, while index 2 falls through
		// and disables interstitials.
		if (index + 1 < persons.Length)
		{
			persons[index + 1].Avaible = true;
		}
		else
		{
			SingletonPersistent<AdmobManager>.Instance.DisableInterstitial();
		}

		Singleton<GuiManager>.Instance.UpdateGUI();
	}
}
