/*
 * Sends an enemy to break a window's boards with a single strengthened attack. Run takes a target
 * window, reserves an access token, walks there in moveState, then switches to attackState. It
 * sets that state's area or melee damage to kill windows and plays one weapon attack. After the
 * first finished run, TargetWindow gives nothing unless keepSearching is set, and the last window
 * smashed is skipped. Cancel returns the token, forgets the chosen window and unhooks attackState.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

using Reactive;
using Reactive.Streams;

public class WindowSmash : AutoItem {
    public StateMachineState attackState;
    public StateMachineState moveState;

    public bool keepSearching = false;

    public Window window;

    /// <summary>
    /// Each handler can veto a window; a window is chosen only if every handler returns true.
    /// </summary>
    public event Func<Window, bool> WindowFilters;

    Movement movement;
    AreaDamage areaDamage;
    MeleeDamage meleeDamage;

    void Start() {
        weapon_animation = attackState.GetComponent<WeaponAnimation>();
        movement = transform.root.GetComponent<Movement>();

        if (!attackState) {
            Debug.LogError("All states must be set on WindowSmash.");
        }
    }

    Window lastWindow = null;

    Window TargetWindow {
        get {
            // After the first finished run no new target is offered unless keepSearching is set.
            if (!firstSearch && !keepSearching) return null;

            // A window already set is used as is; otherwise the nearest boarded window with free
            // access that passes the filters is taken, excluding the last one smashed.
            if (window == null) {
                var selectedWindow = from w in Static.LevelData.windows
                                     where w != lastWindow && w.Boarded && w.AccessTokens.AccessAvailable()
                                     where WindowFilters.Call(w).All(x => x)
                                     select w;

                window = selectedWindow.ArgMin(w => Vector3.Distance(w.transform.position, transform.position));
            }

            // With no boarded candidate, a random accessible window that passes the filters is
            // taken, boarded or not.
            if (window == null) {
                window = (from w in Static.LevelData.windows
                          where w != lastWindow && w.AccessTokens.AccessAvailable()
                          where WindowFilters.Call(w).All(x => x)
                          select w).RandomElement();
            }

            return window;
        }
    }

    protected override bool CanUseInternal {
        get {
            if (!weapon_animation.CanAttack)
                return false;

            Window w = TargetWindow;

            // Also rejects a preset window that equals lastWindow or whose access is taken, and
            // needs moveState to be free.
            return w != null && w != lastWindow 
                && w.AccessTokens.AccessAvailable() && moveState.CanSwitchTo();
        }
    }

    WeaponAnimation weapon_animation;
    AccessToken token;

    bool firstSearch = true;
    protected override IEnumerator Run()
    {
        var window = TargetWindow;
        if (window == null) {
            Cancel();
            yield break;
        }

        token = window.AccessTokens.RequestToken(transform);

        if (token == null) {
            Cancel();
            yield break;
        }

        if (!moveState.SwitchTo()) {
            Cancel();
            yield break;
        }
        while (!CloseEnoughTo(token)) {
            //If the movement state is still active, give it another action frame.
            //If something has stolen the movement state, it'll have been set to inactive,
            //And the next action frame will be aborted.
            if (moveState.Active) {
                movement.Target = token.Transform;
            }
            yield return null;
        }

        movement.Target = null;

        //begin attacking window
        attackState.Exit += Cancel;
        if (!attackState.SwitchTo()) {
            Cancel();
            yield break;
        }

        // The damage components live on the attack state; area damage is preferred over melee when
        // both exist.
        if (attackState) {
            areaDamage = attackState.GetComponent<AreaDamage>();
            meleeDamage = attackState.GetComponent<MeleeDamage>();
        }

        if (areaDamage) {
            // The boards are looked up on the window nearest the enemy, not on the token's window.
            if (Static.LevelData.NearestWindow(transform.position).Boards != null) {
                Health windowHP = Static.LevelData.NearestWindow(transform.position).Boards.GetComponent<Health>();

                if (windowHP) {
                    // The damage and window-kill settings are written onto the component and are
                    // not restored after this run.
                    areaDamage.damage = 500;
                    areaDamage.killWindows = true;
                }
                else {
                    Debug.LogWarning("Could not find boards for window");
                }
            }
        }
        else if (meleeDamage) {
            if (Static.LevelData.NearestWindow(transform.position).Boards != null) {
                Health windowHP = Static.LevelData.NearestWindow(transform.position).Boards.GetComponent<Health>();

                if (windowHP) {
                    meleeDamage.normalDamage = 500;
                    meleeDamage.killWindows = true;
                }
                else {
                    Debug.LogWarning("Could not find boards for window");
                }
            }
        }
        else {
            Debug.LogWarning("Could not find a damaging script for smashy smash settings");
        }

        weapon_animation.Attack(window.Boards.health);

        // Waits until OnEnd or Cancel clears the attacking flag.
        while (weapon_animation.Attacking) {
            yield return null;
        }

        // Remembered so that later searches skip this window.
        lastWindow = window;
        firstSearch = false;
    }

    bool CloseEnoughTo(AccessToken token)
    {
        return transform.position.XZDistance(token.Target) < movement.radius;
    }

    IEnumerator AttackWindow(Window target) {
        yield break;
    }

    public override void Cancel()
    {
        base.Cancel();

        token.Return();
        token = null;

        window = null;
        attackState.Exit -= Cancel;

        movement.Target = null;
    }

    void OnDestroy() { 
        Cancel();
    }
}
