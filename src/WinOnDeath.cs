/*
 * Links a death effect to the root's Health. Start switches off the emitters under the
 * ZombieKingDeathParticles child, and when Health raises Died, every emitter under this object is
 * enabled and a duplicated death sequence runs WaitAndDie on this transform.
 */
using UnityEngine;
using System;
using System.Linq;

public class WinOnDeath : MonoBehaviour {

	public ZombieKingDeathSequence deathSequence;

	void Awake () {

	}
	
	void Start () {

		// Only emitters under the ZombieKingDeathParticles child are disabled here; DeathLauncher
		// later enables all emitters under this object.
		ParticleEmitter[] par = GetComponentInChildren<ZombieKingDeathParticles>().GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter p in par)
		{
			p.enabled = false;
		}

		Health h = transform.root.GetComponentInChildrenSafe<Health>();
		h.Died += (_, __) => DeathLauncher();
	}

	void DeathLauncher()
	{
		ParticleEmitter[] par = GetComponentsInChildren<ParticleEmitter>();
		for(int i = 0; i<par.Count ();i++)
		{
			par[i].enabled = true;
		}


		// The coroutine is started on the returned instance rather than on the deathSequence
		// field.
		ZombieKingDeathSequence sequence = this.deathSequence.Duplicate<ZombieKingDeathSequence>();
		sequence.zombieKing = this.transform;
		sequence.StartCoroutine(sequence.WaitAndDie());
	}
}
