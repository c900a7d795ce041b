/*
 * Drives the in-game HUD each frame, copying clock, health, plank, score, weapon and special-move
 * values into layout elements. It also shows or hides registered buttons as their registrants
 * become usable. Each button is tracked as a ButtonData entry; Update asks each entry whether its
 * state changed and runs a coroutine that animates it in or out, while ForceButton and
 * DeactivateHUD override this. Start collects the player's weapons and the layout states that
 * UpdateHUD reads, and wires taps, the Android back button and scrub drags. Scrub turns drag
 * movement on the cleaning surface into mop speed-ups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reactive.Linq;

public class HUDManager : MonoBehaviour {
  private LayoutContainer hud;
  public StateMachineState pause_state;

  LevelManager levelManager;
  Health playerHealth;

  //Reference to the weapon and special moves components.
  Hammer hammer;
  Wrench wrench;
  Shotgun shotgun;
  GrenadeCommander grenades;
  public Mop mop;

  public float animationTime = 0.25f;

  //Reference to the the other HUD elements and their animation states.
  LayoutAnimationState clock_state;
  LayoutAnimationState plank_state;
  LayoutAnimationState score_state;
  LayoutAnimationState hammer_state;
  LayoutAnimationState wrench_state;
  LayoutAnimationState special_state;
  LayoutAnimationState special_counter_state;
  LayoutAnimationState grenades_state;

  // track states to disable the buttons. 
  class ButtonData {
    IHUDRegistrant data;

    public string buttonName;
    public bool isEnabled;
    public bool isAnimating;
    public bool isGrenadeOut;
    bool forceEnabled;

    public ButtonData(IHUDRegistrant d, string n) {
      data = d;
      buttonName = n;
    }

    // This disables list reliance on use. 
    public void ForceEnable(bool on) {
      if (on) {
        forceEnabled = true;
      } else {
        forceEnabled = false;
      }
    }

    // returns true if it needs to update state.
    public bool ChangeState() {
      // A forced button never asks for an animation, so Update leaves it as ForceButton set it.
      if (forceEnabled) return false;

      // isGrenadeOut only affects an enabled button: RunAnimationForElement then keeps it shown
      // instead of animating it out.
      if (!data.ButtonUsable() && buttonName == "Grenade" && data.getGA() == 0) {
        isGrenadeOut = true;
        return true;
      }
      
      // isAnimating stops a second coroutine from starting for a button whose animation is still
      // running.
      if (data.ButtonUsable() != isEnabled && !isAnimating) {
        return true;
      }

      return false;
    }

    public void Use(InputEvent e) {
      if (!data.ButtonUsable()) {
        data.setFlag();
      }
      // Taps act only on a shown button that isn't animating, or on a forced button that is
      // usable; other taps are dropped after setFlag runs for an unusable registrant.
      if ((isEnabled && !isAnimating) || (forceEnabled && data.ButtonUsable())) {
        data.UseButton(e);
        return;
      }
    }


    public bool IsVisible() {
      if (data == null) {
        return false;
      }

      return data.ButtonUsable();
    }
  }

  List<ButtonData> buttonInfos = new List<ButtonData>();


  // Scrub movement needed before the mop speeds up.
  public float normalizedScrubMovementForSpeedup = 0.1f;
  // Last scrub position and the movement accumulated since the last change of direction.
  Vector3 lastScrubPosition = Vector3.zero;
  Vector3 cumulativeDelta = Vector3.zero;
  float requiredDeltaY = 0.1f;

  /// <summary>
  /// With captureAction false the button is only shown and hidden; its taps are not routed to the
  /// registrant.
  /// </summary>
  public void RegisterButton(IHUDRegistrant registrant, string buttonName, bool captureAction=true) {
    var button = new ButtonData(registrant, buttonName);
    buttonInfos.Add(button);
    if (!captureAction) {
      return;
    }
    disposables.Add(hud[buttonName].Taps().Consume(button.Use));
  }

  List<IDisposable> disposables = new List<IDisposable>();

  void Update() {
    if (hud == null)
      return;
    UpdateHUD();
    if (!isActive)
      return;
    
    foreach (var i in buttonInfos) {
      if (i.ChangeState()) {
        StartCoroutine(RunAnimationForElement(i));
      }
    }
  }

  public void ForceButton(string buttonName, bool enabled) {

    foreach (var i in buttonInfos) {
      // Enabling touches only the first button with that name, animating it in if hidden but
      // leaving isEnabled unchanged; disabling clears the force flag on every button and ignores
      // the name.
      if (enabled) {
        if (i.buttonName == buttonName) {
          if (!i.isEnabled) {
            StartCoroutine(Static.InGameGUIs["HUD"].layout[i.buttonName].State.AnimateIn());
          }
          i.ForceEnable(enabled); 
          return;
        }
      } else {
        i.ForceEnable(enabled);

      }
    }
  }

  IEnumerator RunAnimationForElement(ButtonData b) {
    b.isAnimating = true;
    
    if (!b.isEnabled)
    {
      yield return StartCoroutine(Static.InGameGUIs["HUD"].layout[b.buttonName].State.AnimateIn());
      b.isEnabled = true;
    }
    else if (!b.isGrenadeOut)
    {
      // SpecialBullet is not animated out but is still marked disabled.
      if (b.buttonName != "SpecialBullet") {
        yield return StartCoroutine(Static.InGameGUIs["HUD"].layout[b.buttonName].State.AnimateOut());
      }
      b.isEnabled = false;
    }
    
    b.isAnimating = false;
  }

  /// <summary>
  /// Toggles any layout image in or out, waiting for its animation; it does nothing until run as a
  /// coroutine, and a missing image only costs one frame.
  /// </summary>
  public IEnumerator RunAnimationForNonButton(string buttonName)
  {
    PageLayout.ImageData imageData = Static.InGameGUIs["HUD"].layout[buttonName];
    
    if (imageData != null)
    {
      if (!imageData.Enabled)
      {
        yield return StartCoroutine(imageData.State.AnimateIn());
        imageData.Enabled = true;
      }
      else
      {
        yield return StartCoroutine(imageData.State.AnimateOut());
        imageData.Enabled = false;
      }
    }
    
    yield return null;
  }

  void UpdateHUD() {
    hud.SetEnabled("Pause", pause_state.CanSwitchTo());

    if (shotgun.altShot) {
      hud.SetEnabled("SpecialBulletBG", true);
    } else {
      hud.SetEnabled("SpecialBulletBG", false);
    }

    // Set up the clock.
    float percentTimeLeft = (levelManager.nightLengthInSeconds + 0.1f - levelManager.timeEllapsedThisLevel) / levelManager.nightLengthInSeconds;
    clock_state.FrameTime = 1f - percentTimeLeft;

    // Set up the health bar.
    float healthPercentage = Mathf.Clamp(playerHealth.HP / playerHealth.max_hp, 0, 1);
    hud.SetFrameTime("Health", 1f - healthPercentage);

    // Set up the number of planks.
    if (Static.CurrentLevel.level_data.type == LevelType.Boss)
    {
      plank_state.OverrideText = "-";
    }
    else
    {
      plank_state.OverrideText = hammer.Planks.ToString();
    }
    // Set up the score.
    score_state.OverrideText = Static.StatTracker.GetKillsScore().ToString();

    // Set up the main options.
    if (hammer.wasTapped) {
      hammer_state.FrameTime = 1f;
    } else {
      hammer_state.FrameTime = 0f;
    }

    if (wrench.IsFast) {
      wrench_state.FrameTime = 1f;
    } else {
      wrench_state.FrameTime = 0f;
    }

    // Set up the special move.
    special_state.FrameTime = (shotgun.timeUntilNextSpecialShotAvailable + 0.01f) / shotgun.specialReloadTime;
    special_counter_state.OverrideText = shotgun.specialBulletsAvailable.ToString();
    // Set up the other special move
    grenades_state.OverrideText = grenades.grenadesAvailable.ToString();

    if (mop != null && (mop.mopping || mop.movingToGoo)) {
      if (!isMopping) {
        StartMopping();
      }
      UpdateMopping();
    } else {
      if (isMopping) {
        StopMopping();
      }
    }
  }

  bool cleanUp = false;
  bool cleanDown = false;
  bool isMopping = false;
  bool isActive = false;
  
  void StartMopping() {
    isMopping = true;
    hud.SetEnabled("CleaningSurface", true);
    StartCoroutine(Static.InGameGUIs["HUD"].layout["CleaningSurface"].State.AnimateIn());
  }


  void UpdateMopping() {
    // Missing goo counts as full health. The frame stays 0 while the goo is above 90% on the mop's
    // first run, then shows 0.2 after an upward stroke and 0.4 otherwise.
    float hp = (mop.currentGoo == null) ? 1 : mop.currentGoo.GetComponent<Health>().PercentHealth;
    if (hp > 0.9 && mop.firstRun) {
      hud.SetFrameTime("CleaningSurface", 0);
    } else if (cleanUp) {
      hud.SetFrameTime("CleaningSurface", 0.2f);
    } else {
      hud.SetFrameTime("CleaningSurface", 0.4f);
    }
  }

  void StopMopping() {
    isMopping = false;
    hud.SetEnabled("CleaningSurface", false);
  }

  bool deactivated = false;

  public void DeactivateHUD() {
    isActive = false;
    deactivated = true;
  }

  /// <summary>
  /// Deactivation waits for LateUpdate: if ActivateHUD was called in between, nothing is hidden;
  /// otherwise every usable button animates out and is marked not enabled.
  /// </summary>
  void LateUpdate() {
    if (deactivated) {
      deactivated = false;
      if (!isActive) {
        foreach (var i in buttonInfos) {
          if (i.IsVisible()) {
            StartCoroutine(Static.InGameGUIs["HUD"].layout[i.buttonName].State.AnimateOut());
            i.isEnabled = false;
          }
        }
      }
    }
  }

  public void ActivateHUD() {
    isActive = true;
  }

  void RestoreHealth(InputEvent e) {
    if (!Static.DebugMode)
      return;
    Static.Player.GetComponent<Health>().HP = Static.Player.GetComponent<Health>().max_hp;
  }

  void SpeedTime(InputEvent e) {
    if (!Static.DebugMode)
      return;
    GameObject.Find("LevelManager").GetComponent<LevelManager>().SpeedTime();
  }

  void Start() {
    if (!Static.Loader.Loaded)
      return;
    hud = Static.InGameGUIs["HUD"];
    hud.Visible = true;

    levelManager = base.transform.parent.GetComponentInChildrenSafe<LevelManager>(); 
    shotgun = Static.Player.GetComponentInChildrenSafe<Shotgun>();
    wrench = Static.Player.GetComponentInChildrenSafe<Wrench>();
    hammer = Static.Player.GetComponentInChildrenSafe<Hammer>();
    grenades = Static.Player.GetComponentInChildrenSafe<GrenadeCommander>();
    playerHealth = Static.Player.GetComponentInChildrenSafe<Health>();

    // Every subscription here goes into disposables so OnDestroy can release it; the Health and
    // Clock taps act only in debug mode.
    disposables.Add(hud["Pause"].Taps().Consume(Pause));

    disposables.Add(hud["Health"].Taps().Consume(RestoreHealth));
    disposables.Add(hud["Clock"].Taps().Consume(SpeedTime));

    disposables.Add(Static.Input[(int)InputLayer.DEFAULT].Where(e => e.Is(InputEventType.BACKBUTTONANDROID)).Consume(Pause));

    clock_state = hud.layout["Clock"].State;
    plank_state = hud.layout["NumPlanks"].State;
    score_state = hud.layout["ScoreCounter"].State;
    hammer_state = hud.layout["Hammer"].State;
    wrench_state = hud.layout["Wrench"].State;
    grenades_state = hud.layout["NumGrenades"].State;
    special_counter_state = hud.layout["SpecialBulletCounter"].State;

    special_state = hud.layout["SpecialBullet"].State;

    hud.SetEnabled("SpecialBulletBG", false);

    if (Static.CurrentLevel.level_data.type == LevelType.Boss) {
      hud.SetEnabled("Clock", false);
    }

    hud.SetEnabled("CleaningSurface", false);

    disposables.Add(hud["CleaningSurface"].Drags().Consume(Scrub));
  }

  void Scrub(InputEvent e) {
    // The first drag only records a position, since lastScrubPosition starts at zero.
    if (lastScrubPosition != Vector3.zero) {
      // check for different from start point and remember it
      Vector3 d = (e.position - lastScrubPosition);
      cumulativeDelta += d;

      // Direction flips once the y movement since the last flip passes 0.1 either way; for
      // example, steps of 0.06 and 0.05 up give 0.11 and set cleanUp.
      if (cumulativeDelta.y > requiredDeltaY) {
        cleanUp = true;
        cleanDown = false;
        cumulativeDelta = Vector3.zero;
      } else if (cumulativeDelta.y < -requiredDeltaY) {
        cleanUp = false;
        cleanDown = true;
        cumulativeDelta = Vector3.zero;
      }
      totalScrubMovement += d.magnitude;
    }

    // Total path length, not net movement, counts here: each time it passes the threshold it
    // resets, speeds the mop up and reports the current goo on GooScrubbing.
    if (totalScrubMovement > normalizedScrubMovementForSpeedup) {
      totalScrubMovement = 0;
      mop.SpeedUp();

      Static.Events.GooScrubbing.OnNext(mop.currentGoo);
    } 
    lastScrubPosition = e.position;

  }

  float totalScrubMovement = 0;

  void OnDisable() {
    if (hud != null) {
      hud.Visible = false;
    }
  }

  void OnDestroy() {
    disposables.ForEach(d => d.Dispose());
  }

  /// <summary>
  /// Taps while a menu is animating are ignored.
  /// </summary>
  void Pause(InputEvent e) {
    if (Static.MenuController.menuAnimating)
      return;

    //Check to see if the pause state is active. If it is, force the pause menu closed.
    if (pause_state.Active) {
      pause_state.GetComponent<PauseMenu>().ForceClose();
    } else {
      pause_state.SwitchTo();
    }
  }

  void Awake() {
    Static.HUDManager = this;
  }
}
