// Stand-in for UnityEngine.MonoBehaviour and its yield instructions: coroutines, Invoke and print,
// run by the Engine's frames. Not Unity.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>
		/// Only a coroutine started by name can be stopped by name.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Engine.StartRoutine(this, routine, methodName);
		}

		/// <summary>
		/// Unity can also stop coroutines by IEnumerator or Coroutine; this stub has only the
		/// by-name form.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Routine r in Engine.routines)
			{
				if (r.owner == this && r.name == methodName) r.done = true;
			}
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time });
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Routine routine;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	internal class Routine
	{
		public MonoBehaviour owner;
		public string name;
		public IEnumerator body;
		public bool done;
		public int readyFrame;
		public float readyTime;
		public bool atEndOfFrame;
		public Routine child;
	}

	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float time;
	}
}
