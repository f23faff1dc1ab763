/// <summary>
/// The tutorial panel; its close button is the back button.
/// </summary>
public class Tutorial : Singleton<Tutorial>
{
	public bool IsShowen { get { return gameObject.activeSelf; } }

	public void Show(bool state)
	{
		gameObject.SetActive(state);
	}
}
