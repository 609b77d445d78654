// Stand-in for Unity's coroutine types (YieldInstruction, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, Coroutine, AsyncOperation, CustomYieldInstruction) and the scheduler that
// resumes coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Resumes once this much scaled time has passed (so it stalls while Time.timeScale is 0).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes once this much unscaled time has passed (so it runs on while Time.timeScale is 0).</summary>
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
		public override bool keepWaiting { get { return Time.unscaledTime < until; } }
	}

	/// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int waitFrame;
		internal float resumeTime;
		internal int stamp;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>Base for yield objects that keep the coroutine waiting while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	internal static class Coroutines
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		static int _stamp;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			running.Add(co);
			Resume(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		/// <summary>Stops every coroutine of the owner.</summary>
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.owner == owner)
				{
					Stop(co);
				}
			}
		}

		static void Resume(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.done)
			{
				return;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			object y = co.routine.Current;
			co.waitFrame = Time.frameCount;
			co.stamp = ++_stamp;
			if (y is IEnumerator nested && !(y is CustomYieldInstruction))
			{
				y = co.owner.StartCoroutine(nested);
			}
			co.wait = y;
			if (y is WaitForSeconds w)
			{
				co.resumeTime = Time.time + w.seconds;
			}
		}

		// An ended coroutine wakes the ones waiting on it at once.
		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
			foreach (Coroutine other in running.ToArray())
			{
				if (other.wait == co && !other.done)
				{
					Resume(other);
				}
			}
		}

		/// <summary>The pass after Update: null, WaitForSeconds, ended coroutines and async waits.</summary>
		internal static void RunUpdatePass()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || co.waitFrame >= Time.frameCount)
				{
					continue;
				}
				object y = co.wait;
				bool ready;
				if (y is WaitForEndOfFrame)
				{
					ready = false;
				}
				else if (y is WaitForSeconds)
				{
					ready = Time.time >= co.resumeTime;
				}
				else if (y is Coroutine c)
				{
					ready = c.done;
				}
				else if (y is AsyncOperation op)
				{
					ready = op.isDone;
				}
				else if (y is CustomYieldInstruction cy)
				{
					ready = !cy.keepWaiting;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Resume(co);
				}
			}
		}

		/// <summary>The end-of-frame pass: coroutines that yielded WaitForEndOfFrame before it began, in the order they yielded.</summary>
		internal static void RunEndOfFramePass()
		{
			int mark = _stamp;
			List<Coroutine> due = running.FindAll(co => co.wait is WaitForEndOfFrame && co.stamp <= mark);
			due.Sort((a, b) => a.stamp.CompareTo(b.stamp));
			foreach (Coroutine co in due)
			{
				if (!co.done)
				{
					co.wait = null;
					Resume(co);
				}
			}
		}
	}
}
