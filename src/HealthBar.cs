/*
 * Draws a screen-space bar that tracks the health of its parent object. Start hooks Hit and
 * Healed, then detaches the bar from the parent but keeps the parent for positioning. Each frame,
 * Update projects that parent to screen coordinates and centres a rectangle of the current width
 * there.
 */
using UnityEngine;

/// <summary>
/// Needs to be held by a gui texture.
/// </summary>
public class HealthBar : MonoBehaviour {
  public float startingWidth = 64;
  public float height = 10;
  GUITexture bar;
  Health health;
  public float currentWidth;
  public float yOffset;
  public float xOffset;
  Transform originalParent;
  
  public void Start()
  {
    bar = GetComponent<GUITexture>();
    health = transform.parent.GetComponent<Health>();
    health.Hit += Hit;
    health.Healed += Healed;
    currentWidth = startingWidth;
    originalParent = transform.parent;

    transform.parent = null;
    transform.position = Vector3.zero;

    bar.enabled = false;
    
    ChangeWidthToReflectHealth();
    Appear();
  }
  
  
  public void Appear()
  {
    bar.enabled = true;
  }
  
  public void Disappear()
  {
    bar.enabled = false;
  }
  
  void Hit(Health hp, DamageInfo dmg)
  {
    ChangeWidthToReflectHealth();
    Appear();
  }
  
  void Healed(Health hp, object amount)
  {
    ChangeWidthToReflectHealth();
    Appear();
  }
  
  void ChangeWidthToReflectHealth()
  {
    // Width is the health fraction times startingWidth; at 30 of 60 HP and a starting width of 64,
    // the bar is 32 pixels wide.
    currentWidth = (health.HP / health.max_hp) * startingWidth;
  }
  
  
  void Update()
  {
    Vector3 pos = Camera.mainCamera.WorldToScreenPoint(originalParent.position);
    Rect screenPosition = new Rect(pos.x + xOffset - currentWidth / 2, pos.y + yOffset - height / 2, currentWidth, height);
    bar.pixelInset = screenPosition;
  }
}
