/*
 * Enumerates the nine menu buttons, from Back through GameCenter.
 */
using UnityEngine;

public enum MenuButton 
{
	Back,
	Equip,
	Menu,
	Restart,
	Next,
	Sound,
	Crystal,
	Mute,
	GameCenter
}
