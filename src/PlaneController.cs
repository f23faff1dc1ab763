using UnityEngine;

/// <summary>
/// The city's ground: while the player swipes it moves with the pointer, so that the city pans
/// under the finger.
/// </summary>
public class PlaneController : Singleton<PlaneController>
{
	private Vector3 LastPointer;

	void Update()
	{
		Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;

		if (Singleton<TouchController>.Instance.Swiping)
		{
			// Screen pixels turned into world units of the orthographic camera.
			float unitsPerPixel = 2f * Camera.main.orthographicSize / Screen.height;
			transform.localPosition += (pointer - LastPointer) * unitsPerPixel;
		}

		LastPointer = pointer;
	}
}
