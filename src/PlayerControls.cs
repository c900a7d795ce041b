/*
 * Turns input into player actions. Start subscribes to the ground and window click events on
 * Static.Input, and OnDestroy removes those handlers. A ground click inside the level switches to
 * the move state and targets that point. A click outside sends the player to the nearest window: a
 * coroutine waits for arrival, then sets WindowGuardian's current window and turns the model
 * toward the outside target. ClickForZombies attacks the nearest zombie near the click.
 * delayGroundClicks suppresses both kinds of click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Movement))]
public class PlayerControls : MonoBehaviour 
{
	// References.
	[SerializeField]
	StateMachineState move_state;

	Movement movement;

    AnimationAccessor accessor;

    public bool delayGroundClicks;

    public float outsideEnemyAttackRadius = 2.0f;
    public float insideEnemyAttackRadius = 2.0f;

	void Start ()
	{
		movement = GetComponent<Movement>();
        accessor = this.GetComponentInChildrenSafe<AnimationAccessor>();
        Static.Input.GroundClicked += GroundClicked;
        Static.Input.WindowClicked += WindowClicked;
        delayGroundClicks = false;
	}

    void OnDestroy()
    {
        Static.Input.GroundClicked -= GroundClicked;
        Static.Input.WindowClicked -= WindowClicked;
    }
	
	/// <summary>
	/// A cached triangle hint that Inside reads and updates by reference, shared by both click
	/// handlers.
	/// </summary>
	int click_hint = -1;

    internal bool ClickForZombies(object sender, Vector3 position, InputEvent e)
    {
        if (delayGroundClicks)
        {
            return false;
        }

        // The click's side of the walls decides which zombies qualify: only those whose IsInside
        // matches, within that side's attack radius. The method returns true only if an attack was
        // made.
        if (Static.LevelData.Inside(position, movement.radius, ref click_hint))
        {
            GameObject zombie = GetClosestInsideZombieInAttackRadiusToClick(position);

            if (zombie)
            {
                AttackZombie(zombie, e);
                return true;
            }
        }
        else
        {
            GameObject zombie = GetClosestOutsideZombieInAttackRadiusToClick(position);
            
            if (zombie)
            {
                AttackZombie(zombie, e);
                return true;
            }
        }
        return false;
    }
	
	void GroundClicked(object sender, Vector3 position, InputEventType type)
	{
        if (delayGroundClicks)
        {
            return;
        }

        if (Static.LevelData.Inside(position, movement.radius, ref click_hint))
        {
            move_state.SwitchTo();
            movement.Target = position;
        }
        else
        {
            Window w = Static.LevelData.NearestWindow(position);
            // Clicks outside the level are redirected to the nearest window.
            WindowClicked(w);
        }
	}

    GameObject GetClosestInsideZombieInAttackRadiusToClick(Vector3 position)
    {
        return GetClosestZombieInAttackRadiusToClick(position, true);
    }
    GameObject GetClosestOutsideZombieInAttackRadiusToClick(Vector3 position)
    {
        return GetClosestZombieInAttackRadiusToClick(position, false);
    }

    /// <summary>
    /// Scans every spawned zombie, using a strict less-than on XZ distance. With radius 2 and
    /// zombies at 1.5, 0.8 and 2.0, the one at 0.8 wins and the one at 2.0 is excluded. On a tie,
    /// the zombie found first is kept.
    /// </summary>
    GameObject GetClosestZombieInAttackRadiusToClick(Vector3 position, bool isInside)
    {
        float radius;

        if (isInside)
        {
            radius = insideEnemyAttackRadius;
        }
        else
        {
            radius = outsideEnemyAttackRadius;
        }

        GameObject closestZombie = null;
        float closestDistance = 0;

        foreach (GameObject zombie in Static.LevelData.ZombieSpawner.Zombies)
        {
            if (zombie.GetComponent<Enemy>().IsInside() == isInside)
            {
                var distance = position.XZDistance(zombie.transform.position);
                if (distance < radius)
                {
                    if (closestZombie == null)
                    {
                        closestZombie = zombie;
                        closestDistance = distance;
                    }
                    else if (distance < closestDistance)
                    {
                        closestZombie = zombie;
                        closestDistance = distance;
                    }
                }
            }
        }

        return closestZombie;
    }

    void AttackZombie(GameObject zombie, InputEvent e)
    {
        if (zombie != null)
        {
            zombie.GetComponent<Enemy>().Clicked(zombie.transform.position);
        }
    }

    void WindowClicked(Window window)
    { 
		StartCoroutine(MoveToWindow(window));
	}
	
	/// <summary>
	/// Each window click starts its own coroutine.
	/// </summary>
	public IEnumerator MoveToWindow(Window window)
	{
		// Change our state to move.
		move_state.SwitchTo();
		
		// Send us on our way!
		movement.Target = window.InsideTargetObject.transform;
		
		// Wait until we arrive or get cancelled.
		while(movement.Moving)
		{
			// Waits one frame per check until Movement reports that it is within its stop
			// distance, disabled or has no target.
			yield return null;
		}

		// At target.
		
		// Set our window.
		if (!movement.WasCancelled)
		{
			GetComponent<WindowGuardian>().CurrentWindow = window;

            // Only the animated model under the AnimationAccessor is turned, not the root object.
            accessor.transform.rotation = Quaternion.LookRotation(window.OutsideTarget - transform.position);
        }
		
	}

    public void FaceWindow(Window window)
    {
        // Uses the window's own forward direction rather than the direction from the player to the
        // window.
        transform.LookDirFlat(window.transform.forward);
    }
	
}
