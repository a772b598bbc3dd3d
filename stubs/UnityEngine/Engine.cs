// Stand-in for the Unity player loop: the lifecycle of MonoBehaviours (Awake, OnEnable/OnDisable, Start,
// Update, LateUpdate, OnDestroy), SendMessage, coroutines, simulated frames, and the bridge to the device
// stand-in (stubs/ios), whose UnitySendMessage answers arrive on the next frame as on a device.
// The host (player/) boots it, builds the scene and calls Step once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<string> log = new List<string>();
		public static int errors;
		public static bool quit;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void SendFn(string target, string method, string message);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void LogFn(string text);

		[DllImport("__Internal")]
		static extern void UnityStubInit(SendFn send, LogFn print, string dataPath);

		static SendFn sendFn;
		static LogFn logFn;

		/// <summary>Starts the device side: it keeps its files in the persistent data folder and answers
		/// through UnitySendMessage.</summary>
		public static void Boot()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			sendFn = (target, method, message) => Later(0f, () => {
				GameObject go = GameObject.Find(target);
				if (go == null) Debug.LogError("SendMessage: object " + target + " not found!");
				else go.SendMessage(method, message);
			});
			logFn = (text) => Debug.Log("[device] " + text);
			UnityStubInit(sendFn, logFn, Application.persistentDataPath);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			foreach (KeyValuePair<float, Action> p in pending.ToArray())
			{
				if (p.Key > Time.time) continue;
				pending.Remove(p);
				try { p.Value(); } catch (Exception e) { Debug.LogException(e); }
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			Each("Update");
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				foreach (Coroutine c in mb.routines.ToArray())
				{
					if (!c.done && !mb.destroyed && mb.gameObject.activeNow && c.lastFrame != Time.frameCount && Ready(c)) Advance(c);
				}
			}
			Each("LateUpdate");
		}

		/// <summary>The active objects from the roots down, in the order the scene holds them.</summary>
		public static List<GameObject> Hierarchy()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
			{
				if (go.transform.parent == null) Walk(go, list);
			}
			return list;
		}

		static void Walk(GameObject go, List<GameObject> list)
		{
			if (!go.activeNow) return;
			list.Add(go);
			foreach (Transform t in go.transform.children) Walk(t.gameObject, list);
		}

		internal static void Print(string text)
		{
			log.Add(text);
		}

		internal static void Later(float delay, Action action)
		{
			pending.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Live(mb) && mb.started) Call(mb, method);
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeNow;
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			if (method == null) return null;
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			IEnumerator routine = Invoke(mb, Method(mb.GetType(), name, 0), null) as IEnumerator;
			if (routine != null) StartRoutine(mb, routine, null);
		}

		internal static void Send(GameObject go, string method, bool hasArg, object value, SendMessageOptions options)
		{
			if (!go.activeNow) return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				Type type = mb.GetType();
				MethodInfo m = hasArg ? Method(type, method, 1) ?? Method(type, method, 0) : Method(type, method, 0);
				if (m == null)
				{
					if (Method(type, method, 1) != null)
					{
						received = true;
						Debug.LogError("Failed to call function " + method + " of class " + type.Name + ". Calling function " + method + " with no parameters but the function requires 1.");
					}
					continue;
				}
				received = true;
				IEnumerator routine = Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
				if (routine != null) StartRoutine(mb, routine, null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeNow)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.routine = routine;
			c.method = method;
			mb.routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.Stop();
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.Stop();
				return;
			}
			c.wait = c.routine.Current;
			WaitForSeconds w = c.wait as WaitForSeconds;
			if (w != null) c.resumeAt = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt - 0.0001f;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			return true;
		}

		/// <summary>Recomputes which objects under go are active and runs the lifecycle of those that changed.</summary>
		internal static void Refresh(GameObject go)
		{
			List<GameObject> on = new List<GameObject>();
			List<GameObject> off = new List<GameObject>();
			Transform parent = go.transform.parent;
			Compute(go, (object)parent == null || parent.gameObject.activeNow, on, off);
			foreach (GameObject g in off)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (GameObject g in on)
			{
				foreach (Component c in g.components.ToArray()) Wake(c);
			}
		}

		static void Compute(GameObject go, bool parentActive, List<GameObject> on, List<GameObject> off)
		{
			bool now = parentActive && go.activeSelf && !go.destroyed;
			if (now != go.activeNow)
			{
				go.activeNow = now;
				(now ? on : off).Add(go);
			}
			foreach (Transform t in go.transform.children.ToArray()) Compute(t.gameObject, now, on, off);
		}

		internal static void Wake(Component c)
		{
			AudioSource source = c as AudioSource;
			// Any source with a clip starts playing when its object becomes active, with no
			// playOnAwake check, unlike Unity, which plays on enable only sources set to play on
			// awake.
			if (source != null && source.clip != null && !source.isPlaying) source.Play();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.activeNow) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeNow) Call(mb, "OnEnable");
		}

		internal static void Destroy(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.awoken && mb.enabled && mb.gameObject.activeNow) Call(mb, "OnDisable");
					mb.StopAllCoroutines();
					if (mb.awoken) Call(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			go.destroyed = true;
			Refresh(go);
			Transform parent = go.transform.parent;
			if ((object)parent != null) parent.children.Remove(go.transform);
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.awoken) Call(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
		}

		/// <summary>Points the references of a cloned component that lead into the cloned tree at the clones.</summary>
		internal static void Remap(object clone, Dictionary<object, object> map)
		{
			// Only fields holding an Object or an Object array are remapped; Lists and nested
			// serializable classes keep pointing at the original tree, unlike Unity's Instantiate,
			// which remaps those too.
			for (Type t = clone.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(clone);
					object mapped;
					if (value is Object && map.TryGetValue(value, out mapped))
					{
						f.SetValue(clone, mapped);
					}
					else if (value is Object[])
					{
						Array copy = (Array)((Array)value).Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							object e = copy.GetValue(i);
							if (e != null && map.TryGetValue(e, out mapped)) copy.SetValue(mapped, i);
						}
						f.SetValue(clone, copy);
					}
				}
			}
		}
	}
}
