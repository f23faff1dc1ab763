using UnityEngine;

/// <summary>
/// A manager kept across scene loads. The copy that a reloaded scene brings destroys itself in
/// Awake without Initialize, so Initialize runs only once.
/// </summary>
public class SingletonPersistent<T> : Singleton<T> where T : Singleton<T>
{
	protected override void Awake()
	{
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
}
