/*
 * Runs an enemy's window assault as an AutoItem coroutine. It reserves an access token on the
 * nearest available window, walks to it in moveState, attacks its boards in attackState until the
 * way is open, then lets WindowClimb carry it through in climbState. Each stage hooks Cancel to
 * its state's Exit, so losing a state aborts the whole run. Cancel returns the token, clears the
 * movement target and unhooks all three states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowAttack : AutoItem {
    public StateMachineState moveState;
    public StateMachineState attackState;
    public StateMachineState climbState;

    public float min_hits = 3;

    public bool canClimbThroughBoards;

    AnimationClip climb_clip;
    WeaponAnimation weapon_animation;

    protected AccessToken token;
    Movement movement;
    WindowClimb climb;
    Navigation nav;


    public bool Inside
    {
        get
        {
            // The navigation triangle hint is passed by ref so the lookup can update it for the
            // next call.
            return Static.LevelData.Inside(transform.position, movement.radius, ref nav.current_tri_hint);
        }
    }

    void Start() {
        movement = transform.root.GetComponent<Movement>();
        climb = climbState.GetComponent<WindowClimb>();

        weapon_animation = attackState.GetComponent<WeaponAnimation>();
        nav = transform.root.GetComponent<Navigation>();
    }

    protected override bool CanUseInternal {
        get {
            // Only offered while the enemy is outside and the weapon's cooldown and conditions
            // allow an attack.
            return !Inside && weapon_animation.CanAttack;
        }
    }

    protected override IEnumerator Run() {
        Window window = Static.LevelData.GetNearestAvailableWindow(transform);
        if (window == null) {
            Cancel();
            yield break;
        }

        token = window.AccessTokens.RequestToken(transform);
        if (token == null) {
            Cancel();
            yield break;
        }

        moveState.Exit += Cancel;
        //go to window access spot
        if (!moveState.SwitchTo()) {
            Cancel();
            yield break;
        }

        // Arrival means XZ distance below the movement radius; the target is set again each frame
        // only while moveState still holds control.
        while (!CloseEnoughTo(token.Target)) {
            if (moveState.Active) {
                movement.Target = token.Transform;
            }
            yield return null;
        }

        movement.Target = null;

        moveState.Exit -= Cancel;

        //begin attacking window
        attackState.Exit += Cancel;
        if (!attackState.SwitchTo()) {
            Cancel();
            yield break;
        }

        // Attacking goes on while the player guards this window, while intact boards can't be
        // climbed through, or while the window's mount still has HP.
        while (
            (Static.Player.AtWindow && Static.Player.GetComponent<WindowGuardian>().BlockingWindow == window)
            || (!window.Boards.health.Dead && !canClimbThroughBoards)
            || (window.HasMount() && window.Mount.GetComponentSafe<Health>().HP > 0)
        ) {
            weapon_animation.Attack(window.Boards.health);
            yield return null;

            while (!weapon_animation.CanAttack) yield return null;
        }
        attackState.Exit -= Cancel;

        //Climb, finally!
        climbState.Exit += Cancel;

        float windowPauseTime = 0;

        while (windowPauseTime > 0) {
            windowPauseTime -= Time.deltaTime;
            yield return 0;
        }

        if(! climbState.SwitchTo()){
            Cancel();
            yield break;
        }

        // The guard is checked again after the switch, since the player may have reached the
        // window during the attack.
        if ((Static.Player.AtWindow && Static.Player.GetComponent<WindowGuardian>().BlockingWindow == window)) {
            Cancel();
            yield break;
        }

        climb.StartClimb(window);
        while (climb.Climbing) {
            yield return null;
        }

        climbState.Exit -= Cancel;
        // After a finished climb, the climb state is left and its Exit no longer cancels this
        // item.
        climbState.SwitchFrom();
    }

    bool CloseEnoughTo(Vector3 target)
    {
        return transform.position.XZDistance(target) < movement.radius;
    }

    public override void Cancel()
    {
        base.Cancel();

        this.token.Return();

        token = null;
        movement.Target = null;

        if (attackState) {
            attackState.Exit -= Cancel;
        }
        if (climbState) {
            climbState.Exit -= Cancel;
        }
        if (moveState) {
            moveState.Exit -= Cancel;
        }
    }

    void OnDestroy() { 
        Cancel();
    }
}
