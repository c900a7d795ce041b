/*
 * Declares what a HUD-registered object provides: a usability check, an input handler and two
 * further hooks.
 */
using UnityEngine;

public interface IHUDRegistrant {
	bool ButtonUsable();

	void UseButton (InputEvent e);
	void setFlag();
	int getGA();
}
