using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: a card per person (Card0, Card1, ...) with its avatar, a Buy button for a person not
/// yet available and a Select button for an available one that is not current.
/// </summary>
public class ShopController : MonoBehaviour
{
	public void UpdateGUI()
	{
		var persons = SingletonPersistent<PersonsManager>.Instance.Persons;

		for (int i = 0; i < persons.Length; i++)
		{
			Transform card = transform.Find("Card" + i);

			card.Find("Avatar").GetComponent<Image>().sprite = persons[i].Avatar;
			card.Find("BuyButton").GetComponent<Button>().interactable = !persons[i].Avaible && SingletonPersistent<PurchaseManager>.Instance.IsInitialized();
			card.Find("SelectButton").GetComponent<Button>().interactable = persons[i].Avaible && i != SingletonPersistent<PersonsManager>.Instance.CurrentPersonIndex;
		}
	}

	public void OnBuyButtonClick(int person)
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		SingletonPersistent<PurchaseManager>.Instance.BuyNonConsumable(person - 1);
	}

	public void OnSelectButtonClick(int person)
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		SingletonPersistent<PersonsManager>.Instance.SelectCurrentPeson(person);
		Singleton<BuildsManager>.Instance.UpdateBuildsOptions();
		Singleton<GuiManager>.Instance.UpdateGUI();
	}
}
