/*
 * Builds a 3D path from local-space nodes by keying one AnimationCurve per axis, spaces the nodes
 * evenly in time from 0 to t, and reads the path back as world-space points. Update and the gizmo
 * draw rebuild the curves from nodes each time, so node edits show at once, even in the editor;
 * current caches the sampled polyline.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class Spline : MonoBehaviour {
	static Material lineMaterial;

	public bool show;
	
	// the three curves that make up the spline
	public AnimationCurve[] splineCurve =  new AnimationCurve[3];
	public List<Vector3> nodes = new List<Vector3>();
	public List<Vector3> current = new List<Vector3>();
	public float t = 10;
	public float curveSegments = 100;
	
	public Color sColor = Color.blue;
	
	public bool Show {
		get {
			return show;
		}
		set {
			show = value;
		}
	}
	
	/// <summary>
	/// Needs at least one node; it reads and writes the last node, converting between world and
	/// local space.
	/// </summary>
	public Vector3 End {
		get {
			return transform.TransformPoint(nodes[nodes.Count - 1]);
		}
		set {
			nodes[nodes.Count - 1] = transform.InverseTransformPoint(value);
		}
	}
	
	public void Update() {
		BuildCurve();
		
		// With t = 10 and curveSegments = 100 the step is 0.1, which gives roughly 101 sampled
		// points.
		current = Evaluate(0, t, t/curveSegments);
	}

	// evaluate the spline given a set of three floats for time
	public Vector3 Evaluate(float time) {
		Vector3 value = new Vector3();
		for (int i = 0; i < splineCurve.Length; i++) {
			value[i] = splineCurve[i].Evaluate(time);
		}
		// convert local space to world before returning
		return transform.TransformPoint(value);
	}

	public void BuildCurve() {
		// reset the splineCurves
		splineCurve[0] = new AnimationCurve();
		splineCurve[1] = new AnimationCurve();
		splineCurve[2] = new AnimationCurve();

		float timer = 0;
		for (int n =0; n < nodes.Count; n++) {
			// add keyframes
			for (int i = 0; i < splineCurve.Length; i++) {
				splineCurve[i].AddKey(timer, nodes[n][i]);
			}
			// calculates the time between nodes making t/n length so when we evaluate we get a correctly positioned node
			timer += t / (nodes.Count - 1);
			
		}
	}
		

		public List<Vector3> Evaluate(float s, float e, float delta) {
		List<Vector3> eval = new List<Vector3>();
		// Steps a local t from 0 up to the field this.t inclusive; delta must be positive or the
		// loop never ends.
		for (float t = 0; t <= this.t; t+=delta) {
			Vector3 value = new Vector3();
			for (int i = 0; i < splineCurve.Length; i++) {
				value[i] = splineCurve[i].Evaluate(t);
			}
			eval.Add(transform.TransformPoint(value));
		}
		return eval;
	}

	// draw a line for the path to take
	public void OnDrawGizmos() {
		if (show) {
			BuildCurve();
			current = Evaluate(0, t, 0.1f);
			for (int i = 1; i < current.Count; i++) {
				Gizmos.color = sColor;
				Gizmos.DrawLine(current[i-1], current[i]);
			}
		}
	}
}
