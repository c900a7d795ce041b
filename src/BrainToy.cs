/*
 * On landing, the toy walks forward through the root's Movement component until time reaches
 * timeToDetonate. It then removes the projectile, spawns impact and explosion effects, stops
 * attracting zombies and detonates. Init must run first, because it wires the walk clip into
 * MoveAnimation.
 */
using System.Collections;
using UnityEngine;

public class BrainToy : Grenade
{
    private Movement movement;
    private MoveAnimation moveAnimation;

    public override void Init()
    {
        base.Init();
        movement = transform.root.GetComponent<Movement>();
        moveAnimation = transform.root.GetComponent<MoveAnimation>();
        Animation animation = this.GetComponentInChildrenSafe<Animation>();
        moveAnimation.animation = animation;
        moveAnimation.walk_clip.clip = animation.clip;
        moveAnimation.Init();
    }

    public override void TargetReached()
    {
		if (type.data.audioPackage.loopSound)
		{
			PlayLoopSound();
		}
        StartCoroutine(WalkForwardThenDetonate());
        // StartCoroutine has already run the first loop step. This window target therefore
        // replaces the forward target only until the coroutine's next frame.
        movement.Target = Static.LevelData.NearestWindow(transform).OutsideTargetObject.transform;
    }

    private IEnumerator WalkForwardThenDetonate()
    {
        // Grenade.FixedUpdate resets time to 0 on landing and then keeps adding to it, so the walk
        // lasts timeToDetonate seconds.
        while (time < type.data.timeToDetonate)
        {
            movement.Target = transform.position + transform.forward;
            yield return null;
        }

        movement.Target = null;
        Destroy(projectile);
		if (type.impact)
        {
			SpawnImpact();
        }
		if (type.explosion)
        {
			SpawnExplosion();
        }
        GetComponent<ZombieAttract>().Deactivate();
        StartCoroutine(Detonate());
    }
}
