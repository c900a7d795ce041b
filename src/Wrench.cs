/*
 * Repairs a broken turret. The HUD's "Wrench" button shows while Chuck is by a deployed turret that
 * has broken down. Tapping it sends Chuck to the turret's repair spot and swings the wrench until
 * required_hits hits land; the turret then gets its health back (it stops smoking) and is marked
 * repaired, which keeps it from being picked up until Chuck walks off. Tapping again while
 * repairing makes the swings fast for fastHitDuration; IsFast tells the HUD.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
[RequireComponent(typeof (StateMachineState))]
public class Wrench : UsableItem, IHUDRegistrant {
    public const string button_name = "Wrench";
    private WeaponAnimation weaponAnimation;
    private StateMachineState tool_state;
    public float timeSinceLastClick = 0;
    public Transform wrench_model;

    public int required_hits = 6;
    public float slow_speed = 1f;
    public float fast_speed = 4f;
    public float fastHitDuration = 1f;

    public AudioClip hitSound;

    private Mount mount;
    private int hits;

    public bool IsFast {
        get { return tool_state.Active && timeSinceLastClick < fastHitDuration; }
    }

    public void setFlag() {
    }

    public int getGA() {
        return 0;
    }

    private void Awake() {
        weaponAnimation = GetComponent<WeaponAnimation>();
        tool_state = GetComponent<StateMachineState>();
    }

    private void Start() {

        Transform hand = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
        wrench_model.parent = hand;
        wrench_model.position = hand.position;
        wrench_model.rotation = hand.rotation;

        weaponAnimation.Hit += Hit;
        tool_state.Exit += CleanUp;
        Static.HUDManager.RegisterButton(this, button_name, true);
    }

    private Mount BrokenMount() {
        Mount nearest = Static.LevelData.NearestWindow(transform.position).Mount;
        if (nearest && nearest.deployed && nearest.Health.Dead && nearest.IsInRadius()) {
            return nearest;
        }
        return null;
    }

    public bool ButtonUsable() {
        if (this == null || gameObject == null) {
            return false;
        }
        return BrokenMount() != null;
    }

    public void UseButton(InputEvent e) {
        timeSinceLastClick = 0;
        if (!tool_state.Active) {
            StartCoroutine(StartRepairing(BrokenMount()));
        }
    }

    private IEnumerator StartRepairing(Mount broken) {
        if (!broken || !tool_state.SwitchTo()) {
            yield break;
        }
        mount = broken;
        mount.beingRepaired = true;
        hits = 0;

        Vector3 vel = Vector3.zero;
        float t = 1f;
        while (t > 0f && mount && mount.repairTransform) {
            transform.root.rigidbody.position = Vector3.SmoothDamp(transform.root.position, mount.repairTransform.position, ref vel, 0.5f);
            t -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    private void Update() {
        if (tool_state.Active && mount && !weaponAnimation.Attacking && hits < required_hits) {
            weaponAnimation.Attack(mount.Health);
        }

        timeSinceLastClick += Time.deltaTime;
        weaponAnimation.Speed = timeSinceLastClick < fastHitDuration ? fast_speed : slow_speed;
    }

    private void Hit(object sender, Health health) {
        Static.SoundMaster.PlaySFX(hitSound);
        if (!mount || ++hits < required_hits) {
            return;
        }
        mount.Health.RestoreHP();
        mount.SetWasRepaired(true);
        tool_state.SwitchFrom();
    }

    private void CleanUp() {
        if (mount) {
            mount.beingRepaired = false;
        }
        mount = null;
    }
}
