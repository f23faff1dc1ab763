using UnityEngine;

/// <summary>
/// Opens a social network's web share page for the game's store link.
/// </summary>
public class SocialShare : Singleton<SocialShare>
{
	public void ShareFB()
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(GuiManager.StoreUrl));
	}

	public void ShareVK()
	{
		Application.OpenURL("https://vk.com/share.php?url=" + System.Uri.EscapeDataString(GuiManager.StoreUrl));
	}
}
