// Small working replacement for the MovementEffects (More Effective Coroutines) Timing class, with
// only the members the game calls. A coroutine runs up to its first yield when it is started, then
// once per frame inside the engine's loop: what it yields is the time at which it goes on, so
// WaitForSeconds(t) goes on t seconds later and a value not in the future goes on the next frame.
// Several coroutines may share a tag; KillCoroutines(tag) ends the ones running under it.

using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
	public class Timing
	{
		class Routine
		{
			public IEnumerator<float> body;
			public string tag;
			public float resumeAt;
			public bool killed;
		}

		static readonly List<Routine> routines = new List<Routine> ();
		static float localTime;

		public static CoroutineHandle RunCoroutine (IEnumerator<float> coroutine)
		{
			return RunCoroutine (coroutine, null);
		}

		public static CoroutineHandle RunCoroutine (IEnumerator<float> coroutine, string tag)
		{
			var routine = new Routine { body = coroutine, tag = tag };
			routines.Add (routine);
			Step (routine);
			return new CoroutineHandle ();
		}

		public static void KillCoroutines (string tag)
		{
			foreach (Routine r in routines)
				if (r.tag == tag)
					r.killed = true;
			routines.RemoveAll (r => r.killed);
		}

		public static float WaitForSeconds (float waitTime)
		{
			return localTime + waitTime;
		}

		internal static void Update (float deltaTime)
		{
			localTime += deltaTime;
			foreach (Routine r in routines.ToArray ())
				if (!r.killed && r.resumeAt <= localTime)
					Step (r);
		}

		static void Step (Routine r)
		{
			bool more;
			try {
				more = r.body.MoveNext ();
			} catch (System.Exception e) {
				Engine.LogException (e);
				more = false;
			}
			if (more && !r.killed)
				r.resumeAt = r.body.Current;
			else {
				r.killed = true;
				routines.Remove (r);
			}
		}

		internal static void Reset ()
		{
			routines.Clear ();
			localTime = 0;
		}
	}
}
