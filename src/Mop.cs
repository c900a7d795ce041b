/*
 * Cleans goo with a mop or vacuum whose tuning, model and sounds come from XoobisCleaningTool
 * data. InitUsingXoobisData must run first: it copies the settings, attaches the model to the
 * hand, then calls Init to wire events and register the HUD button. UseButton picks the nearest
 * goo, and UseRoutine walks to it, enters the tool state and repeats attack animations; each Hit
 * damages the goo until CleanUp clears mopping. It then moves on to the next nearest goo or leaves
 * the tool state. SpeedUp and Update switch the animation speed and the mop or vacuum sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
[RequireComponent(typeof (StateMachineState))]
public class Mop : UsableItem, IHUDRegistrant {
    #region mopSettings
    public float radius = 0.1f;
    public float hp_per_hit = 20;
    public float fast_speed = 3;
    public float fast_duration = 1;
    public float slow_speed = 0.2f;
    #endregion
    
    public XoobisCleaningTool xoobisData;
    
    
    private WeaponAnimation weaponAnimation;
    private StateMachineState tool_state;
    [SerializeField]
    private StateMachineState move_state;
    private Movement movement;
    public PageLayout layout;
    private string button_name = null;
    
    public bool movingToGoo;
    
    
    private ClipState state;
    
    public bool mopping;
    private float fast_timer = 0;
    private float vacuumPitchTimer;
    
    private LayoutContainer hud;
    
    private ManagedSound startingSoundDisposable;
    private ManagedSound middleSoundDisposable;
    
    public Goo currentGoo;
    
    public bool firstRun;

    /// <summary>
    /// Lets SpeedUp skip the middle sound on the first tap of a session.
    /// </summary>
    private bool justTapped = true;
    private bool canUse = true;
    private void Init() {
        movement = transform.root.GetComponent<Movement>();
        tool_state = GetComponent<StateMachineState>();
        tool_state.Exit += CleanUp;
        weaponAnimation = GetComponent<WeaponAnimation>();
        weaponAnimation.Hit += Hit;
        // InitUsingXoobisData sets button_name before this call, so the HUD receives it as "Mop".
        Static.HUDManager.RegisterButton(this, button_name, true);
        Static.HUDManager.mop = this;
        
        canUse = true;
    }
    
    public void setFlag() {
    }

    public int getGA() {
        return 0;
    }
    
    public void InitUsingXoobisData(XoobisCleaningTool theXoobisData) {
        xoobisData = theXoobisData;
        
        hp_per_hit = xoobisData.damagePerHit;
        fast_speed = xoobisData.mopFastSpeed;
        slow_speed = xoobisData.mopSlowSpeed;
        fast_duration = xoobisData.mopFastDuration;
        radius = xoobisData.radius;
        
        GameObject go = Generics.Duplicate<GameObject>(xoobisData.modelPrefab, transform.position);
        Transform hand = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
        go.transform.parent = hand;
        go.transform.position = hand.position;
        go.transform.rotation = hand.rotation;
        // The model starts inactive and is handed to ActiveOnState below.
        go.gameObject.SetActiveRecursively(false);
        
        this.button_name = "Mop";
        
        GetComponent<ActiveOnState>().gameobject = go;
        Init();
    }
    
    public void Enable() {
        this.gameObject.active = true;
    }
    
    public bool ButtonUsable() {
        if (this == null || gameObject == null) { 
            return false;
        }
        
        Goo nearestGoo = Static.LevelData.GooManager.NearestGoo(transform.position);
        // Blocks the button while walking to goo, mopping or holding goo, outside Normal levels,
        // or when no goo is inside.
        bool usable = nearestGoo && !currentGoo && !movingToGoo && !mopping && Static.LevelData.GooManager.GooExistsInside() && Static.CurrentLevel.level_data.type == LevelType.Normal;
        return usable;
    }
    
    public void UseButton(InputEvent e) {
        Goo nearestGoo = Static.LevelData.GooManager.NearestGoo(transform.position);
        if (nearestGoo) {
            // Marks a fresh tap so that SpeedUp, called from Use, starts the fast timer without
            // the middle sound.
            justTapped = true;
            Use(nearestGoo.transform);
        }
    }
    
    public YieldInstruction Use(Target target) {
        SpeedUp();
        firstRun = true;
        return StartCoroutine(UseRoutine(target.GetComponent<Goo>()));
    }

    private IEnumerator MoveToGoo(Goo goo) {
        movingToGoo = true;
        move_state.SwitchTo();
        movement.Target = goo.transform;
        
        while (true) {
            // Stops waiting when the goo is gone, movement stops, or the mop is within radius;
            // every exit clears movingToGoo.
            if (!goo || !movement.Moving || Vector3.Distance(transform.position, goo.transform.position) < radius) {
                movingToGoo = false;
                yield break;
            }
            yield return null;
        }
    }
    
    private IEnumerator UseRoutine(Goo goo) {
        // If we're already close to the goo, we don't want to do movement
        // If we call it. The movementmachine will be in a broken state and fail to initiate
        // cleaning because their exit/enter transitions will conflict.
        if (Vector3.Distance(transform.position, goo.transform.position) > radius) {
            yield return StartCoroutine(MoveToGoo(goo));
        }
        
        // Movement can end early or the goo can vanish, so the distance is checked again before
        // cleaning.
        if (!goo || Vector3.Distance(transform.position, goo.transform.position) > radius) {
            yield break;
        }
        
        if (!tool_state.SwitchTo()) {
            yield break;
        }
        
        if (!canUse) {
            tool_state.SwitchFrom();
        }
            
        mopping = true;

        if (xoobisData.type == CleaningToolType.vacuum) {
            startingSoundDisposable = Static.SoundMaster.PlayCancellableSFX(xoobisData.vacuumAudioPackage.startSound);
        }
        
        currentGoo = goo;

        // Each pass waits for one attack clip. CleanUp, from Hit or the tool state's Exit, clears
        // mopping and ends the loop.
        while (mopping) {
            yield return Thrust(goo);
            firstRun = false;
        }
        
        currentGoo = null;
        
        if (xoobisData.type == CleaningToolType.vacuum) {
            if (middleSoundDisposable != null) {
                middleSoundDisposable.Dispose();
                middleSoundDisposable = null;
            }
            Static.SoundMaster.PlaySFX(xoobisData.vacuumAudioPackage.endSound);
        }
        
        // Moves on to the nearest remaining goo wherever it is, walking there again if needed; the
        // tool state is left only when no goo remains.
        CleanUp();
        Goo nextGoo = Static.LevelData.GooManager.NearestGoo(transform.position);
        
        if (nextGoo) {
            StartCoroutine(UseRoutine(nextGoo));
        }
        else {
            tool_state.SwitchFrom();
        }
    }
    
    private YieldInstruction Thrust(Goo goo) {
        state = weaponAnimation.Attack(goo.Health);
        return state;
    }
    
    public void SpeedUp() {
        // Acts only once the fast window has run out, so repeated calls within fast_duration
        // neither restart the timer nor replay sounds.
        if (fast_timer <= 0f) {
            if (xoobisData.type == CleaningToolType.mop) {
                // A mop hit sound starts only when none is playing, so only one copy plays at a
                // time.
                if (middleSoundDisposable == null || (middleSoundDisposable != null && !middleSoundDisposable.IsPlaying)) {
                    if (!justTapped) {
                        middleSoundDisposable = Static.SoundMaster.PlayCancellableSFX(xoobisData.mopAudioPackage.hitSound);
                    }
                }
            }
            else if (xoobisData.type == CleaningToolType.vacuum) {
                if(!justTapped) {
                    Static.SoundMaster.PlaySFX(xoobisData.vacuumAudioPackage.middleHighPitchSound);
                }
            }
            justTapped = false;
            fast_timer = fast_duration;
        }
    }
    
    private void Update() {
        // The timer goes negative and stays there until SpeedUp. With fast_duration 1 and
        // fast_speed 3, the animation runs at 3 for one second after SpeedUp, then at slow_speed.
        fast_timer -= Time.deltaTime;
        if (weaponAnimation == null) {
            return;
        }
        weaponAnimation.Speed = fast_timer > 0f ? fast_speed : slow_speed;
    }
    
    /// <summary>
    /// gooHealth is the Health that Thrust passed to Attack.
    /// </summary>
    private void Hit(object a, Health gooHealth) {
        DamageInfo damageInfo = new DamageInfo(hp_per_hit, this, Vector3.zero);
        gooHealth.DealDamage(ref damageInfo);
        // Dead goo ends the session: the slurp sound plays, then CleanUp stops the loop in
        // UseRoutine.
        if (gooHealth.Dead) {
            Static.SoundMaster.PlaySFX(xoobisData.vacuumAudioPackage.slurpSound);
            CleanUp();
        }
    }
    
    /// <summary>
    /// Hit, UseRoutine and the tool state's Exit all call this, so it can run more than once per
    /// session. Nulling the sound references stops a later call from fading the same source again.
    /// </summary>
    public void CleanUp() {
        mopping = false;
        weaponAnimation.Cancel();
        
        if (middleSoundDisposable != null) {
            Static.SoundMaster.FadeSourceOut(middleSoundDisposable, 0.1f);
            middleSoundDisposable = null;
        }
        
        if (startingSoundDisposable != null) {
            Static.SoundMaster.FadeSourceOut(startingSoundDisposable, 0.1f);
            startingSoundDisposable = null;
        }
    }
}
