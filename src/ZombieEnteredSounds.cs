/*
 * Plays a weighted random clip whenever any enemy enters through a window, listening to the global
 * EnteredWindow event, and disposes of that subscription when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieEnteredSounds : MonoBehaviour {

	[System.Serializable]
	public class Clip {
		public AudioClip clip;
		public float probability;
	}

	public Clip[] clips;

	static System.Func<Clip, float> tx;

	List<System.IDisposable> disposables = new List<System.IDisposable>();

	// Use this for initialization
	void Start () {
		Static.Events.EnteredWindow.Subscribe((_, __) => MakeSound()).AddTo(disposables);
	}

	void OnDestroy() {
		this.disposables.Dispose();
	}

	void MakeSound() {
		// Each clip's probability is passed to RandomElement as the selector; a null pick or an
		// empty clip slot plays nothing.
		Clip clip = this.clips.RandomElement(c => c.probability);
		if (clip != null && clip.clip != null) {
			this.audio.PlayOneShot(clip.clip);
		}
	}
}
