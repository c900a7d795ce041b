/*
 * Plain data pairing a button name with a flag saying whether it was consumed.
 */
using UnityEngine;

public class ButtonInfo
{
    public string name;
    public bool consumed;

}
