using UnityEngine;

/// <summary>
/// The base of every manager: Instance is the scene's object of type T, active or not, found on
/// first use and found again after a scene load destroyed the old one. Initialize runs once per
/// object before Instance first returns it, and Awake makes sure it has run.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T mInstance;
	private bool mInitialized;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				T[] objects = Resources.FindObjectsOfTypeAll<T>();
				mInstance = objects.Length > 0 ? objects[0] : null;
			}

			if (mInstance != null)
			{
				mInstance.EnsureInitialized();
			}

			return mInstance;
		}
	}

	private void EnsureInitialized()
	{
		if (mInitialized == false)
		{
			mInitialized = true;
			Initialize();
		}
	}

	public virtual void Initialize()
	{
		Debug.Log(GetType().Name + " Initialize");
	}

	protected virtual void Awake()
	{
		if (mInstance == null)
		{
			mInstance = (T)this;
		}

		EnsureInitialized();
	}
}
