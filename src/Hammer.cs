/*
 * Boards up the nearest window with a hammer, spending one plank per window. ButtonUsable gates
 * the HUD button, and UseButton passes the nearest window to Use. Use starts hammering only when
 * the tool state is inactive and that window's boards are dead; otherwise a tap just refreshes the
 * click timer. While the state is active, Update keeps starting attack animations, each Hit event
 * counts toward required_hits, and the last hit boards the window and leaves the state. Leaving
 * the state for any reason runs CleanUp, which hides unfinished boards and re-enables the Boards
 * component.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
[RequireComponent(typeof (StateMachineState))]
public class Hammer : UsableItem, IHUDRegistrant {
    public const string button_name = "Hammer";
    private WeaponAnimation weaponAnimation;
    private StateMachineState tool_state;
    public float timeSinceLastClick = 0;
    private Transform visual_transform;
    public Transform hammer_model;
    public PageLayout layout;
    
    private ClipState state;
    
    /// <summary>
    /// Number of Hit events needed before a window counts as boarded.
    /// </summary>
    private int required_hits = 6;
    
    private Boards curBoards;
    
    public float slow_speed = 1f;
    public float fast_speed = 4f;
    public float radius = 1f;
    public float fastHitDuration = 1f;
    
    private int planks;
    public int Planks {
        get { return planks; }
    }
    
    private PlayerControls playerControls;
    
    public AudioClip hitSound;
    public AudioClip finishSound;

    public void setFlag() {
    }

    public int getGA() {
        return 0;
    }

    private void Start() {
        weaponAnimation = GetComponent<WeaponAnimation>();
        weaponAnimation.Speed = fast_speed;
        tool_state = GetComponent<StateMachineState>();
        playerControls = transform.root.GetComponent<PlayerControls>();
        
        Transform hand = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
        hammer_model.parent = hand;
        hammer_model.position = hand.position;
        hammer_model.rotation = hand.rotation;
        
        weaponAnimation.Hit += Hit;
        weaponAnimation.End += End;
        tool_state.Exit += CleanUp;
        Static.HUDManager.RegisterButton(this, button_name, true);
        
        // Planks start at the current night's board count and only go down, once per finished
        // window.
        planks = Static.CurrentLevel.Night.spawn_data.numberOfBoards;
    }
    
    public bool wasTapped = false;
    
    /// <summary>
    /// Keeps wasTapped true for a brief moment after each accepted Use; Use passes 0.05 s.
    /// </summary>
    IEnumerator UnTapAfterSeconds(float seconds) {
        yield return new WaitForSeconds(seconds);
        wasTapped = false;
    }
    
    public void UseButton(InputEvent e) {
        Window target = Static.LevelData.NearestWindow(transform.position);
        Use(target.transform);
    }
    
    public bool ButtonUsable() {
        // Boss levels never allow the hammer.
        if (this == null || gameObject == null || Static.CurrentLevel.level_data.type == LevelType.Boss) {
            return false;
        }
        
        Window nearestWindow = Static.LevelData.NearestWindow(transform.position).GetComponent<Window>();
        bool nextToWindow = Static.Player.AtWindow;
        
        // At a window with 3 planks and an unboarded nearest window this is true; with 0 planks it
        // is false.
        bool usable = nextToWindow && this.planks > 0 && nearestWindow != null && !nearestWindow.Boarded;
        return usable;
    }
    
    int tapQueue = 0;
    int maxTaps = 2;
    private bool HammerUsable() {
        return tapQueue < maxTaps;
    }
    
    public void Use(Target target) {
        if (!HammerUsable()) {
            return;
        }
        
        wasTapped = true;
        StartCoroutine(UnTapAfterSeconds(0.05f));
        
        Window window = target.GetComponent<Window>();
        // A new session needs the window's board health to be dead.
        if (!tool_state.Active && window.Boards.health.Dead) {
            StartCoroutine(StartHammering(target));
        }
        else {
            // Already using the hammer, so we just want to reset the fast hit timer
            RefreshClickTimer();
        }
    }
    
    private IEnumerator StartHammering(Target target) {
        // If the state machine refuses the switch, nothing is moved or shown.
        if (!tool_state.SwitchTo()) {
            yield break;
        }

        StartCoroutine(MoveToWindow(target.GetComponent<Window>()));
        
        Window window = target.GetComponent<Window>();
        curBoards = window.Boards;
        // Boards stays disabled for the whole session; CleanUp turns it back on.
        curBoards.enabled = false;
        curBoards.ShowBoards();
        hits = 0;
    }
    
    void RefreshClickTimer() {
        timeSinceLastClick = 0;
    }
    
    
    private bool endingEvent;
    private void Update() {
        // Each time the previous attack finishes another one starts, until hits reaches
        // required_hits. StartHammering sets curBoards in the same frame it switches state, so it
        // is set before this runs.
        if (tool_state.Active && !weaponAnimation.Attacking && hits < required_hits) {
            weaponAnimation.Attack(curBoards.health);
        }
        
        
        timeSinceLastClick += Time.deltaTime;
        // With fastHitDuration 1, taps 0.5 s apart keep fast_speed 4; a 1.5 s gap drops to
        // slow_speed 1 until the next tap.
        if (timeSinceLastClick < fastHitDuration) {
            weaponAnimation.Speed = fast_speed;
        }
        else {
            // The hammering is going too slow, so we're slowing the animations to look less hectic
            weaponAnimation.Speed = slow_speed;
        }
    }
    
    /// <summary>
    /// Pulls the player's root rigidbody toward the window's InsideTarget for about one second,
    /// with a 0.5 s smoothing time, one step per physics update.
    /// </summary>
    private IEnumerator MoveToWindow(Window target) {
        Vector3 vel = Vector3.zero;
        float t = 1f;
        while (t > 0f) {
            transform.root.rigidbody.position = Vector3.SmoothDamp(transform.root.position, target.InsideTarget, ref vel, 0.5f);
            t -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    private YieldInstruction Swing(Boards boards) {
        state = weaponAnimation.Attack(boards.health);
        return state;
    }
    
    private int hits;
    private void Hit(object a, Health boards) {
        
        Static.SoundMaster.PlaySFX(hitSound);
        
        // Hits that arrive while SwitchState is leaving the tool state still play the sound but
        // are not counted.
        if (endingEvent) {
            return;
        }
        // On the sixth hit (required_hits 6) this announces the boarded window, spends a plank,
        // restores board HP and briefly blocks ground clicks before leaving the state.
        if(++hits >= required_hits) {
            Static.Events.WindowBoarded.OnNext(curBoards.transform.root.GetComponent<Window>());
            this.planks--;
            curBoards.health.RestoreHP();
            StartCoroutine(DelayGroundClicks());
            SwitchState();
        }
    }
    
    private void SwitchState() {
        // endingEvent is true only around SwitchFrom; Hit checks it.
        endingEvent = true;
        Static.SoundMaster.PlaySFX(finishSound);
        tool_state.SwitchFrom();
        endingEvent = false;
    }
    
    private void End(object a, Health boards) {
        tapQueue--;
    }
    
    private void CleanUp() {
        // Board HP below full means the session ended early, so the partly built boards are hidden
        // and the swing is cancelled. A finished session has already restored HP in Hit.
        if (curBoards != null && !curBoards.health.AtFullHP()) {
            curBoards.HideBoards();
            weaponAnimation.Cancel();
        }
        tapQueue = 0;
        if (curBoards) {
            curBoards.enabled = true;
        }
        curBoards = null;
    }
    
    /// <summary>
    /// Sets delayGroundClicks on the player's controls for 0.75 s after a window is finished.
    /// </summary>
    private IEnumerator DelayGroundClicks() {
        float startTime = Time.time;
        float duration = 0.75f;
        playerControls.delayGroundClicks = true;
        while (startTime + duration > Time.time) {
            yield return null;
        }
        playerControls.delayGroundClicks = false;
    }
}
