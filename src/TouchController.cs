using UnityEngine;

/// <summary>
/// Reads the first touch, or the mouse. A press that moves more than SwipeThreshold pixels is a
/// swipe until release; a press released without swiping is a tap, and the object it hits gets
/// OnClick.
/// </summary>
public class TouchController : Singleton<TouchController>
{
	public float SwipeThreshold = 10f;

	private bool Pressed;
	private Vector3 PressedPosition;

	public bool Swiping { get; private set; }

	void Update()
	{
		Vector3 position;
		bool down;
		bool up;

		if (Input.touchCount > 0)
		{
			var touch = Input.GetTouch(0);
			position = touch.position;
			down = touch.phase == TouchPhase.Began;
			up = touch.phase == TouchPhase.Ended;
		}
		else
		{
			position = Input.mousePosition;
			down = Input.GetMouseButtonDown(0);
			up = Input.GetMouseButtonUp(0);
		}

		if (down)
		{
			Pressed = true;
			PressedPosition = position;
		}

		if (Pressed && (position - PressedPosition).magnitude > SwipeThreshold)
		{
			Swiping = true;
		}

		if (Pressed && up)
		{
			if (!Swiping)
			{
				Tap(position);
			}

			Pressed = false;
			Swiping = false;
		}
	}

	void Tap(Vector3 position)
	{
		RaycastHit hit;

		if (Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit))
		{
			hit.collider.SendMessage("OnClick");
		}
	}

	void OnDisable()
	{
		Pressed = false;
		Swiping = false;
	}
}
