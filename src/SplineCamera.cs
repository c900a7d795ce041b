/*
 * Flies the object along named Spline paths while turning it toward lookAtTarget, and can bring it
 * back to a saved pose. SavePosition records the pose that Back returns to and that InUse measures
 * against, so it should run before FollowPath. FollowPath and Back are coroutines meant for
 * StartCoroutine, and they set the flags that Animating reports while they run. AddCameraPath
 * spawns a spline from splinePrefab and registers it by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[ExecuteInEditMode()]
public class SplineCamera : MonoBehaviour {
	// store the current paths inspirational camera path
	public Transform splinePrefab;

	public Transform lookAtTarget;
	
	public Vector3 startPosition;
	
	public Quaternion startRotation;
	public bool followingPath;
	
	bool goingback;
	
	public float speedUp;
	public List<Path> paths = new List<Path>();
	
	public void Start() {
	}
	
	public void SavePosition() {
		startPosition = transform.position;
		startRotation = transform.rotation;
	}
	
	public bool InUse {
		get {
			return Vector3.Distance(transform.position, startPosition) > 0.05f;
		}
	}
	
	public bool Animating {
		get {
			return followingPath || goingback;
		}
	}
	
	public bool Ready {
		get {
			return paths.Count > 0;
		}
	}
	
	/// <summary>
	/// Linear search: the first path with the name wins, and an unknown name throws
	/// ArgumentException.
	/// </summary>
	public Path this[string n] {
		get {
			foreach (Path p in paths) {
				if (p.name == n)
					return p;
			}
			throw new System.ArgumentException("invalid path name " + n);
		}
	}
		
	public IEnumerator FollowPath(string path)  {
		speedUp = 1;
		Path p = this[path];
		followingPath = true;
		float amount = 0.0f;
		Quaternion fromRotation = transform.rotation;
		while (amount < 1f) {
			amount += Time.deltaTime * speedUp;
			// amount runs from 0 to 1 in about 1/speedUp seconds, and SmoothStep maps it to spline
			// time 0 to 10, so the whole path is covered only when the spline's t is 10.
			transform.position = p.spline.Evaluate(Mathf.SmoothStep(0, 10, amount));
			Quaternion newFace = Quaternion.LookRotation(lookAtTarget.position - transform.position);
			// Doubling amount finishes the turn halfway along the path: at amount 0.25, SmoothStep
			// gives 0.5.
			transform.rotation = Quaternion.Slerp(fromRotation, newFace, Mathf.SmoothStep(0, 1, amount * 2));
			yield return 1;
		}
		followingPath = false;
		transform.position = p.spline.End;
	}
	
	public IEnumerator Back() {
		speedUp = 1;
		goingback = true;
		Vector3 sp = transform.position;
		Quaternion end = transform.rotation;
		float amount = 0.0f;
		while (amount < 1f) {
			amount += Time.deltaTime * speedUp;
			transform.position = Vector3.Lerp(sp, startPosition, Mathf.SmoothStep(0, 1, amount));
			transform.rotation = Quaternion.Slerp(end, startRotation, Mathf.SmoothStep(0, 1, amount));
			yield return 1;
		}
		transform.position = startPosition;
		goingback = false;
	}
	
	/// <summary>
	/// Starts the spline at the camera position and then appends nodes further points, so the
	/// spline holds nodes + 1 entries.
	/// </summary>
	public void AddCameraPath(int nodes, string pathName) {
		
			
		Transform newSpline = Instantiate(splinePrefab, transform.position, Quaternion.identity) as Transform;
		newSpline.name = pathName;
		Spline spline = newSpline.GetComponent<Spline>();
		spline.nodes.Add(this.camera.transform.position);
		spline.sColor = new Color(Random.value, Random.value, Random.value);
		for (int i =0; i < nodes; i++) {
			Vector3 local = this.camera.transform.position;
			Vector3 newN = new Vector3(local.x + i, local.y, local.z);
			spline.nodes.Add(newN);
		}

		Path p = new Path();
		p.spline = spline;
		p.name = pathName;
		paths.Add(p);
	}

}
	[System.Serializable]
	public class Path {
		public Spline spline;
		public string name; 
	}
