/*
 * Base turret that sits at a window and raises BurstFire for attached weapon components to act on.
 * Deploy runs Init once, places the turret at the window's MountSpawn facing the window, and hooks
 * the boards' damage modifiers; Pickup undoes this and hides the turret. Update adds frame time to
 * time and, unless the turret is dead, paused by Wait or resting at a sweep edge, raises BurstFire
 * when CanShoot holds. It then turns topGun, either toward the nearest zombie in the window's view
 * when seeking, or back and forth between plus and minus maxAngle. Weapons use Wait, Resume and
 * SetDelayPickup to hold the turret during an attack.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class Mount : MonoBehaviour, IMount
{
    
    public XoobisTurret type;

    public Mount MountReference
    {
        get
        {
            return this;
        }
    }

    public Health Health
    {
        get;
        private set;
    }

    [SerializeField]
    public Transform topGun;
    [SerializeField]
    public Transform bulletSpawn;
    [SerializeField]
    private float radius = 1;

    public int numBulletsPerShot = 5;
    public float bulletSpreadAngle = 5;
    public float secondsBetweenBullets = 0.1f;
    public float secondsBetweenBursts = 1.3f;
    public float bulletRange = 5;

    public InstantiateModelAsChild tripodInstantiator;
    public InstantiateModelAsChild topInstantiator;

    public Transform repairTransform;

    public bool deployed;

    private Window curWindow;
    public MuzzleFlash muzzleFlash;
    private Target target;

    public float edgeWaitTime = 1;
    public float maxAngle = 45;
    protected float rotationSpeed = 30;
    public bool seeking;
    protected bool rotateForwards = true;


    /// <summary>
    /// Raised from Update whenever CanShoot holds; ResetGun is raised on pickup so weapons can
    /// clear their state.
    /// </summary>
    public event System.Action BurstFire;
    public event System.Action ResetGun;

    /// <summary>
    /// Seconds since the last burst, reset to zero on each BurstFire and read by CanShoot.
    /// </summary>
    protected float time;
    public float edgeTime;
    public bool edgeWait;
    private bool wasRepaired;
    public bool wait;
    protected float currentAngle;

    public ParticleEmitter smoke;
    public bool beingRepaired;

    public BulletPool pool;

    private bool delayPickup;

    private bool initialized;

    public Transform destroyExplosion;

    /// <summary>
    /// Runs once, from the first Deploy. It builds the tripod and top models from the player's
    /// turret type and ties the smoke to the health's Died and Healed events.
    /// </summary>
    private void Init()
    {
        if (rigidbody)
        {
            rigidbody.isKinematic = true;
        }
        wasRepaired = false;
        Health = GetComponent<Health>();
        Health.Died += StartSmoking;
        Health.Healed += StopSmoking;
        if (Static.Inventory.playerData.turretType.tripod)
        {
            tripodInstantiator.model = Static.Inventory.playerData.turretType.tripod.transform;
            tripodInstantiator.Instantiate();
        }
        if (Static.Inventory.playerData.turretType.top)
        {
            topInstantiator.model = Static.Inventory.playerData.turretType.top.transform;
            topInstantiator.Instantiate();
        }
        pool = GetComponent<BulletPool>();

        muzzleFlash = GetComponentInChildren<MuzzleFlash>();

        var animators = GetComponentsInChildren<ParticleAnimator>();
        foreach (var anim in animators)
        {
            // Stopping particle animators from self-destructing lets the same emitters be reused.
            anim.autodestruct = false;
        }

        initialized = true;
    }

    public virtual bool CanDeploy(Target target)
    {
        return !deployed;
    }

    public virtual bool CanPickup()
    {
        if (Static.Player == null)
        {
            Debug.LogWarning(this + ": Static.Player is null");
            return false;
        }

        Health playerHealth = Static.Player.GetComponent<Health>();

        // Pickup requires the player to be within radius and alive, and the turret to be deployed,
        // alive, not being repaired and not marked repaired.
        return Vector3.Distance(Static.Player.transform.position, transform.position) <= radius && deployed && !Health.Dead && !beingRepaired && !wasRepaired && playerHealth && !playerHealth.Dead;
    }

    public virtual bool IsInRadius()
    {
        if (Static.Player == null)
        {
            Debug.LogWarning(this + ": Static.Player is null");
            return false;
        }

        Health playerHealth = Static.Player.GetComponent<Health>();

        return Vector3.Distance(Static.Player.transform.position, transform.position) <= radius && playerHealth && !playerHealth.Dead;
    }

    public virtual void Deploy(Window window)
    {
        if (!initialized)
        {
            Init();
        }
        gameObject.SetActiveRecursively(true);
        StopSmoking(null, null);
        muzzleFlash = GetComponentInChildren<MuzzleFlash>();
        if (muzzleFlash)
        {
            muzzleFlash.Disappear();
        }

        window.Mount = this;
        curWindow = window;
        // From here on, damage dealt to the boards passes through Damaged first.
        curWindow.Boards.health.DamageModifiers += Damaged;

        transform.position = curWindow.MountSpawn.position;
        // Aiming at a point at the turret's own height keeps it level while it faces the window.
        transform.LookAt(new Vector3(curWindow.transform.position.x, transform.position.y, curWindow.transform.position.z));

        deployed = true;

        Static.Events.TurretPlaced.OnNext();
    }

    public void Pickup()
    {
        // While a weapon holds delayPickup, the pickup is retried every frame until the hold is
        // released.
        if (delayPickup)
        {
            StartCoroutine(DelayThenPickup());
        }
        else
        {
            wait = false;
            currentAngle = 0;
            ResetGun.Call();
            gameObject.SetActiveRecursively(false);
            // Unhooked before curWindow is cleared, because curWindow is needed to reach the
            // boards.
            curWindow.Boards.health.DamageModifiers -= Damaged;
            curWindow.Mount = null;
            curWindow = null;
            deployed = false;
            Static.Events.TurretRemoved.OnNext();
        }
    }

    private IEnumerator DelayThenPickup()
    {
        yield return null;
        Pickup();
    }

    void Damaged(ref DamageInfo damage)
    {
        // While the turret is alive and the window has no boards, damage aimed at the boards is
        // applied to the turret and the amount is then zeroed. Damage whose source's runtime type
        // is exactly Mount is left alone.
        if (!Health.Dead && string.Empty + damage.source.GetType() != "Mount" && !curWindow.Boarded)
        {
            Health.DealDamage(ref damage);
            damage.amount = 0;
        }
    }

    public void StartSmoking()
    {
        Static.Events.TurretBroke.OnNext();

        StartSmoking(null, null);
    }

    public void StopSmoking()
    {
        StopSmoking(null, null);
    }

    public void StartSmoking(Health health, DamageInfo damage)
    {
        Static.SoundMaster.PlaySFX(type.audioPackage.destroyedSound);
        destroyExplosion.Duplicate(topGun);
        smoke.emit = true;
    }

    public void StopSmoking(Health health, object amount)
    {
        smoke.emit = false;
    }

    public void SetWasRepaired(bool setting)
    {
        if (setting)
        {
            Static.SoundMaster.PlaySFX(type.audioPackage.repairedSound);
        }
        wasRepaired = setting;  
    }

    public void Wait()
    {
        wait = true;
    }

    public void Resume()
    {
        wait = false;
    }

    public void SetDelayPickup(bool setting)
    {
        delayPickup = setting;
    }

    public virtual bool CanShoot()
    {
        // A weapon that sets secondsBetweenBursts to 0 makes this pass on every frame the turret
        // is alive and not under repair.
        return time >= secondsBetweenBursts && !IsBroken && !beingRepaired;
    }

    bool IsBroken
    {
        get
        {
            return Health.Dead;
        }
    }

    bool IsRightOfMount(Vector3 forward, Vector3 target, Vector3 up)
    {
        // The sign along up tells the side. Forward (0,0,1) and target (1,0,0) give cross (0,1,0)
        // and dot 1, so the target is to the right and the angle grows.
        var crossProduct = Vector3.Cross(forward, target);
        var dotProduct = Vector3.Dot(crossProduct, up);
        if(dotProduct <= 0)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
        time += Time.deltaTime;
        if (!IsBroken)
        {
            if (wait) return;
            if (edgeWait)
            {
                edgeTime += Time.deltaTime;
                // The frame that ends the pause also returns, so the sweep resumes one frame
                // later.
                if (edgeTime < edgeWaitTime) return;

                edgeWait = false;
                edgeTime = 0;
                return;
            }

            if (CanShoot())
            {
                BurstFire.Call();
                time = 0;
            }

            if (seeking)
            {
                var foundTarget = false;
                Vector3? target = null;
                // Picks the in-view zombie nearest the turret; target holds its position and is
                // made relative after the loop.
                foreach (var enemy in Static.LevelData.ZombieSpawner.Zombies)
                {
                    if (curWindow.View.InView(enemy))
                    {
                        if (target == null || (Vector3.Distance(enemy.transform.position, transform.position) < Vector3.Distance((Vector3)target, transform.position)))
                        {
                            target = enemy.transform.position;
                            foundTarget = true;
                        }
                    }

                }
                if (foundTarget)
                {
                    target -= transform.position;

                    if (IsRightOfMount(topGun.transform.forward, (Vector3) target, transform.up))
                    {
                        currentAngle = currentAngle + Time.deltaTime * rotationSpeed;
                    }

                    else
                    {
                        currentAngle = currentAngle - Time.deltaTime * rotationSpeed;
                    }

                }
                else
                {
                    // With no target, the gun drifts back toward straight ahead and stops once it
                    // is within one degree of it.
                    if (currentAngle > 1)
                    {
                        currentAngle -= Time.deltaTime * rotationSpeed;
                    }

                    else if (currentAngle < -1)
                    {
                        currentAngle += Time.deltaTime * rotationSpeed;
                    }
                }
            }
            else
            {
                if (rotateForwards)
                {
                    currentAngle += Time.deltaTime * rotationSpeed;
                }

                else
                {
                    currentAngle -= Time.deltaTime * rotationSpeed;
                }

                if (currentAngle > maxAngle)
                {
                    // Steps back the overshoot and flips direction, then pauses at the edge on the
                    // following frames.
                    currentAngle -= Time.deltaTime * rotationSpeed;
                    rotateForwards = !rotateForwards;
                    edgeWait = true;
                }

                else if (currentAngle < -maxAngle)
                {
                    currentAngle += Time.deltaTime * rotationSpeed;
                    rotateForwards = !rotateForwards;
                    edgeWait = true;
                }
            }

            // The rotation is about up, so positive angles turn right.
            topGun.transform.localRotation = Quaternion.AngleAxis(currentAngle, Vector3.up);
        }
    }
}
