/*
 * Declares shared narrative and navigation types: text side, star ratings, end conditions, target
 * platforms, transitions, overworld narrative kinds, triggers, an end callback and a serializable
 * step record.
 */
using System;
using UnityEngine;

public enum TextSide {
	Right,
	Left
}

public enum StarType {
	None,
	Bronze,
	Silver,
	Gold
}

public enum EndCondition {
	PlayerQuit,
	PlayerFailed,
	PlayerSuccess
}

public enum Target_Platform {
	default_platform,
	iPhone,
	iPad,
	desktop,
	android_small,
	iPhone4,
	kindle_fire,
	android_large
}

public enum Transition {
	Level,
	Overworld,
	Store,
	Menus
}

public enum OverworldNarrativeType {
	LevelComplete,
	LastLevel,
	AddOn,
	Start
}

public delegate void OnEndCallback();

public enum NarrativeTrigger {
	StartOfLevel,
	WinLevel,
	LoseLevel,
	OnDemand
}

/// <summary>
/// Step is a value type, so a copy of it is independent and edits must go through the field that
/// holds it.
/// </summary>
[Serializable]
public struct Step
{
	public String level;
	public String world;
	public String scene;
	public bool wasSuccess;
}
