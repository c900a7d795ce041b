/*
 * On each Hit from the sibling WeaponAnimation, starts a coroutine that plays a random
 * special-attack sound from the root Enemy's audio package, flashes the screen and shakes the
 * camera.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(WeaponAnimation))]
public class MeanieHitFX : MonoBehaviour {
  public float pause_duration = 1;

  void Start() {
		GetComponent<WeaponAnimation>().Hit += (_, __) => 
    {
      StartCoroutine(Hit());
    }; 
  }
  
  IEnumerator Hit()
  {
    Static.SoundMaster.PlaySFX(transform.root.GetComponent<Enemy>().spawnType.audioPackage.attackSpecial.RandomElement());

    Static.ScreenFlash.Flash();
    Static.CameraShake.Shake();

    yield break;
  }
}
