/*
 * Sounds for layout items, by item id: GUIOnState plays an item's sound when the item has
 * animated in.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundStringList : ScriptableObject
{
	public List<StringSoundPair> layoutSounds = new List<StringSoundPair>();
}
