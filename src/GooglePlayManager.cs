/*
 * Activates the Play Games platform, signs the local user in, and posts GameManager's best score
 * once authentication reports success. Later score reports and the leaderboard and achievement
 * windows go through Unity's Social API.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GooglePlayManager : SingletonPersistent<GooglePlayManager>
{
	bool Authenticated;

	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	public override void Initialize()
	{
		Debug.Log("GooglePlayManager Initialize");

		PlayGamesPlatform.Activate();
		SignIn();
	}

	public void SignIn()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			// Posting here sends the stored best score as soon as sign-in succeeds.
			Authenticated = success;
			PostScoresToALeaderboard(SingletonPersistent<GameManager>.Instance.BestScore);
		});
	}

	public void PostScoresToALeaderboard(int value)
	{
		// Reports are silently skipped until sign-in has succeeded, and the report result is
		// ignored.
		if (Authenticated == false) return;

		Social.ReportScore(value, LEADERBOARD_ID, (bool success) =>
		{
		});
	}

	public void ShowAllLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowLeaderboard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(LEADERBOARD_ID);
	}

	public void ShowAchievementWindow()
	{
		Social.ShowAchievementsUI();
	}
}
