/*
 * Describes a window that enemies climb through: its target positions, its Boards, its vision cone
 * and an optional Mount. Start gathers the child components and subscribes to a child Detector's
 * Adjacent stream. Each inner stream raises obstacleCount as its items arrive and lowers it when
 * it completes, so IsBlocked holds while the count is not zero. A WindowGuardian seen by that
 * stream is told it is blocking this window and is released on completion.
 */
using UnityEngine;
using System;
using System.Reactive;
using System.Reactive.Linq;

public class Window : MonoBehaviour {

	/// <summary>
	/// Raised for each adjacent collider item and lowered on stream completion; because the field
	/// is public, outside writes also change IsBlocked.
	/// </summary>
	public int obstacleCount = 0;

	[SerializeField] Transform mountSpawn;

	[SerializeField] Transform inside_target;
	[SerializeField] Transform outside_target;
	[SerializeField] Transform grenade_target;
	[SerializeField] Transform close_grenade_target;
	public Transform spell_target;

	public GameObject SpringTargetObject;
	public GameObject ChargeStart;

	public AccessTokens AccessTokens { get; private set; }
	public Boards Boards { get; private set; }
	public VisionCone View { get; private set; }

	public bool IsBlocked { get {return obstacleCount != 0;}}

	public Transform MountSpawn { get { return mountSpawn; } }
	/// <summary>
	/// Open reads Boards directly and fails when Boards is null, whereas Boarded returns false in
	/// that case; both depend on Start having run.
	/// </summary>
	public bool Open { get { return this.Boards.health.Dead; } }
	public bool Boarded { get { return this.Boards && !this.Boards.health.Dead; } }

	public Vector3 OutsideTarget { get { return this.outside_target.position; } }
	public GameObject InsideTargetObject { get {return this.inside_target.gameObject;}}
	public GameObject OutsideTargetObject { get {return this.outside_target.gameObject;}}

	/// <summary>
	/// Relies on Mount's implicit bool conversion, so an unset Mount gives false.
	/// </summary>
	public bool HasMount()
	{
		if(Mount) return true;
		else      return false;
	}
	public Mount Mount {get; set;}

	public Vector3 InsideTarget {
		get { return this.inside_target.position; }
	}

	public Vector3 GrenadeTarget {
		get {
			return this.grenade_target.position;
		}
	}

	public Vector3 CloseGrenadeTarget {
		get {
			return this.close_grenade_target.position;
		}
	}

	// Use this for initialization
	void Start () {
		this.Boards = this.GetComponentInChildrenSafe<Boards>();
		this.View = this.GetComponentInChildrenSafe<VisionCone>();
		this.AccessTokens = GetComponent<AccessTokens>();
		// Reset before the detector subscription below begins raising it.
		this.obstacleCount = 0;

		this.GetComponentInChildrenSafe<Detector>().Adjacent.Subscribe(HandleObstacle);
	}

	/// <summary>
	/// Each inner observable is one adjacency episode: every item increments the count, and
	/// completion decrements it once. invader is local to the episode, so completion clears only
	/// the guardian last seen by that stream.
	/// </summary>
	void HandleObstacle(IObservable<Collider> collider) {
		WindowGuardian invader = null;
		collider.Subscribe(c => {
			invader = c.GetComponent<WindowGuardian>();
			if (invader) {
				invader.BlockingWindow = this;
			}
			++this.obstacleCount;
		}, () => {
			if (invader) {
				invader.BlockingWindow = null;
			}
			--this.obstacleCount;
		});
	}
}
