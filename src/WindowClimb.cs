/*
 * Moves an enemy's root through a window in two coroutine phases. The first is an eased move from
 * the current position to the window's inside target over the climb clip's time. The second is a
 * linear move up to the clip's end time, toward the spring target when the spawn type asks for it.
 * Start reads the clip timings and hooks Cancel to the state's Exit; Cancel clears Climbing and
 * puts the root back outside if it is caught mid-climb. Events fire at the halfway point and on
 * arrival, and the global EnteredWindow event is raised after arrival.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class WindowClimb : MonoBehaviour {

	/// <summary>
	/// Defaults to one second and is replaced by the clip's timing when a clip is found; end_time
	/// stays zero otherwise, which skips the second phase.
	/// </summary>
	float climb_time = 1.0f;
	float end_time;

	public event Action climbedHalfWay;
	public event Action climbedIn;

	public bool Climbing {get; private set;}

	Window window;
	string animName;
	AnimationEvents ae;
	Movement movement;
	Navigation nav;

	// Use this for initialization
	void Start () {
		movement = transform.root.GetComponent<Movement>();
		nav = transform.root.GetComponent<Navigation>();
		StateMachineState me = GetComponent<StateMachineState>();
		me.Exit += Cancel;

		// Uses the first clip that matches the window-climb names; when none is found it logs an
		// error, keeps the default timings and leaves animName null.
		List<String> windowClimb = Static.AnimationTypes.windowClimb;
		ae = transform.root.GetComponentInChildrenSafe<AnimationEvents>();
		List<AnimationClip> clips = gameObject.transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetAnimationClipsForNames( windowClimb );
		AnimationTimings at = transform.root.GetComponentInChildrenSafe<AnimationTimings>();

		if(clips.Count > 0)
		{
			animName = clips[0].name;
			climb_time = at.GetTime(animName);
			end_time = at.GetEndTime(animName);
		}
		else
		{
			Debug.LogError( "Window climb can't find the animation clip!" );
		}
	}

	public void StartClimb(Window window)
	{
		Climbing = true;
		// The coroutine is wrapped with a condition on Climbing, which Cancel clears.
		StartCoroutine(Climb(window).While(() => Climbing));
	}

	IEnumerator Climb(Window window)
	{
		ae.Play(animName);

		this.window = window;

		float t = 0.0f;

		// Turns the model to face from the outside target toward the inside target.
		transform.root.gameObject.GetComponentInChildrenSafe<AnimationAccessor>().transform.rotation = Quaternion.LookRotation(window.InsideTarget - window.OutsideTarget);
		bool spring = transform.root.GetComponent<Enemy>().spawnType.springsInWindow;

		Vector3 start = this.transform.position;
		Vector3 end = window.InsideTarget;
		bool triggered = false;
		// Movement restriction is lifted for the scripted move and restored after the climb phase;
		// Cancel restores it as well.
		movement.restrict = false;
		while(t < climb_time) {
			float u = Mathf.SmoothStep(0.0f, 1.0f, t / climb_time);

			// Fires once, on the first frame that the eased progress passes one half.
			if (!triggered && u > 0.5f) {
				triggered = true;
				this.climbedHalfWay.Call();
			}

			// SmoothStep eases the move: at t = 0.25 of a 1-second climb, u is 0.15625, so the
			// root is about 16% of the way in.
			this.transform.root.position = Vector3.Lerp(start, end, u);
			t += Time.deltaTime;

			yield return null;
		}
		movement.restrict = true;

		// Snaps to the exact end, because the loop's last frame stops short of u = 1.
		this.transform.root.position = end;
		nav.current_tri_hint = Static.NavMeshDispenser.mesh.GetHintFromObject(window.InsideTargetObject);

		// Clearing window here means a later Cancel no longer moves the root back outside.
		this.window = null;
		this.climbedIn.Call();
		Static.Events.EnteredWindow.OnNext(this.transform.root.GetComponent<Enemy>(), window);

		start = end;
		if(spring)
			end = window.SpringTargetObject.transform.position;

		// Second phase: at climb 1 and end 1.5, t = 1.25 gives u = 0.5. Without spring, start and
		// end are equal, so the root holds still until end_time.
		while(t < end_time)
		{
			float u;

			u = (t - climb_time)/(end_time - climb_time);

			this.transform.root.position = Vector3.Lerp(start, end, u);
			t += Time.deltaTime;
			yield return null;
		}

		this.Climbing = false;
	}

	void Cancel()
	{
		Climbing = false;
		if(window) {
			// Runs only mid-climb: it returns the root to the outside target with the matching nav
			// hint.
			transform.root.position = window.OutsideTarget;
			nav.current_tri_hint = Static.NavMeshDispenser.mesh.GetHintFromObject(window.OutsideTargetObject);
			movement.restrict = true;
		}
		window = null;
	}
}
