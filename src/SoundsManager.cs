using UnityEngine;

/// <summary>
/// Plays each game sound once while sounds are on, and the looping background music while music
/// is on and PlayBackGroundMusik(true) has asked for it.
/// </summary>
public class SoundsManager : SingletonPersistent<SoundsManager>
{
	public AudioClip Click;
	public AudioClip Coin;
	public AudioClip Pay;
	public AudioClip Build;
	public AudioClip BuildConstruction;
	public AudioClip Victory;
	public AudioClip Defeat;
	public AudioClip Flip;
	public AudioClip Bankrupt;
	public AudioClip BestScore;
	public AudioClip Bonus;
	public AudioClip BackgroundMusic;

	private AudioSource SoundsSource;
	private AudioSource MusicSource;
	private bool SoundsEnabled;
	private bool MusicEnabled;
	private bool MusicRequested;

	public override void Initialize()
	{
		Debug.Log("SoundsManager Initialize");

		SoundsSource = gameObject.AddComponent<AudioSource>();
		MusicSource = gameObject.AddComponent<AudioSource>();
		MusicSource.clip = BackgroundMusic;
		MusicSource.loop = true;
	}

	public void EnableSounds(bool state)
	{
		SoundsEnabled = state;
	}

	public void EnableMusic(bool state)
	{
		MusicEnabled = state;
		UpdateMusic();
	}

	public bool IsSoundsEnabled()
	{
		return SoundsEnabled;
	}

	public bool IsMusicEnabled()
	{
		return MusicEnabled;
	}

	public void PlayBackGroundMusik(bool state)
	{
		MusicRequested = state;
		UpdateMusic();
	}

	void UpdateMusic()
	{
		if (MusicEnabled && MusicRequested)
		{
			if (!MusicSource.isPlaying)
			{
				MusicSource.Play();
			}
		}
		else if (MusicSource.isPlaying)
		{
			MusicSource.Stop();
		}
	}

	void Play(AudioClip clip)
	{
		if (SoundsEnabled)
		{
			SoundsSource.PlayOneShot(clip);
		}
	}

	public void PlayClick() { Play(Click); }
	public void PlayCoin() { Play(Coin); }
	public void PlayPay() { Play(Pay); }
	public void PlayBuild() { Play(Build); }
	public void PlayBuildConstruction() { Play(BuildConstruction); }
	public void PlayVictory() { Play(Victory); }
	public void PlayDefeat() { Play(Defeat); }
	public void PlayFlip() { Play(Flip); }
	public void PlayBankrupt() { Play(Bankrupt); }
	public void PlayBestScore() { Play(BestScore); }
	public void PlayBonus() { Play(Bonus); }
}
