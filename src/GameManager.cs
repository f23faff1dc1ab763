/*
 * Drives the round cycle and the saved player state. Start loads the save, refreshes builds and
 * GUI, then runs GameLoop: Starting (main menu and tutorial), Playing (money drains each second)
 * and Ending (bankrupt screen and scene reload). Ending starts GameLoop again, so the cycle
 * repeats. Control passes through public flags that GuiManager sets and these coroutines poll each
 * frame: PlayButtonClicked on GuiManager, and Restart, ReturnToMainMenu and GameOver here. Money,
 * BestScore, the chosen person, constructed buildings, builds in progress and the sound, music and
 * shadow settings are written as one space-separated string on pause or quit, and Load parses it
 * back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : SingletonPersistent<GameManager>, IRewardedVideoListner
{
	public enum GameState_t
	{
		MAIN_MENU,
		PLAY
	}

	public int Money = 1000;
	public GameState_t GameState;
	private int StartMoney;
	public int MoneyReducePerSecond = 1;
	public int BestScore;
	public bool DeleteSaves;
	public bool GameOver;
	public bool ReturnToMainMenu;
	public bool Restart;
	private bool mSceneLoaded;
	public bool FirstStart;
	private float DefaultShadowDistance;
	public int RewardedMoney;
	private bool NewBestShowen;
	public int LoadedPersonIndex;

	private const string PLAYER_SAVES = "PlayerSaves";

	/// <summary>
	/// Each phase runs to completion before the next begins, and Ending starts a fresh GameLoop.
	/// </summary>
	IEnumerator GameLoop()
	{
		yield return StartCoroutine(Starting());
		yield return StartCoroutine(Playing());
		yield return StartCoroutine(Ending());
	}

	/// <summary>
	/// Turning shadows on restores the distance captured in Initialize. If that distance was zero,
	/// IsShadowsEnabled reports false after either call.
	/// </summary>
	public void EnableShadows(bool state)
	{
		QualitySettings.shadowDistance = state ? DefaultShadowDistance : 0;
	}

	public bool IsShadowsEnabled()
	{
		return QualitySettings.shadowDistance > 0;
	}

	public override void Initialize()
	{
		Debug.Log("GameManager Initialize");

		DefaultShadowDistance = QualitySettings.shadowDistance;

		// The inspector value of Money becomes StartMoney, the amount added back after each
		// bankruptcy. It also becomes the first BestScore, which Load may replace.
		StartMoney = Money;
		BestScore = Money;

		// Ending relies on this callback to know when its scene reload has finished.
		SceneManager.sceneLoaded += SceneLoaded;

		SingletonPersistent<SoundsManager>.Instance.EnableSounds(true);
		SingletonPersistent<SoundsManager>.Instance.EnableMusic(true);
		EnableShadows(true);

		Singleton<Options>.Instance.UpdateGUI();
	}

	void SceneLoaded(Scene scene, LoadSceneMode mode)
	{
		Debug.Log("SceneLoaded: " + scene.buildIndex);
		mSceneLoaded = true;
	}

	/// <summary>
	/// Parses the string written by Save as tokens of the form key:value. Tokens with an unknown
	/// key or a value that fails to parse are skipped. A missing or empty save sets FirstStart, so
	/// Starting shows the tutorial.
	/// </summary>
	void Load()
	{
		string saveString = SecurePlayerPrefs.GetString(PLAYER_SAVES, string.Empty);
		FirstStart = saveString.Equals(string.Empty);

		// An empty separator array makes Split break on whitespace, which matches the single
		// spaces Save puts between tokens.
		string[] saves = saveString.Split(new char[0]);

		foreach (string save in saves)
		{
			if (save.StartsWith("person:"))
			{
				string valueString = save.Replace("person:", string.Empty);
				int personIndex;
				
				if (int.TryParse(valueString, out personIndex))
				{
					Debug.Log("Load person: " + personIndex);
					LoadedPersonIndex = personIndex;
					SingletonPersistent<PersonsManager>.Instance.SelectCurrentPeson(personIndex);
				}
			}
			else if (save.StartsWith("money:"))
			{
				string valueString = save.Replace("money:", string.Empty);
				int money;

				if (int.TryParse(valueString, out money))
				{
					Money = money;
					Debug.Log("Money " + Money);
				}
			}
			else if (save.StartsWith("bestscore:"))
			{
				string valueString = save.Replace("bestscore:", string.Empty);
				int bestScore;

				if (int.TryParse(valueString, out bestScore))
				{
					BestScore = bestScore;
					Debug.Log("BestScore " + BestScore);
				}
			}
			else if (save.StartsWith("constructed:"))
			{
				string valueString = save.Replace("constructed:", string.Empty);

				// Example: "constructed:2:5" leaves "2:5", so buildings 2 and 5 are marked
				// constructed. Each id is used directly as an index into Buildings.
				string[] constructedBuilds = valueString.Split(':');

				foreach (string constructedBuild in constructedBuilds)
				{
					int buildID;

					if (int.TryParse(constructedBuild, out buildID))
					{
						Singleton<BuildsManager>.Instance.Buildings[buildID].SetConstructed(true);
					}
				}
			}
			else if (save.StartsWith("build:"))
			{
				string valueString = save.Replace("build:", string.Empty);

				string[] buildAndTimeStrings = valueString.Split(':');

				// Example: "build:4:120" restores Builds[4] with RemainTime 120 in the investing
				// state. Tokens without exactly one id and one time are ignored.
				if (buildAndTimeStrings.Length == 2)
				{
					int id;
					int time;

					if (int.TryParse(buildAndTimeStrings[0], out id))
					{
						if (int.TryParse(buildAndTimeStrings[1], out time))
						{
							var build = Singleton<BuildsManager>.Instance.Builds[id];
							build.RemainTime = time;
							build.SetState(BuildController.State_t.INVESTING_IN_PROCESS);
							Debug.Log("Build " + build.Id);
						}
					}
				}
			}
			else if (save.StartsWith("sounds:"))
			{
				string valueString = save.Replace("sounds:", string.Empty);
				bool state;

				// Save writes bools as True or False, and bool.TryParse accepts these regardless
				// of case.
				if (bool.TryParse(valueString, out state))
				{
					SingletonPersistent<SoundsManager>.Instance.EnableSounds(state);
					Debug.Log("Sounds " + state);
				}
			}
			else if (save.StartsWith("music:"))
			{
				string valueString = save.Replace("music:", string.Empty);
				bool state;
				
				if (bool.TryParse(valueString, out state))
				{
					SingletonPersistent<SoundsManager>.Instance.EnableMusic(state);
					Debug.Log("Music " + state);
				}
			}
			else if (save.StartsWith("shadows:"))
			{
				string valueString = save.Replace("shadows:", string.Empty);
				bool state;

				if (bool.TryParse(valueString, out state))
				{
					EnableShadows(state);
					Debug.Log("Shadows " + state);
				}
			}
		}

		Singleton<Options>.Instance.UpdateGUI();
	}

	/// <summary>
	/// Writes tokens such as "person:0 money:950 bestscore:1200 constructed:1:3 build:4:120
	/// sounds:True music:True shadows:False". The constructed token appears only when at least one
	/// building is constructed. There is one build token per non-null build still investing.
	/// </summary>
	void Save()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

		stringBuilder.Append("person:");
		stringBuilder.Append(SingletonPersistent<PersonsManager>.Instance.CurrentPersonIndex);
		stringBuilder.Append(" money:");
		stringBuilder.Append(Money);
		stringBuilder.Append(" bestscore:");
		stringBuilder.Append(BestScore);

		var buildings = Singleton<BuildsManager>.Instance.Buildings;

		bool _constructed = false;

		for (int i = 0; i < buildings.Length; i++)
		{
			if (buildings[i].IsConstructed() == true)
			{
				if (_constructed == false)
				{
					stringBuilder.Append(" constructed");
					_constructed = true;
				}

				// Every id gets a leading colon, so the first id follows the key directly.
				stringBuilder.Append(':');
				stringBuilder.Append(buildings[i].id);
			}
		}

		var builds = Singleton<BuildsManager>.Instance.Builds;

		for (int i = 0; i < builds.Length; i++)
		{
			var build = builds[i];

			if (build != null)
			{
				if (build.State == BuildController.State_t.INVESTING_IN_PROCESS)
				{
					stringBuilder.Append(" build:");
					stringBuilder.Append(i);
					stringBuilder.Append(':');
					stringBuilder.Append(build.RemainTime);

					Debug.Log("Build!");
				}
			}
		}

		stringBuilder.Append(" sounds:");
		stringBuilder.Append(SingletonPersistent<SoundsManager>.Instance.IsSoundsEnabled());
		stringBuilder.Append(" music:");
		stringBuilder.Append(SingletonPersistent<SoundsManager>.Instance.IsMusicEnabled());
		stringBuilder.Append(" shadows:");
		stringBuilder.Append(IsShadowsEnabled());

		Debug.Log("saveString: " + stringBuilder);

		SecurePlayerPrefs.SetString(PLAYER_SAVES, stringBuilder.ToString());
	}

	public void EnableCity(bool state)
	{
		Singleton<CameraController>.Instance.enabled = state;
		Singleton<PlaneController>.Instance.enabled = state;
		Singleton<TouchController>.Instance.enabled = state;
		Singleton<BuildsManager>.Instance.enabled = state;
	}

	void Start()
	{
		// With DeleteSaves set, PlayerPrefs are cleared before Load reads the save.
		if (DeleteSaves)
		{
			PlayerPrefs.DeleteAll();
		}

		Load();

		Singleton<BuildsManager>.Instance.UpdateBuildsOptions();
		Singleton<GuiManager>.Instance.UpdateGUI(null);

		SingletonPersistent<SoundsManager>.Instance.PlayBackGroundMusik(true);

		StartCoroutine(GameLoop());
	}

	/// <summary>
	/// BestScore rises whenever Money passes it. The new-best popup is scheduled one second later,
	/// once per round, because NewBestShowen is reset only in Ending after a bankruptcy. Example:
	/// BestScore 1000, Money 990, AddMoney(50) makes both 1040.
	/// </summary>
	public void AddMoney(int money)
	{
		Money += money;
	
		Singleton<BuildsManager>.Instance.UpdateBuildings();

		if (Money > BestScore)
		{
			BestScore = Money;
			if (NewBestShowen == false)
			{
				Invoke("ShowNewBest", 1f);
				NewBestShowen = true;
			}
		}
	}

	IEnumerator Starting()
	{
		Debug.Log("Starting");

		GameState = GameState_t.MAIN_MENU;

		// On a restart the menu wait is skipped and play begins at once. Otherwise the game stays
		// paused until the Play button sets PlayButtonClicked, which is cleared first so an
		// earlier click does not count.
		if (Restart == false)
		{
			SetGamePause(true);

			Singleton<GuiManager>.Instance.ShowMainMenu(true);
			Singleton<GuiManager>.Instance.ShowUpMenu(false);
			Singleton<GuiManager>.Instance.UpdateGUI();

			Singleton<GuiManager>.Instance.PlayButtonClicked = false;

			while (Singleton<GuiManager>.Instance.PlayButtonClicked == false)
			{
				yield return null;
			}
		}

		Singleton<GuiManager>.Instance.ShowMainMenu(false);
		Singleton<GuiManager>.Instance.ShowUpMenu(true);
		Singleton<GuiManager>.Instance.ShowBankrupt(false);
		Singleton<GuiManager>.Instance.UpdateGUI();
		
		Restart = false;

		// FirstStart comes from Load, so the tutorial opens only when no save existed, and this
		// phase waits until it is closed.
		if (FirstStart == true)
		{
			FirstStart = false;

			Singleton<Tutorial>.Instance.Show(true);

			while (Singleton<Tutorial>.Instance.IsShowen == true)
			{
				yield return null;
			}
		}

		yield return null;
	}

	IEnumerator Playing()
	{
		GameState = GameState_t.PLAY;

		// Unpausing starts the per-second money drain. The flags are cleared before the wait so
		// values left over from the last round cannot end this one at once.
		SetGamePause(false);

		ReturnToMainMenu = false;
		GameOver = false;

		while (ReturnToMainMenu == false && GameOver == false)
		{
			yield return null;
		}

		yield return null;
	}

	IEnumerator Ending()
	{
		SetGamePause(true);

		// Only a bankruptcy shows the bankrupt panel. A return to the menu skips straight to a new
		// GameLoop without reloading the scene.
		if (GameOver == true)
		{
			Debug.Log("GameOver");

			Singleton<GuiManager>.Instance.ShowBankrupt(true);
			Singleton<GuiManager>.Instance.UpdateGUI();

			ReturnToMainMenu = false;
			Restart = false;

			// Waits for either the Back path or the new-game button. Restart set here makes the
			// next Starting skip the menu.
			while (ReturnToMainMenu == false && Restart == false)
			{
				yield return null;
			}

			// Example: bankrupt at 0 with StartMoney 1000 restarts with 1000.
			Money += StartMoney;
			NewBestShowen = false;
		
			SceneManager.LoadScene(0);
			// LoadScene finishes on the next frame, so the flag cleared right after the call is
			// set again by SceneLoaded once the reload completes.
			mSceneLoaded = false;

			while (mSceneLoaded == false)
			{
				yield return null;
			}
		}

		StartCoroutine(GameLoop());
	}

	/// <summary>
	/// Pausing disables the city controllers and cancels every pending Invoke on this component,
	/// which also drops a scheduled ShowNewBest or Reward. Unpausing runs EverySecond after one
	/// second and then every second.
	/// </summary>
	public void SetGamePause(bool state)
	{
		EnableCity(!state);

		if (state == true)
		{
			CancelInvoke();
		}
		else
		{
			InvokeRepeating("EverySecond", 1f, 1f);
		}
	}

	void Update()
	{
		// The escape key, which is the Android back button, routes to the same Back logic as the
		// on-screen back button.
		if (Input.GetKeyDown("escape"))
		{
			Singleton<GuiManager>.Instance.Back();
		}
	}

	void OnApplicationQuit()
	{
		Save();

		// GooglePlayManager skips the post unless sign-in succeeded.
		SingletonPersistent<GooglePlayManager>.Instance.PostScoresToALeaderboard(BestScore);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Saves whenever the application is paused, not only on quit.
		if (pauseStatus)
		{
			Save();
		}
	}

	void EverySecond()
	{
		// Money never drops below zero. Example: Money 3 with MoneyReducePerSecond 5 becomes 0,
		// which sets GameOver, and Playing ends on its next frame check.
		Money = Mathf.Max(0, Money - MoneyReducePerSecond);

		Singleton<GuiManager>.Instance.UpdateGUI();

		if (Money <= 0)
		{
			GameOver = true;
		}
	}

	public void OnWatchAdsButtonClick()
	{
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		SingletonPersistent<AdmobManager>.Instance.ShowRewardedVideo(this);
	}

	/// <summary>
	/// The ad manager receives this object as the listener in OnWatchAdsButtonClick. The reward is
	/// paid half a second after the video finishes.
	/// </summary>
	public void onRewardedVideoFinished()
	{
		Invoke("Reward", 0.5f);
	}

	void ShowNewBest()
	{
		Singleton<GuiManager>.Instance.ShowNewBest();
	}

	void Reward()
	{
		AddMoney(RewardedMoney);
		Singleton<GuiManager>.Instance.UpdateGUI();
		SingletonPersistent<SoundsManager>.Instance.PlayCoin();
	}
}
