using UnityEngine;

/// <summary>
/// A tiny build that shows a coin CoinTimeout seconds after the last one was taken, and a bonus
/// BonusTimeout seconds after the last one was taken.
/// </summary>
public class TinyBuildController : MonoBehaviour
{
	public int CoinCost = 10;
	public float CoinTimeout = 5f;
	public float BonusTimeout = 15f;

	public int StartCoinCost { get; private set; }

	private CoinController Coin;
	private BonusController Bonus;
	private float CoinTakenTime;
	private float BonusTakenTime;

	public void Initialize()
	{
		StartCoinCost = CoinCost;

		Transform items = transform.Find("Items");
		Coin = items.Find("Coin").GetComponent<CoinController>();
		Bonus = items.Find("Bonus").GetComponent<BonusController>();

		Coin.gameObject.SetActive(false);
		Bonus.gameObject.SetActive(false);

		CoinTakenTime = Time.time;
		BonusTakenTime = Time.time;
	}

	void Update()
	{
		if (!Coin.gameObject.activeSelf && Time.time - CoinTakenTime >= CoinTimeout)
		{
			Coin.ShowCoin();
		}

		if (!Bonus.gameObject.activeSelf && Time.time - BonusTakenTime >= BonusTimeout)
		{
			Bonus.ShowBonus();
		}
	}

	public void MoneyTaken()
	{
		SingletonPersistent<GameManager>.Instance.AddMoney(CoinCost);
		Singleton<GuiManager>.Instance.UpdateGUI();

		Coin.HideCoin();
		CoinTakenTime = Time.time;
	}

	public void BonusTaken()
	{
		Singleton<BuildsManager>.Instance.InvestingProbabilityByBonuses += Bonus.InvestingProbabilityBonus;
		Singleton<BuildsManager>.Instance.UpdateBuildsOptions();
		Singleton<GuiManager>.Instance.ShowBonusWindow();

		Bonus.HideBonus();
		BonusTakenTime = Time.time;
	}
}
