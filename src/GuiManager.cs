/*
 * Owns the UI panels, found by child name in Initialize, and switches them to follow the game flow
 * that GameManager runs. The Play button sets PlayButtonClicked. Back and the new-game button set
 * GameManager's ReturnToMainMenu and Restart, which its coroutines poll. UpdateGUI touches only
 * visible panels and rewrites a text only when the cached value differs from GameManager's, with
 * first-update flags forcing the first write. Timed pop-ups play an in animation, schedule their
 * out animation by Invoke, and Update deactivates them once that animation stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiManager : Singleton<GuiManager> {

	public enum PanelState_t
	{
		HIDED,
		SHOWING
	}

	private GameObject MainMenu;
	private Text MainMenuMoneyText;
	private Image PersonAvatar;
	/// <summary>
	/// Forces the first write even when the cached value already equals the live one, such as money
	/// 0 against the default 0.
	/// </summary>
	private bool MainMenuFirstUpdate = true;

	private GameObject UpMenu;
	private Text UpMenuMoneyText;
	private bool UpMenuFirstUpdate = true;

	private ShopController Shop;

	private GameObject NeedMoney;
	private Button WatchVideoButton;
	private bool RewardVideoLoaded;

	private GameObject Bankrupt;
	private Text BankruptBestScoreText;
	private bool BankruptFirstUpdate = true;

	private Text DebugText;
	private Text MainMenuBestScoreText;

	/// <summary>
	/// Last values written to the texts, compared in UpdateGUI to skip redundant writes.
	/// </summary>
	private int MainMoney;
	private int UpMoney;
	private int CurrentPersonIndex;
	private int BankruptBestScore;
	private int MainMenuBestScore;

	private Transform NewBestPanel;
	private Animation NewBestAnimation;
	public float NewBestTimeout = 2f;
	/// <summary>
	/// HIDED means the out animation has started. Update deactivates the panel once it stops. Since
	/// HIDED is the enum's default, a panel not yet shown is also deactivated by Update whenever no
	/// animation plays.
	/// </summary>
	private PanelState_t NewBestPanelState;

	private Transform WeCanDoItPanel;
	private Animation WeCanDoItAnimation;
	public float WeCanDoItTimeout = 2f;
	private PanelState_t WeCanDoItPanelState;

	private Transform BonusWindow;
	private Animation BonusWindowAnimation;
	public float BonusWindowTimeout = 2f;
	private PanelState_t BonusWindowState;

	private Button DisableAdButton;

	GameObject ShareWindow;

	public const string StoreUrl = "https://play.google.com/store/apps/details?id=com.Beldedex.HappyInvestor";

	/// <summary>
	/// GameManager.Starting polls this flag to leave the main menu.
	/// </summary>
	public bool PlayButtonClicked { get; set; }
	public bool GameExit { get; set; }
	public bool NewGame { get; set; }

	public override void Initialize()
	{
		Debug.Log("GuiManager Initialize");
		
		// Main Menu
		Transform mainMenu = transform.Find("MainMenu");
		MainMenu = mainMenu.gameObject;
		MainMenuBestScoreText = mainMenu.Find("BestScore").Find("Text").GetComponent<Text>();
		DisableAdButton = mainMenu.Find("CircleNoADS").GetComponent<Button>();

		Transform upMenuInMainMenu = mainMenu.Find("UpMenu");
		MainMenuMoneyText = upMenuInMainMenu.Find("BackgroundMoney").Find("Text").GetComponent<Text>();
		PersonAvatar = upMenuInMainMenu.Find("PersonAvatar").GetComponent<Image>();

		// Up Menu
		Transform upMenu = transform.Find("UpMenu");
		UpMenu = upMenu.gameObject;
		UpMenuMoneyText = upMenu.Find("BackgroundMoney").Find("Text").GetComponent<Text>();

		Shop = transform.Find("Shop").GetComponent<ShopController>();

		// NeedMoney
		Transform needMoney = transform.Find("NeedMoney");
		NeedMoney = needMoney.gameObject;

		Transform watchVideoButton = needMoney.Find("Card").Find("WatchVideoButton");
		WatchVideoButton = watchVideoButton.GetComponent<Button>();
		// The button starts disabled. Update enables it once the rewarded video reports loaded
		// while NeedMoney is shown.
		WatchVideoButton.interactable = false;

		// Bankrupt
		Transform bankrupt = transform.Find("Bankrupt");
		Bankrupt = bankrupt.gameObject;
		BankruptBestScoreText = bankrupt.Find("MaxMoney").GetComponent<Text>();

		DebugText = transform.Find("DebugText").GetComponent<Text>();

		NewBestPanel = transform.Find("BestScore");
		NewBestAnimation = NewBestPanel.GetComponent<Animation>();

		WeCanDoItPanel = transform.Find("WeCanDoIt");
		WeCanDoItAnimation = WeCanDoItPanel.GetComponent<Animation>();

		BonusWindow = transform.Find("BonusWindow");
		BonusWindowAnimation = BonusWindow.GetComponent<Animation>();

		ShareWindow = transform.Find("ShareWindow").gameObject;

		// The main menu stays hidden until Starting shows it, and UpdateGUI skips hidden panels.
		MainMenu.SetActive(false);
		SetDebugText(string.Empty);
		UpdateGUI();
	}

	public void SetDebugText(string text)
	{
		DebugText.text = text;
	}

	public void ShowMainMenu(bool state)
	{
		MainMenu.SetActive(state);
	}

	public void ShowUpMenu(bool state)
	{
		UpMenu.SetActive(state);
	}

	public void ShowBuildsMarket(bool state, int buildID)
	{
		// The card for buildID is selected before the market is shown.
		Singleton<BuildsMarket>.Instance.SelectCard(buildID);
		Singleton<BuildsMarket>.Instance.Show(true);
	}

	public void ShowBankrupt(bool state)
	{
		if (state)
		{
			SingletonPersistent<SoundsManager>.Instance.PlayBankrupt();
		}

		Bankrupt.SetActive(state);
		// The builds market is hidden whenever the bankrupt panel is toggled.
		Singleton<BuildsMarket>.Instance.Show(false);
	}

	public void OnPlayButtonClick()
	{
		PlayButtonClicked = true;
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
	}

	public void OnBackButtonClick()
	{
		Back();
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
	}

	/// <summary>
	/// Closes the topmost overlay, checking in this order: shop, NeedMoney, builds market,
	/// tutorial, options. Closing the shop or NeedMoney returns to the main menu in the menu state,
	/// reopens the bankrupt panel after a game over, and otherwise unpauses play. If nothing is
	/// open, the main menu quits the application. In play or on the bankrupt screen, all overlays
	/// are hidden and ReturnToMainMenu is set. On the bankrupt screen this ends Ending's wait and
	/// reloads the scene.
	/// </summary>
	public void Back()
	{
		if (Shop.gameObject.activeSelf)
		{
			Shop.gameObject.SetActive(false);

			if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.MAIN_MENU)
			{
				UpMenu.SetActive(false);
				MainMenu.SetActive(true);
			}
			else
			{
				if (SingletonPersistent<GameManager>.Instance.GameOver)
				{
					Bankrupt.SetActive(true);
				}
				else
				{
					SingletonPersistent<GameManager>.Instance.SetGamePause(false);
				}
			}
		}
		else if (NeedMoney.activeSelf)
		{
			NeedMoney.SetActive(false);

			if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.MAIN_MENU)
			{
				MainMenu.SetActive(true);
				UpMenu.SetActive(false);
			}
			else
			{
				if (SingletonPersistent<GameManager>.Instance.GameOver)
				{
					Bankrupt.SetActive(true);
				}
				else
				{
					SingletonPersistent<GameManager>.Instance.SetGamePause(false);
				}
			}
		}
		else if (Singleton<BuildsMarket>.Instance.IsShowen)
		{
			Singleton<BuildsMarket>.Instance.Show(false);
		}
		else if (Singleton<Tutorial>.Instance.IsShowen)
		{
			Singleton<Tutorial>.Instance.Show(false);
		}
		else if (Singleton<Options>.Instance.IsShowen)
		{
			Singleton<Options>.Instance.Show(false);
		}
		else if(MainMenu.activeSelf)
		{
			Application.Quit();
		}
		else
		{
			Bankrupt.SetActive(false);
			NeedMoney.SetActive(false);
			Singleton<BuildsMarket>.Instance.Show(false);
			Shop.gameObject.SetActive(false);

			SingletonPersistent<GameManager>.Instance.ReturnToMainMenu = true;
		}

		UpdateGUI();
	}

	public void OnShopButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();

		// Shop from the main menu swaps in the top bar. During play the shop opens through
		// OnWeCanDoItClick instead.
		if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.MAIN_MENU)
		{
			MainMenu.SetActive(false);
			UpMenu.SetActive(true);
			Shop.gameObject.SetActive(true);
			UpdateGUI();
		}
	}

	public void OnWeCanDoItClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();

		// During play, the game pauses and the shop opens over the city, replacing the bankrupt
		// panel if shown. Back later restores the bankrupt panel or unpauses.
		if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.PLAY)
		{
			SingletonPersistent<GameManager>.Instance.SetGamePause(true);
			Bankrupt.SetActive(false);
			
			NeedMoney.SetActive(false);
			Singleton<BuildsMarket>.Instance.Show(false);
			Shop.gameObject.SetActive(true);

			UpdateGUI();
		}
	}

	public void OnMainMenuNeedMoneyClick()
	{
		if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.MAIN_MENU)
		{
			MainMenu.SetActive(false);
			Shop.gameObject.SetActive(false);
			UpMenu.SetActive(true);
			NeedMoney.SetActive(true);
			UpdateGUI();

			SingletonPersistent<SoundsManager>.Instance.PlayClick();
		}
	}

	public void OnInGameNeedMoneyClick()
	{
		// Pausing here stops the money drain while the player looks at ways to earn money.
		if (SingletonPersistent<GameManager>.Instance.GameState == GameManager.GameState_t.PLAY)
		{
			SingletonPersistent<GameManager>.Instance.SetGamePause(true);
			Bankrupt.SetActive(false);
			NeedMoney.SetActive(false);
			Singleton<BuildsMarket>.Instance.Show(false);
			NeedMoney.SetActive(true);
			UpdateGUI();

			SingletonPersistent<SoundsManager>.Instance.PlayClick();
		}
	}

	public void OnLeaderboardButtonClick()
	{
		Debug.Log("OnLeaderboardButtonClick");
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		SingletonPersistent<GooglePlayManager>.Instance.ShowLeaderboard();
	}

	public void OnNewGameButtonClick()
	{
		SingletonPersistent<GameManager>.Instance.Restart = true;
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
	}

	public void OnTutorialButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		Singleton<Tutorial>.Instance.Show(true);
	}

	public void OnStarButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		Application.OpenURL(StoreUrl);
	}

	public void OnShareButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		Application.OpenURL("https://vk.com/kelbystudio");
	}

	public void OnNoAdsButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		// Repeated taps within half a second schedule only one purchase.
		if (IsInvoking("PurchaseNoAds") == false)
		{
			Invoke("PurchaseNoAds", 0.5f);
		}
	}

	void PurchaseNoAds()
	{
		SingletonPersistent<PurchaseManager>.Instance.BuyNonConsumable(2);
	}

	public void OnOptionsButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		Singleton<Options>.Instance.Show(true);
	}

	/// <summary>
	/// build is passed through to the builds market only. Panels that are hidden are not refreshed,
	/// so each show is followed by a call here.
	/// </summary>
	public void UpdateGUI(BuildController build = null)
	{
		// Main Menu
		if (MainMenu.activeSelf)
		{
			if (MainMenuFirstUpdate || MainMoney != SingletonPersistent<GameManager>.Instance.Money)
			{
				MainMoney = SingletonPersistent<GameManager>.Instance.Money;
				MainMenuMoneyText.text = MainMoney.ToString();
			}

			if (MainMenuFirstUpdate || CurrentPersonIndex != SingletonPersistent<PersonsManager>.Instance.CurrentPersonIndex)
			{
				CurrentPersonIndex = SingletonPersistent<PersonsManager>.Instance.CurrentPersonIndex;
				PersonAvatar.sprite = SingletonPersistent<PersonsManager>.Instance.Persons[CurrentPersonIndex].Avatar;
			}

			if (MainMenuFirstUpdate || MainMenuBestScore != SingletonPersistent<GameManager>.Instance.BestScore)
			{
				MainMenuBestScore = SingletonPersistent<GameManager>.Instance.BestScore;
				MainMenuBestScoreText.text = "BEST SCORE: " + MainMenuBestScore;
			}

			// The no-ads button is usable only while interstitials are still enabled and the
			// purchase system has initialized.
			DisableAdButton.interactable = (SingletonPersistent<AdmobManager>.Instance.InterstitialDisabled == false) && SingletonPersistent<PurchaseManager>.Instance.IsInitialized();

			MainMenuFirstUpdate = false;
		}

		// Up Menu
		if (UpMenu.activeSelf)
		{
			if (UpMenuFirstUpdate || UpMoney != SingletonPersistent<GameManager>.Instance.Money)
			{
				UpMenuMoneyText.text = SingletonPersistent<GameManager>.Instance.Money.ToString();
				UpMoney = SingletonPersistent<GameManager>.Instance.Money;
				UpMenuFirstUpdate = false;
			}
		}

		// Bankrupt
		if (Bankrupt.activeSelf)
		{
			if (BankruptFirstUpdate || SingletonPersistent<GameManager>.Instance.BestScore != BankruptBestScore)
			{
				BankruptBestScore = SingletonPersistent<GameManager>.Instance.BestScore;
				BankruptFirstUpdate = false;
				BankruptBestScoreText.text = BankruptBestScore.ToString();
			}
		}
		
		// Builds Market
		if (Singleton<BuildsMarket>.Instance.IsShowen)
		{
			Singleton<BuildsMarket>.Instance.UpdateGUI(build);
		}

		// Shop
		if (Shop.gameObject.activeSelf)
		{
			Shop.UpdateGUI();
		}
	}

	public void ShowNewBest()
	{
		// The guard keeps a visible panel from restarting its animation. The out animation starts
		// NewBestTimeout seconds later.
		if (!NewBestPanel.gameObject.activeSelf)
		{
			SingletonPersistent<SoundsManager>.Instance.PlayBestScore();

			NewBestPanelState = PanelState_t.SHOWING;
			NewBestPanel.gameObject.SetActive(true);
			NewBestAnimation.Play("BestScore_In");

			Invoke("NewBestPlayOut", NewBestTimeout);
		}
	}

	void NewBestPlayOut()
	{
		NewBestPanelState = PanelState_t.HIDED;
		NewBestAnimation.Play("BestScore_Out");
	}

	public void ShowWeCanDoIt()
	{
		if (!WeCanDoItPanel.gameObject.activeSelf)
		{
			WeCanDoItPanelState = PanelState_t.SHOWING;
			WeCanDoItPanel.gameObject.SetActive(true);
			WeCanDoItAnimation.Play("WeCanDoIt_In");

			Invoke("WeCanDoItPlayOut", WeCanDoItTimeout);
		}
	}

	void WeCanDoItPlayOut()
	{
		WeCanDoItPanelState = PanelState_t.HIDED;
		// PlayQueued waits for the in animation to finish before playing out. Play, as used for
		// the new-best panel, cuts the current animation off.
		WeCanDoItAnimation.PlayQueued("WeCanDoIt_Out");
	}

	public void ShowBonusWindow()
	{
		if (!BonusWindow.gameObject.activeSelf)
		{
			BonusWindowState = PanelState_t.SHOWING;
			BonusWindow.gameObject.SetActive(true);
			BonusWindowAnimation.Play("WeCanDoIt_In");

			Invoke("BonusWindowPlayOut", BonusWindowTimeout);
		}
	}

	void BonusWindowPlayOut()
	{
		BonusWindowState = PanelState_t.HIDED;
		BonusWindowAnimation.PlayQueued("WeCanDoIt_Out");
	}

	void Start()
	{

	}

	void Update()
	{
		if (WeCanDoItPanelState == PanelState_t.HIDED)
		{
			if (!WeCanDoItAnimation.isPlaying)
			{
				WeCanDoItPanel.gameObject.SetActive(false);
			}
		}

		if (BonusWindowState == PanelState_t.HIDED)
		{
			if (!BonusWindowAnimation.isPlaying)
			{
				BonusWindow.gameObject.SetActive(false);
			}
		}

		if (NewBestPanelState == PanelState_t.HIDED)
		{
			if (!NewBestAnimation.isPlaying)
			{
				NewBestPanel.gameObject.SetActive(false);
			}
		}

		if (NeedMoney.activeSelf)
		{
			// Polled each frame only while NeedMoney is shown. The button changes only when the
			// loaded state flips.
			bool state = SingletonPersistent<AdmobManager>.Instance.IsRewardVideoLoaded();

			if (state != RewardVideoLoaded)
			{
				RewardVideoLoaded = state;

				if (RewardVideoLoaded)
				{
					WatchVideoButton.interactable = true;
				}
				else
				{
					WatchVideoButton.interactable = false;
				}
			}
		}
	}

	public void OnShowSocialButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		ShowShareWindow(true);
	}

	public void OnSocialCancelButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		ShowShareWindow(false);
	}

	void ShowShareWindow(bool state)
	{
		ShareWindow.SetActive(state);
	}

	public void OnSocialShareButtonClick(int buttonIndex)
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();

		// Index 0 calls ShareFB, and every other index calls ShareVK. The share window closes
		// afterwards.
		if (buttonIndex == 0)
		{
			Singleton<SocialShare>.Instance.ShareFB();
		}
		else
		{
			Singleton<SocialShare>.Instance.ShareVK();
		}

		ShowShareWindow(false);
	}
}
