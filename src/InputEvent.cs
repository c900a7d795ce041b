/*
 * One touch or mouse happening, as InputManager sends it down the input layers. The position is
 * normalised: (0,0) is the bottom left of the screen and (1,1) the top right. A layout that
 * passes the event on tags it with its item in data. Consume marks it consumed, and then it
 * reaches no lower layer and no handler after the consuming one.
 */
using UnityEngine;

public class InputEvent
{
	public InputEventType type;
	public Vector3 position;
	public object data;
	public bool consumed;

	public InputEvent(InputEventType type, Vector3 position)
	{
		this.type = type;
		this.position = position;
	}

	public bool Is(InputEventType t)
	{
		return (type & t) != 0;
	}

	public T GetData<T>() where T : class
	{
		return data as T;
	}

	/// <summary>
	/// The rect is in GUI pixels, with y running down from the top of the screen.
	/// </summary>
	public bool InRect(Rect rect)
	{
		return rect.Contains(new Vector2(position.x * Screen.width, (1 - position.y) * Screen.height));
	}
}
