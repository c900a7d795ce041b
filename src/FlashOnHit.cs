/*
 * Flashes the screen whenever the sibling WeaponAnimation raises its Hit event.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponAnimation))]
public class FlashOnHit : MonoBehaviour {

  void Start() {
    GetComponent<WeaponAnimation>().Hit += (_, __) => {Static.ScreenFlash.Flash();};  
  }
}
