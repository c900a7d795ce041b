/*
 * On the player: the window whose Detector he stands in (he blocks it, so zombies there fight him
 * instead of climbing in), and the window he was last sent to guard.
 */
using UnityEngine;

public class WindowGuardian : MonoBehaviour
{
	public Window BlockingWindow { get; set; }
	public Window CurrentWindow { get; set; }
}
