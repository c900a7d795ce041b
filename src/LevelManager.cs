/*
 * Runs the night clock. Elapsed time grows by frame time times a speed factor, only while a player
 * exists and neither the game nor the level is paused. The clock stays paused until LevelStarted
 * fires. On Normal levels, passing the night length raises ClockReachedFull and begins the
 * retreat. The retreat takes the narrative-to-boss flow for level names containing ZWendgame, and
 * the cleanup state otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EL = System.Linq.Enumerable;
using System.Reactive.Linq;
using UnityEngine;
using UL = UnityLinq.Unity;


public class LevelManager : MonoBehaviour
{
    //Gameplay Mechanics
    public float timeEllapsedThisLevel;
    public float nightLengthInSeconds;
    public Texture planks;
    public GUISkin skin;

    public StateMachineState win_state;
    public StateMachineState fail_state;

    public StateMachineState cleanup_state;
    public StateMachineState boss_win_state;
    public StateMachineState narrative_win_state;

    /// <summary>
    /// Set by each Awake, so the most recently woken manager wins.
    /// </summary>
    public static LevelManager Instance;

    List<IDisposable> disposables = new List<IDisposable>();

    float speedMultiplier = 1;

    bool levelPaused=true;
    public void Pause(bool value)
    {
        levelPaused = value;
    }
    public void SpeedTime()
    {
        // Toggles between normal speed and 45x; for example, a 300 s night then lasts under 7 real
        // seconds.
        if(speedMultiplier > 1)
        {
            speedMultiplier = 1;
        }
        else
        {
            speedMultiplier = 45;
        }
    }

    void Awake()
    {
        Instance = this;
        // The clock runs from the start of the night.
        disposables.Add(Static.Events.LevelStarted.Subscribe(() => Pause(false)));
    }

    void Start()
    {
        // Without a loaded level, the night length keeps its inspector value.
        if (!Static.Loader.Loaded)
            return;

        if (Static.CurrentLevel.level_data.type == LevelType.Normal)
        {
            nightLengthInSeconds = Static.CurrentLevel.Night.spawn_data.nightLength;
        }
    }

    void OnDestroy()
    {
        disposables.ForEach(d => d.Dispose());
    }

    public void BeginRetreat()
    {
        // The narrative state is sent on to the boss win state before switching.
        if(Static.CurrentLevel.level_data.levelName.Contains("ZWendgame"))
        {
            narrative_win_state.exitTo = boss_win_state;
            narrative_win_state.SwitchTo();
        }
        else
        {
            cleanup_state.SwitchTo();
        }

    }

    void Update()
    {
		if (!Static.Player || Static.Pause.Paused || levelPaused) return;
        timeEllapsedThisLevel += Time.deltaTime * speedMultiplier;

		if (Static.Player && timeEllapsedThisLevel > nightLengthInSeconds && Static.CurrentLevel.level_data.type == LevelType.Normal)
        {
            ClockReachedFull();
            // Leaving at once keeps the rest of the frame from running after the retreat starts.
            return;
        }
    }

    void ClockReachedFull()
    {
        Static.Events.ClockReachedFull.OnNext();
        BeginRetreat();
    }
}
