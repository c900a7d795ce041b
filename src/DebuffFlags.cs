/*
 * Serializable switches for the frost, medusa and flesh-eater debuffs, all on by default.
 */
using UnityEngine;

[System.Serializable]
public class DebuffFlags
{
    public bool frost = true;
    public bool medusa = true;
    public bool fleshEater = true;
}
