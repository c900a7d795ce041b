/*
 * Lures enemies toward this object. A Detector's Adjacent stream adds each adjacent enemy to
 * attractedZombies and deactivates its AI. Every frame, Update deactivates those AIs again and
 * points their Movement at this root. Deactivate reactivates the AIs and sets dead once any AI is
 * found, which stops Update; a stream that completes removes its enemy and reactivates its AI.
 */
using System;
using UnityEngine;
using System.Reactive.Linq;
using System.Collections.Generic;

public class ZombieAttract : MonoBehaviour {
	Detector detector;
	public List<GameObject> attractedZombies;
	bool dead;
	
	// Use this for initialization
	void Start () {
		this.detector = GetComponent<Detector>();
		// Without a Detector nothing is ever added, so the list keeps its serialized contents.
		if (this.detector) {
			this.detector.Adjacent.Subscribe(this.HandleObstacle);
		}
	}

	public void Deactivate()
	{
		Debug.Log("BRAIN TOY DEACTIVATING");
		foreach(GameObject o in attractedZombies) 
		{
			Debug.Log(o);
			if(o)
			{

				AI ai = o.GetComponent<AI>();
				if(ai)
				{
					dead = true;
					Debug.Log(ai);
					ai.Activate();
				}
			}
		}
	}

	void HandleObstacle(IObservable<Collider> collider) {
		Enemy enemy = null;
		AI ai = null;
		collider.Subscribe(c => {

				enemy = c.GetComponent<Enemy>();
				if (enemy) {
					this.attractedZombies.Add(c.gameObject);
				}
				ai = c.GetComponent<AI>();
				if (ai)
				{
					ai.Deactivate();
				}
			}, () => {
				if (enemy) {
					this.attractedZombies.Remove(enemy.gameObject);
					if (ai) {
						ai.Activate();
					}
				}
		});
	}

	void Update () {

		// Nothing clears dead, so once it is set the pull stops for good.
		if(dead) return;

		foreach(GameObject o in attractedZombies) 
		{
			if(o)
			{

			AI ai = o.GetComponent<AI>();
			if(ai)
			{
				ai.Deactivate();
			}

			if(o.GetComponent<Enemy>())
			{
				Movement m = o.GetComponent<Movement>();
				MoveAnimation ma = o.GetComponent<MoveAnimation>();
				if(m)
				{
					m.enabled = true;
					m.Target = transform.root;
				}
				if(ma)
				{
					ma.enabled = true;
				}
			}
		}
	}
	}
}
