/*
 * On the player: the window whose Detector he stands in (he blocks it, so zombies there fight him
 * instead of climbing in: while its boards are down, the blows they deal them land on him, as a
 * turret's take them), and the window he was last sent to guard.
 */
using UnityEngine;

public class WindowGuardian : MonoBehaviour
{
	Window blocking;

	public Window BlockingWindow
	{
		get { return blocking; }
		set
		{
			if (blocking && blocking.Boards)
				blocking.Boards.health.DamageModifiers -= TakeBlow;
			blocking = value;
			if (blocking && blocking.Boards)
				blocking.Boards.health.DamageModifiers += TakeBlow;
		}
	}

	public Window CurrentWindow { get; set; }

	void TakeBlow(ref DamageInfo info)
	{
		if (blocking.Boarded || info.amount <= 0)
			return;
		DamageInfo blow = new DamageInfo(info.amount, info.source, info.direction);
		info.amount = 0;
		GetComponent<Health>().DealDamage(ref blow);
	}
}
