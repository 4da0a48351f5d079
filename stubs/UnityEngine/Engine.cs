// Stand-in for the Unity player loop, the host's side of this plain engine: it keeps the scene,
// loads it, runs fixed 1/60 s frames (Start, Update, Invoke, coroutines, OnBecameVisible and
// OnBecameInvisible, end of frame), delivers messages by name, and runs the task continuations
// that the scripts attach on the main thread at the next frame. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly HashSet<Renderer> shown = new HashSet<Renderer>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		static readonly FrameScheduler scheduler = new FrameScheduler();

		/// <summary>
		/// True while the host builds a scene: nothing is awoken until Load.
		/// </summary>
		internal static bool loading = true;
		internal static int frame;
		static bool inFrame;
		static bool endOfFrame;

		/// <summary>
		/// Unloads the scene (OnDisable on every enabled script) and starts a new, empty one.
		/// </summary>
		public static void Reset()
		{
			if (!loading)
			{
				Run(() =>
				{
					foreach (GameObject g in objects.ToArray())
					{
						if (g.transform.parent == null && g.active) ChangeActive(g, () => g.active = false);
					}
				});
			}
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			shown.Clear();
			scheduler.Clear();
			loading = true;
			frame = 0;
			Time.time = 0f;
			PlayerPrefs.Load();
			AudioListener.volume = 1f;
			Input.acceleration = Vector3.zero;
			RenderSettings.fog = false;
		}

		/// <summary>
		/// Loads the built scene: Awake and OnEnable on every active object at once.
		/// </summary>
		public static void Load()
		{
			loading = false;
			Run(() =>
			{
				foreach (GameObject g in objects.ToArray())
				{
					if (g.activeInHierarchy) Enable(g);
				}
			});
		}

		/// <summary>
		/// Marks an object and its children as a prefab: an asset outside the scene.
		/// </summary>
		public static void MakePrefab(GameObject go)
		{
			foreach (GameObject g in Subtree(go)) g.asset = true;
		}

		public static void Frame()
		{
			Run(Step);
		}

		/// <summary>
		/// Runs an action as engine code: its task continuations come back at the next frame, and an
		/// exception is printed.
		/// </summary>
		public static void Run(Action action)
		{
			Task task = new Task(() => { Guard(action); Flush(); });
			scheduler.inline = true;
			task.RunSynchronously(scheduler);
			scheduler.inline = false;
		}

		/// <summary>
		/// Runs an action at the next frame, as a plugin's answer reaches the scripts.
		/// </summary>
		public static void RunLater(Action action)
		{
			Task.Factory.StartNew(() => Guard(action), CancellationToken.None, TaskCreationOptions.None, scheduler);
		}

		/// <summary>
		/// Sends a message to an object's scripts, as the host delivers a tap or an event.
		/// </summary>
		public static void Send(GameObject go, string message, object value)
		{
			Run(() => go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver));
		}

		/// <summary>
		/// The other object's collider enters the trigger: OnTriggerEnter on the trigger's scripts,
		/// when both colliders are on and both objects active.
		/// </summary>
		public static void Trigger(GameObject trigger, GameObject other)
		{
			Collider a = trigger.GetComponent<Collider>();
			Collider b = other.GetComponent<Collider>();
			if (a == null || b == null || !a.enabled || !b.enabled || !trigger.activeInHierarchy || !other.activeInHierarchy)
			{
				Debug.Log("no contact: " + trigger.name + " and " + other.name);
				return;
			}
			Send(trigger, "OnTriggerEnter", b);
		}

		static void Step()
		{
			frame++;
			Time.time = frame / 60f;
			inFrame = true;
			scheduler.RunQueued();

			List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in live)
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Deliver(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b.started && Runs(b)) Deliver(b, "Update", null);
			}
			Flush();

			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time < i.time) continue;
				invokes.Remove(i);
				if (i.owner != null) Deliver(i.owner, i.method, null);
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.done && !r.atEndOfFrame && frame >= r.readyFrame && Time.time >= r.readyTime && (r.child == null || r.child.done))
					Resume(r);
			}
			Flush();

			foreach (Renderer r in objects.SelectMany(g => g.components.OfType<Renderer>()).ToList())
			{
				bool visible = r.enabled && r.gameObject.activeInHierarchy;
				if (visible == shown.Contains(r)) continue;
				if (visible) shown.Add(r); else shown.Remove(r);
				Deliver(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
			}

			endOfFrame = true;
			foreach (Routine r in routines.ToArray())
			{
				if (!r.done && r.atEndOfFrame && frame >= r.readyFrame) Resume(r);
			}
			routines.RemoveAll(r => r.done);
			Flush();
			endOfFrame = false;
			inFrame = false;
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Resume(r);
			return new Coroutine { routine = r };
		}

		/// <summary>
		/// Runs a coroutine to its next yield and notes what it waits for. An exception ends it.
		/// </summary>
		static void Resume(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Print(e);
				r.done = true;
				return;
			}
			object wait = r.body.Current;
			r.readyFrame = frame + 1;
			r.readyTime = 0f;
			r.atEndOfFrame = false;
			r.child = null;
			if (wait is WaitForSeconds)
			{
				r.readyTime = Time.time + ((WaitForSeconds)wait).seconds;
			}
			else if (wait is WaitForEndOfFrame)
			{
				r.atEndOfFrame = true;
				if (inFrame && !endOfFrame) r.readyFrame = frame;
			}
			else if (wait is Coroutine && ((Coroutine)wait).routine != null)
			{
				r.child = ((Coroutine)wait).routine;
				r.readyFrame = frame;
			}
		}

		static void StopRoutines(Func<MonoBehaviour, bool> owned)
		{
			foreach (Routine r in routines)
			{
				if (owned(r.owner)) r.done = true;
			}
		}

		/// <summary>
		/// Changes an object's active state or parent, then sends OnDisable to what went inactive
		/// (its coroutines stop) and Awake and OnEnable to what became active.
		/// </summary>
		internal static void ChangeActive(GameObject root, Action change)
		{
			if (loading)
			{
				change();
				return;
			}
			List<GameObject> tree = Subtree(root);
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				if (before[i] && !tree[i].activeInHierarchy) Disable(tree[i]);
			}
			for (int i = 0; i < tree.Count; i++)
			{
				if (!before[i] && tree[i].activeInHierarchy) Enable(tree[i]);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || loading || !b.gameObject.activeInHierarchy) return;
			if (b.isEnabled) Enable(b); else Disable(b);
		}

		static void Enable(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) Enable(b);
		}

		internal static void Enable(MonoBehaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Deliver(b, "Awake", null);
			}
			if (b.isEnabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Deliver(b, "OnEnable", null);
			}
		}

		static void Disable(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) Disable(b);
			StopRoutines(owner => owner.gameObject == g);
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.onEnableCalled) return;
			b.onEnableCalled = false;
			Deliver(b, "OnDisable", null);
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
			{
				list.AddRange(list[i].transform.children.Select(t => t.gameObject));
			}
			return list;
		}

		static void Flush()
		{
			while (doomed.Count > 0)
			{
				Object obj = doomed[0];
				doomed.RemoveAt(0);
				Kill(obj);
			}
		}

		internal static void Kill(Object obj)
		{
			if (obj == null) return;
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					Disable(b);
					StopRoutines(owner => owner == b);
				}
				c.destroyed = true;
				c.owner.components.Remove(c);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				obj.destroyed = true;
				return;
			}
			ChangeActive(go, () => go.active = false);
			go.transform.SetParent(null);
			foreach (GameObject g in Subtree(go))
			{
				g.destroyed = true;
				foreach (Component part in g.components) part.destroyed = true;
				objects.Remove(g);
				StopRoutines(owner => owner.gameObject == g);
			}
		}

		/// <summary>
		/// Instantiate: a deep copy of the object, its children and its components' fields, whose
		/// references into the copied tree point at the copies.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			loading = wasLoading;
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			if (!loading)
			{
				foreach (GameObject g in Subtree(copy))
				{
					if (g.activeInHierarchy) Enable(g);
				}
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyFrom(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component part = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(part);
				map[c] = part;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			IList list = value as IList;
			if (list == null || value is string) return value;
			IList result = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				if (value is Array) result[i] = Remap(list[i], map); else result.Add(Remap(list[i], map));
			}
			return result;
		}

		/// <summary>
		/// A new component gets empty strings and lists for its null public fields, as Unity's
		/// serializer gives them.
		/// </summary>
		internal static void Serialize(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject g in objects)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0) return g;
			}
			return null;
		}

		internal static Object[] FindAll(Type type)
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		/// <summary>
		/// Calls the named method on each script of an active object; true when one had it.
		/// </summary>
		internal static bool Deliver(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!b.destroyed) received |= Deliver(b, methodName, value);
			}
			return received;
		}

		internal static bool Deliver(MonoBehaviour b, string methodName, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), methodName, value);
			if (m == null) return false;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Print(e.InnerException);
			}
			return true;
		}

		/// <summary>
		/// The script's own method of that name, private ones too: the one taking the value when
		/// there is a value, else the one taking none.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			(Type, string, Type) key = (type, name, value == null ? null : value.GetType());
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
			}
			found = value != null ? (one ?? none) : (none ?? one);
			methods[key] = found;
			return found;
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Print(e);
			}
		}

		static void Print(Exception e)
		{
			string where = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		/// <summary>
		/// Queues tasks for the next frame; runs inline only what the engine itself runs.
		/// </summary>
		class FrameScheduler : TaskScheduler
		{
			internal bool inline;
			readonly List<Task> queue = new List<Task>();

			protected override void QueueTask(Task task)
			{
				lock (queue) queue.Add(task);
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
			{
				return inline && !taskWasPreviouslyQueued && TryExecuteTask(task);
			}

			protected override IEnumerable<Task> GetScheduledTasks()
			{
				lock (queue) return queue.ToArray();
			}

			internal void RunQueued()
			{
				Task[] due;
				lock (queue)
				{
					due = queue.ToArray();
					queue.Clear();
				}
				foreach (Task t in due) TryExecuteTask(t);
			}

			internal void Clear()
			{
				lock (queue) queue.Clear();
			}
		}
	}
}
