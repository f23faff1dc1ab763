using UnityEngine;

[System.Serializable]
public class Person
{
	public Sprite Avatar;
	public bool Avaible;
	public int RevenuePercent;
	public int InvestingDurationPercent;
	public int Probability;
}

/// <summary>
/// The persons the player can invest as. Person 0 is the one the player starts with and is always
/// available; the others are bought in the shop.
/// </summary>
public class PersonsManager : SingletonPersistent<PersonsManager>
{
	public Person[] Persons;
	public int CurrentPersonIndex;

	public Person GetCurrentPerson()
	{
		return Persons[CurrentPersonIndex];
	}

	public void SelectCurrentPeson(int index)
	{
		CurrentPersonIndex = index;
	}
}
