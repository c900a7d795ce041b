// Stand-ins for Unity's coroutine handles and yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object waitingOn;
		internal bool done, atEndOfFrame;
		internal int frame, fixedStep;
		internal float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}

namespace UnityEngine.Headless
{
	/// <summary>Anything a coroutine may yield and wait on until it is done (WWW, AsyncOperation, ...).</summary>
	public interface IWaitable
	{
		bool IsDone { get; }
	}
}
