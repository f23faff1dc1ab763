using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, built in code with the values a scene file would hold: the city, the
/// Canvas with every panel that the managers look up, and the managers kept across loads. There
/// is no art: sprites and sounds are blank and named.
/// </summary>
public static class MainScene
{
	public static void Build()
	{
		BuildCity();
		BuildCanvas();
		BuildManagers();
	}

	static GameObject Node(Transform parent, string name, bool active = true)
	{
		GameObject node = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		node.transform.parent = parent;
		node.SetActive(active);
		return node;
	}

	static T Add<T>(Transform parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	static Text Label(Transform parent, string name, string text)
	{
		Text label = Add<Text>(parent, name);
		label.text = text;
		return label;
	}

	static Button Button(Transform parent, string name, UnityAction action)
	{
		Button button = Add<Button>(parent, name);
		button.onClick.AddListener(action);
		return button;
	}

	static void Animation(GameObject node, params string[] clips)
	{
		node.AddComponent<Animation>().clips = System.Array.ConvertAll(clips, clip => new AnimationClip { name = clip, length = 0.5f });
	}

	static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	static void BuildCity()
	{
		Transform city = Node(null, "City").transform;
		city.gameObject.AddComponent<PlaneController>();

		AddBuild(city, 0, "Kiosk", 10, 100, 50, 300, 60, 0);
		AddBuild(city, 1, "Cafe", 3725, 300, 200, 900, 50, 500);
		AddBuild(city, 2, "Bank", 300, 500, 400, 1500, 40, 1000);

		for (int id = 3; id < 5; id++)
		{
			GameObject building = Node(city, "Building" + id);
			building.transform.localPosition = new Vector3(id * 4 - 14, 0, 0);
			AddBuilding(building, id, id == 3 ? 1200 : 3000);

			GameObject construction = Node(city, "Construction" + id);
			construction.transform.localPosition = building.transform.localPosition;
			building.GetComponent<BuildingController>().Construction = construction;
		}

		for (int i = 0; i < 2; i++)
		{
			GameObject tinyBuild = Node(city, "TinyBuild" + i);
			tinyBuild.transform.localPosition = new Vector3(i * 4 - 2, -5, 0);
			tinyBuild.AddComponent<TinyBuildController>();

			Transform items = Node(tinyBuild.transform, "Items").transform;
			AddItem<CoinController>(items, "Coin", -0.6f);
			AddItem<BonusController>(items, "Bonus", 0.6f);
		}

		GameObject camera = new GameObject("MainCamera");
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 10;
		camera.AddComponent<CameraController>();

		new GameObject("TouchController").AddComponent<TouchController>();
		new GameObject("BuildsManager").AddComponent<BuildsManager>();
	}

	static void AddBuild(Transform city, int id, string name, int duration, int cost, int revenueMin, int revenueMax, int chance, int moneyThreshold)
	{
		GameObject node = Node(city, "Build" + id);
		node.tag = "Build";
		node.transform.localPosition = new Vector3(id * 3 - 3, 5, 0);

		BuildController build = node.AddComponent<BuildController>();
		build.Id = id;
		build.Name = name;
		build.DurationInSeconds = duration;
		build.InvestingCost = cost;
		build.InvestingRevenueMin = revenueMin;
		build.InvestingRevenueMax = revenueMax;
		build.InvestingProbability = chance;
		build.BuildImage = Sprite(name);

		Transform icons = Node(node.transform, "Icons").transform;
		Node(icons, "Arrow");
		Node(icons, "Clock");
		Node(icons, "Expoint");

		AddBuilding(node, id, moneyThreshold);
	}

	static void AddBuilding(GameObject node, int id, int moneyThreshold)
	{
		BuildingController building = node.AddComponent<BuildingController>();
		building.id = id;
		building.MoneyThreshold = moneyThreshold;
		building.BuildingClip = "Building";

		Animation(node, "BuildBlob", "Building");
		node.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
	}

	static void AddItem<T>(Transform items, string name, float x) where T : Component
	{
		GameObject item = Node(items, name);
		item.transform.localPosition = new Vector3(x, 1, -1);
		item.AddComponent<T>();
		Animation(item, "ItemIn", "Item", "ItemOut");
		item.AddComponent<BoxCollider>();
	}

	static void BuildCanvas()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		GuiManager gui = canvas.AddComponent<GuiManager>();
		Transform root = canvas.transform;

		Transform mainMenu = Node(root, "MainMenu").transform;
		Label(Node(mainMenu, "BestScore").transform, "Text", "");
		Button(mainMenu, "CircleNoADS", gui.OnNoAdsButtonClick);
		Transform mainMenuUpMenu = Node(mainMenu, "UpMenu").transform;
		Label(Node(mainMenuUpMenu, "BackgroundMoney").transform, "Text", "");
		Add<Image>(mainMenuUpMenu, "PersonAvatar");
		Button(mainMenuUpMenu, "NeedMoneyButton", gui.OnMainMenuNeedMoneyClick);
		Button(mainMenu, "PlayButton", gui.OnPlayButtonClick);
		Button(mainMenu, "ShopButton", gui.OnShopButtonClick);
		Button(mainMenu, "OptionsButton", gui.OnOptionsButtonClick);
		Button(mainMenu, "TutorialButton", gui.OnTutorialButtonClick);
		Button(mainMenu, "LeaderboardButton", gui.OnLeaderboardButtonClick);
		Button(mainMenu, "StarButton", gui.OnStarButtonClick);
		Button(mainMenu, "StudioButton", gui.OnShareButtonClick);
		Button(mainMenu, "ShareButton", gui.OnShowSocialButtonClick);
		Button(mainMenu, "BackButton", gui.OnBackButtonClick);

		Transform upMenu = Node(root, "UpMenu", false).transform;
		Label(Node(upMenu, "BackgroundMoney").transform, "Text", "");
		Button(upMenu, "NeedMoneyButton", gui.OnInGameNeedMoneyClick);
		Button(upMenu, "BackButton", gui.OnBackButtonClick);

		GameObject shopPanel = Node(root, "Shop", false);
		ShopController shop = shopPanel.AddComponent<ShopController>();
		for (int i = 0; i < 3; i++)
		{
			int person = i;
			Transform card = Node(shopPanel.transform, "Card" + i).transform;
			Add<Image>(card, "Avatar");
			Button(card, "BuyButton", () => shop.OnBuyButtonClick(person));
			Button(card, "SelectButton", () => shop.OnSelectButtonClick(person));
		}
		Button(shopPanel.transform, "BackButton", gui.OnBackButtonClick);

		// The game manager is kept across loads, so the button asks for the one that is kept.
		Transform needMoney = Node(root, "NeedMoney", false).transform;
		Button(Node(needMoney, "Card").transform, "WatchVideoButton", () => GameManager.Instance.OnWatchAdsButtonClick());
		Button(needMoney, "BackButton", gui.OnBackButtonClick);

		Transform bankrupt = Node(root, "Bankrupt", false).transform;
		Label(bankrupt, "MaxMoney", "");
		Button(bankrupt, "NewGameButton", gui.OnNewGameButtonClick);
		Button(bankrupt, "BackButton", gui.OnBackButtonClick);

		Label(root, "DebugText", "");

		GameObject newBest = Node(root, "BestScore", false);
		Animation(newBest, "BestScore_In", "BestScore_Out");
		Label(newBest.transform, "Text", "NEW BEST");

		GameObject weCanDoIt = Node(root, "WeCanDoIt", false);
		Animation(weCanDoIt, "WeCanDoIt_In", "WeCanDoIt_Out");
		weCanDoIt.AddComponent<Button>().onClick.AddListener(gui.OnWeCanDoItClick);
		Label(weCanDoIt.transform, "Text", "We can do it");

		GameObject bonusWindow = Node(root, "BonusWindow", false);
		Animation(bonusWindow, "WeCanDoIt_In", "WeCanDoIt_Out");
		Label(bonusWindow.transform, "Text", "Bonus: every chance rises");

		Transform shareWindow = Node(root, "ShareWindow", false).transform;
		Button(shareWindow, "FacebookButton", () => gui.OnSocialShareButtonClick(0));
		Button(shareWindow, "VKButton", () => gui.OnSocialShareButtonClick(1));
		Button(shareWindow, "CancelButton", gui.OnSocialCancelButtonClick);

		BuildMarket(root, gui);

		GameObject optionsPanel = Node(root, "Options", false);
		Options options = optionsPanel.AddComponent<Options>();
		Label(Button(optionsPanel.transform, "SoundsButton", options.OnSoundsButtonClick).transform, "Text", "");
		Label(Button(optionsPanel.transform, "MusicButton", options.OnMusicButtonClick).transform, "Text", "");
		Label(Button(optionsPanel.transform, "ShadowsButton", options.OnShadowsButtonClick).transform, "Text", "");
		Button(optionsPanel.transform, "BackButton", gui.OnBackButtonClick);

		GameObject tutorial = Node(root, "Tutorial", false);
		tutorial.AddComponent<Tutorial>();
		Label(tutorial.transform, "Text", "Tap a build, pay, wait, take the revenue.");
		Button(tutorial.transform, "BackButton", gui.OnBackButtonClick);

		Node(root, "SocialShare").AddComponent<SocialShare>();
	}

	static void BuildMarket(Transform root, GuiManager gui)
	{
		GameObject market = Node(root, "BuildsMarket", false);
		market.AddComponent<BuildsMarket>();
		GameObject cardNode = Node(Node(market.transform, "Cards").transform, "BuildCard");
		BuildCard card = cardNode.AddComponent<BuildCard>();

		Transform requestCard = Node(Node(cardNode.transform, "InvestRequest").transform, "Card").transform;
		Label(Button(requestCard, "PayButton", card.OnInvestPayButtonClick).transform, "CostText", "");
		Label(Node(requestCard, "MoneyIcon").transform, "MoneyText", "");
		Label(Node(requestCard, "TimeIcon").transform, "TimeText", "");
		Label(Node(requestCard, "ChanceIcon").transform, "ChanceText", "");
		Add<Image>(requestCard, "BigCircle");
		Label(requestCard, "BuildName", "");

		Transform progress = Node(cardNode.transform, "InvestProgress", false).transform;
		Transform progressCard = Node(progress, "Card").transform;
		Label(progressCard, "TimerText", "");
		Node(Node(progressCard, "Progressbar1").transform, "Progressbar2");
		Button(progressCard, "WatchVideoButton", card.OnWatchAdsButtonClick);
		Label(progressCard, "BuildName", "");
		Label(Node(progress, "MoneyIcon").transform, "MoneyText", "");
		Label(Node(progress, "TimeIcon").transform, "TimeText", "");
		Label(Node(progress, "ChanceIcon").transform, "ChanceText", "");

		foreach (string outcome in new[] { "Victory", "Defeat" })
		{
			Transform outcomeCard = Node(Node(cardNode.transform, outcome, false).transform, "Card").transform;
			Label(outcomeCard, "TextMoney", outcome == "Victory" ? "" : "No revenue");
			Transform persons = Node(outcomeCard, "Persons").transform;
			for (int i = 0; i < 3; i++)
			{
				Add<Image>(persons, "Person" + i).sprite = Sprite("Avatar" + i);
			}
			Button(outcomeCard, "AcceptButton", card.OnAcceptRevenueButtonClick);
		}

		Node(market.transform, "PaginationCircleSelect");
		Transform paginations = Node(market.transform, "Paginations").transform;
		for (int i = 0; i < 3; i++)
		{
			Node(paginations, "Circle" + i).transform.localPosition = new Vector3(i * 60 - 60, -800, 0);
		}
		Button(market.transform, "BackButton", gui.OnBackButtonClick);
	}

	static void BuildManagers()
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.Money = 1000;
		game.MoneyReducePerSecond = 1;
		game.RewardedMoney = 100;

		// Every sound clip is named after its field.
		SoundsManager sounds = new GameObject("SoundsManager").AddComponent<SoundsManager>();
		foreach (FieldInfo field in typeof(SoundsManager).GetFields())
		{
			if (field.FieldType == typeof(AudioClip))
			{
				field.SetValue(sounds, new AudioClip { name = field.Name });
			}
		}

		PersonsManager persons = new GameObject("PersonsManager").AddComponent<PersonsManager>();
		persons.Persons = new Person[3];
		for (int i = 0; i < 3; i++)
		{
			persons.Persons[i] = new Person { Avatar = Sprite("Avatar" + i), Avaible = i == 0, RevenuePercent = 10 * i, InvestingDurationPercent = 20 * i, Probability = 5 * i };
		}

		GameObject admob = new GameObject("AdmobManager");
		admob.AddComponent<AdmobManager>().DebugText = Label(admob.transform, "DebugText", "");

		new GameObject("GooglePlayManager").AddComponent<GooglePlayManager>();
		new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
	}
}
