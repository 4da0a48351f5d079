// Stand-in for UnityEngine.Object, Component, Behaviour and GameObject: a plain engine object tree
// with names, tags, active flags and components, and Unity's null for destroyed objects. Not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null);
		}

		/// <summary>
		/// The rotation argument is ignored here, unlike Unity, which gives the clone that
		/// rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position);
		}

		/// <summary>
		/// As in Unity, the object goes at the end of the current step, not at once.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.doomed.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Kill(obj);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindAll(type);
		}

		public static bool operator ==(Object a, Object b)
		{
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessageUpwards(methodName, value, options);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";
		internal bool active = true;
		internal bool asset;
		internal readonly List<Component> components = new List<Component>();
		readonly Transform root;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			root = new Transform();
			Attach(root);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Transform transform { get { return root; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		/// <summary>
		/// Prefabs are assets outside the scene, so they are never active in it.
		/// </summary>
		public bool activeInHierarchy
		{
			get { return active && !asset && (root.parent == null || root.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value != active) Engine.ChangeActive(this, () => active = value);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				T found = c as T;
				if (found != null && !c.destroyed) return found;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Serialize(c);
			Attach(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !Engine.loading) Engine.Enable(b);
			return c;
		}

		/// <summary>
		/// Finds an active scene object by name, or by a path such as "Coal/0".
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		/// <summary>
		/// Calls the method on every script of this object, private methods too. Inactive objects
		/// get no messages.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = root; t != null; t = t.parent)
				received |= Engine.Deliver(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Transform : Component
	{
		Vector3 local;
		Vector3 scale = Vector3.one;
		Vector3 euler;
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// Angles are kept exactly as set, so -45 reads back as -45; Unity derives them from a
		/// quaternion and reads back values from 0 to 360.
		/// </summary>
		public Vector3 localEulerAngles { get { return euler; } set { euler = value; } }

		/// <summary>
		/// World values are the sums of the local ones up the tree; this stand-in applies no parent
		/// rotation or scale to its children.
		/// </summary>
		public Vector3 position
		{
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		public Vector3 eulerAngles
		{
			get { return up == null ? euler : up.eulerAngles + euler; }
			set { euler = up == null ? value : value - up.eulerAngles; }
		}

		/// <summary>
		/// As in Unity, a new parent keeps the object's world position.
		/// </summary>
		public Transform parent
		{
			get { return up; }
			set { Engine.ChangeActive(gameObject, () => SetParent(value)); }
		}

		internal void SetParent(Transform p)
		{
			Vector3 world = position;
			if (up != null) up.children.Remove(this);
			up = p;
			if (p != null) p.children.Add(this);
			position = world;
		}

		internal void CopyFrom(Transform t)
		{
			local = t.local;
			scale = t.scale;
			euler = t.euler;
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}
}
