/*
 * The game's input, behind Static.Input. Each frame it turns the touches (or, with no touch, the
 * left mouse button) into DOWN, DRAG, UP and TAP events: a press that moves farther than
 * dragThreshold drags, one released before that taps. Each event goes to the input layers from
 * the highest down and stops at the first layer that consumes it. A tap that no layer consumed
 * goes to the world under it: the Clickable hit is clicked, else the Window hit, else the ground
 * at the point hit. The Android back key (Escape) comes as a BACKBUTTONANDROID event on layer 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// How far, in normalised screen units, a press moves before it is a drag.
	/// </summary>
	public float dragThreshold = 0.02f;

	public event Action<object, Vector3, InputEventType> GroundClicked;
	public event Action<Window> WindowClicked;
	public event Action<Enemy> EnemyClicked;

	readonly SortedDictionary<int, Subject<InputEvent>> layers = new SortedDictionary<int, Subject<InputEvent>>();

	class Press
	{
		public Vector3 start, last;
		public bool dragging;
	}

	// by touch finger id; the mouse is MousePointer
	readonly Dictionary<int, Press> presses = new Dictionary<int, Press>();
	const int MousePointer = -1;

	public IObservable<InputEvent> this[int layer]
	{
		get { return Layer(layer); }
	}

	Subject<InputEvent> Layer(int layer)
	{
		Subject<InputEvent> s;
		if (!layers.TryGetValue(layer, out s))
		{
			s = new Subject<InputEvent>();
			layers[layer] = s;
		}
		return s;
	}

	/// <summary>
	/// Raises EnemyClicked; a clicked Enemy calls it.
	/// </summary>
	public void ClickedEnemy(Enemy enemy)
	{
		if (EnemyClicked != null)
			EnemyClicked(enemy);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Layer((int)InputLayer.DEFAULT).OnNext(new InputEvent(InputEventType.BACKBUTTONANDROID, Normalise(Input.mousePosition)));
		}

		if (Input.touchCount > 0)
		{
			foreach (Touch t in Input.touches)
			{
				Track(t.fingerId, t.position, t.phase == TouchPhase.Began,
				      t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled, t.phase == TouchPhase.Canceled);
			}
		}
		else
		{
			Track(MousePointer, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), false);
		}
	}

	void Track(int pointer, Vector2 screen, bool down, bool up, bool cancelled)
	{
		Vector3 pos = Normalise(screen);
		Press p;
		if (down)
		{
			presses[pointer] = new Press { start = pos, last = pos };
			Dispatch(new InputEvent(InputEventType.DOWN, pos));
		}
		if (!presses.TryGetValue(pointer, out p))
			return;

		if (!p.dragging && (pos - p.start).magnitude > dragThreshold)
			p.dragging = true;
		if (p.dragging && pos != p.last)
			Dispatch(new InputEvent(InputEventType.DRAG, pos));
		p.last = pos;

		if (up)
		{
			presses.Remove(pointer);
			Dispatch(new InputEvent(InputEventType.UP, pos));
			if (!p.dragging && !cancelled)
				Dispatch(new InputEvent(InputEventType.TAP, pos));
		}
	}

	void Dispatch(InputEvent e)
	{
		// a handler may open new layers, so the keys are copied first
		foreach (int layer in layers.Keys.Reverse().ToArray())
		{
			layers[layer].OnNext(e);
			if (e.consumed)
				return;
		}

		if (e.Is(InputEventType.TAP))
			ClickWorld(e);
	}

	void ClickWorld(InputEvent e)
	{
		Camera cam = Camera.main;
		if (!cam)
			return;

		RaycastHit hit;
		if (!Physics.Raycast(cam.ScreenPointToRay(new Vector3(e.position.x * Screen.width, e.position.y * Screen.height, 0)), out hit))
			return;

		Clickable clickable = Find<Clickable>(hit.transform);
		if (clickable)
		{
			clickable.Clicked(hit.point);
			return;
		}

		Window window = Find<Window>(hit.transform);
		if (window)
		{
			if (WindowClicked != null)
				WindowClicked(window);
			return;
		}

		if (GroundClicked != null)
			GroundClicked(this, hit.point, e.type);
	}

	// the component on t or its nearest parent that has one
	static T Find<T>(Transform t) where T : Component
	{
		for (; t; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c)
				return c;
		}
		return null;
	}

	static Vector3 Normalise(Vector2 screen)
	{
		return new Vector3(screen.x / Screen.width, screen.y / Screen.height, 0);
	}
}
