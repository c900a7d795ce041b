/*
 * Keeps the list of goo patches and finds the one nearest a target. When a patch's Died event
 * fires, it removes that patch from the list and destroys its object; only patches added through
 * AddGoo get that hook.
 */
using UnityEngine;
using System.Collections.Generic;

public class GooManager : MonoBehaviour {

  public List<Goo> gooList;

  public List<Goo> GooList {
    get { return gooList; }
    set { gooList = value; }
  }

  Vector3 nearest_pos;

  float DistTo(Goo g) {
    return Vector3.Distance(g.transform.position, nearest_pos);
  }

  public Goo NearestGoo(Target position) {
    nearest_pos = position;
    return gooList.ArgMin(DistTo);
  }

  public bool GooExistsInside() {
    return gooList.Count > 0;
  }

  public void AddGoo(Goo goo) 
  {
    gooList.Add(goo);
    goo.Health.Died += GooDied;
  }

  void GooDied(Health h, DamageInfo d)
  {
    Goo goo = h.GetComponent<Goo>();
    gooList.Remove(goo);
    GameObject.Destroy(goo.gameObject);
  }
}
