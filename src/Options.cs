using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options panel: a switch each for sounds, music and shadows, each showing its state.
/// </summary>
public class Options : Singleton<Options>
{
	private Text SoundsText;
	private Text MusicText;
	private Text ShadowsText;

	public bool IsShowen { get { return gameObject.activeSelf; } }

	public override void Initialize()
	{
		Debug.Log("Options Initialize");

		SoundsText = transform.Find("SoundsButton").Find("Text").GetComponent<Text>();
		MusicText = transform.Find("MusicButton").Find("Text").GetComponent<Text>();
		ShadowsText = transform.Find("ShadowsButton").Find("Text").GetComponent<Text>();
	}

	public void Show(bool state)
	{
		gameObject.SetActive(state);
	}

	public void UpdateGUI()
	{
		SoundsText.text = "Sounds: " + (SingletonPersistent<SoundsManager>.Instance.IsSoundsEnabled() ? "ON" : "OFF");
		MusicText.text = "Music: " + (SingletonPersistent<SoundsManager>.Instance.IsMusicEnabled() ? "ON" : "OFF");
		ShadowsText.text = "Shadows: " + (SingletonPersistent<GameManager>.Instance.IsShadowsEnabled() ? "ON" : "OFF");
	}

	public void OnSoundsButtonClick()
	{
		var sounds = SingletonPersistent<SoundsManager>.Instance;
		sounds.EnableSounds(!sounds.IsSoundsEnabled());
		sounds.PlayClick();
		UpdateGUI();
	}

	public void OnMusicButtonClick()
	{
		var sounds = SingletonPersistent<SoundsManager>.Instance;
		sounds.EnableMusic(!sounds.IsMusicEnabled());
		sounds.PlayClick();
		UpdateGUI();
	}

	public void OnShadowsButtonClick()
	{
		var game = SingletonPersistent<GameManager>.Instance;
		game.EnableShadows(!game.IsShadowsEnabled());
		SingletonPersistent<SoundsManager>.Instance.PlayClick();
		UpdateGUI();
	}
}
