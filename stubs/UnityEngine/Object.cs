// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and MonoBehaviour,
// with only the members the game's scripts call. Engine.cs runs their lifecycle and frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = go.CloneTree(null, map);
			clone.name = go.name + "(Clone)";
			foreach (object o in map.Values)
			{
				if (o is Component) Engine.Remap(o, map);
			}
			Engine.Refresh(clone);
			return (Object)map[original];
		}

		/// <summary>
		/// Destroys at once, running OnDisable and OnDestroy inside this call, unlike Unity, which
		/// delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			Engine.Destroy(o);
		}

		public static void Destroy(Object o, float delay)
		{
			Engine.Later(delay, () => Engine.Destroy(o));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive across scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
		}

		public override bool Equals(object o) { return base.Equals(o); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Gives the bare name, unlike Unity, which adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeNow;
		bool mActive = true;
		Transform mTransform;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Engine.objects.Add(this);
			mTransform = (Transform)Attach(new Transform());
			foreach (Type t in types) AddComponent(t);
			Engine.Refresh(this);
		}

		internal GameObject(string name, bool bare)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return activeNow; } }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>
		/// Matches the whole name only, unlike Unity, which also takes a path with slashes through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeNow && go.name == name) return go;
			}
			return null;
		}

		public void SetActive(bool value)
		{
			mActive = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			if (activeNow) Engine.Wake(c);
			return c;
		}

		Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public void SendMessage(string method)
		{
			Engine.Send(this, method, false, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string method, object value)
		{
			Engine.Send(this, method, true, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			Engine.Send(this, method, true, value, options);
		}

		internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(name, true);
			clone.mActive = mActive;
			map[this] = clone;
			foreach (Component c in components)
			{
				Component copy = clone.Attach(c.CloneComponent());
				map[c] = copy;
				if (c == mTransform) clone.mTransform = (Transform)copy;
			}
			Transform t = clone.mTransform;
			t.mParent = parent;
			t.children = new List<Transform>();
			if (parent != null) parent.children.Add(t);
			foreach (Transform child in mTransform.children)
			{
				child.gameObject.CloneTree(t, map);
			}
			return clone;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }

		internal virtual Component CloneComponent()
		{
			// Copies every field, private ones included, and shares lists and non-Object arrays
			// with the original. Unity, by contrast, copies only serialized fields and gives the
			// clone its own lists and arrays.
			Component c = (Component)MemberwiseClone();
			c.destroyed = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && go.activeNow) Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();

		internal override Component CloneComponent()
		{
			MonoBehaviour mb = (MonoBehaviour)base.CloneComponent();
			mb.awoken = false;
			mb.started = false;
			mb.routines = new List<Coroutine>();
			return mb;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string method)
		{
			return Engine.StartRoutine(this, (IEnumerator)Engine.Invoke(this, Engine.Method(GetType(), method, 0), null), method);
		}

		public void StopCoroutine(string method)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.method == method) c.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray()) c.Stop();
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
