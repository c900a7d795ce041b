/*
 * The handle of one clip played through AnimationEvents. Done turns true when the clip has run to
 * its end or was killed. Yielding it (it converts to the YieldInstruction of the clip's timeline
 * coroutine) waits until the clip ends; Kill ends that timeline on its next tick, so its waiters
 * resume.
 */
using UnityEngine;

public class ClipState
{
	internal Coroutine timeline;
	bool killed;
	bool finished;

	public bool Done { get { return killed || finished; } }

	public void Kill()
	{
		killed = true;
	}

	internal void Finish()
	{
		finished = true;
	}

	public static implicit operator YieldInstruction(ClipState state)
	{
		return state == null ? null : state.timeline;
	}
}
