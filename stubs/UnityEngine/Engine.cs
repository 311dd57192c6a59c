// Stand-in for the engine's player loop (UnityEngine): the scene's objects, script messages by reflection and one frame's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		public static int frameCount { get; private set; }

		internal static void Register(GameObject g) { s_objects.Add(g); }
		internal static void Unregister(GameObject g) { s_objects.Remove(g); }
		public static IList<GameObject> objects { get { return s_objects; } }

		internal static Object[] FindAll(Type t)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject g in s_objects)
			{
				if (t.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.m_components) if (t.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		/// A type by name from every loaded assembly (AddComponent(string), GetComponent(string)).
		public static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) break;
			}
			return s_types[name] = t;
		}

		static MethodInfo Find(Type type, string method, bool withArg)
		{
			string key = type.FullName + ":" + method + ":" + withArg;
			MethodInfo mi;
			if (s_methods.TryGetValue(key, out mi)) return mi;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == (withArg ? 1 : 0)) { mi = m; break; }
			if (mi == null && withArg) mi = Find(type, method, false);
			return s_methods[key] = mi;
		}

		/// Calls a script's message if it has one; an exception is logged and the frame goes on, as in the engine.
		internal static void Call(MonoBehaviour m, string method, object arg = null)
		{
			MethodInfo mi = Find(m.GetType(), method, arg != null);
			if (mi == null) return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 1 ? new object[] { arg } : null);
				if (r is IEnumerator) m.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			catch (ArgumentException e) { Debug.LogError(e.ToString()); }
		}

		internal static void Awake(MonoBehaviour m)
		{
			if (m.m_awoken) return;
			m.m_awoken = true;
			Call(m, "Awake");
			if (m.enabled && !m.m_destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
		}

		internal static void QueueDestroy(Object o, float t) { s_destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in s_objects.ToArray())
			{
				if (g.m_destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && m.isActiveAndEnabled && m.m_awoken) yield return m;
				}
			}
		}

		/// One frame: time, Start, physics, Update, coroutines, LateUpdate, animation, mouse-over, OnGUI, destroys.
		public static void Frame(float dt)
		{
			frameCount++;
			Time.Advance(dt);
			Input.BeginFrame();
			foreach (MonoBehaviour m in Behaviours().ToArray())
				if (!m.m_started) { m.m_started = true; Call(m, "Start"); }
			// Physics and the FixedUpdate pass below run exactly once per frame with that frame's
			// own deltaTime, and physics is skipped when the deltaTime is 0. Unity steps both on a
			// fixed timestep, so they may run zero or several times in one frame.
			if (Time.deltaTime > 0) Physics.Step(Time.deltaTime);
			MonoBehaviour[] all = Behaviours().Where(b => b.m_started).ToArray();
			foreach (MonoBehaviour m in all) if (m.isActiveAndEnabled) Call(m, "FixedUpdate");
			foreach (MonoBehaviour m in all) if (m.isActiveAndEnabled) Call(m, "Update");
			foreach (MonoBehaviour m in all)
			{
				if (m.m_destroyed || !m.gameObject.activeInHierarchy) continue;
				foreach (IEnumerator c in m.m_coroutines.ToArray())
					if (!c.MoveNext()) m.m_coroutines.Remove(c);
			}
			foreach (MonoBehaviour m in all) if (m.isActiveAndEnabled) Call(m, "LateUpdate");
			Animation.StepAll(Time.deltaTime);
			MouseOver();
			foreach (Event e in Input.GuiEvents())
			{
				Event.current = e;
				foreach (MonoBehaviour m in Behaviours().ToArray()) Call(m, "OnGUI");
			}
			DoDestroys();
		}

		// A camera that clears only depth (the GUI's) draws over the others, so its objects are the first under the mouse.
		static void MouseOver()
		{
			foreach (Camera cam in Camera.allCameras.OrderBy(c => c.clearFlags == CameraClearFlags.Depth ? 0 : 1))
			{
				Collider c = Physics.PickCollider(cam.ScreenPointToRay(Input.mousePosition), cam.cullingMask);
				if (c != null) { c.gameObject.SendToBehaviours("OnMouseOver"); return; }
			}
		}

		static void DoDestroys()
		{
			foreach (KeyValuePair<Object, float> kv in s_destroyQueue.ToArray())
			{
				if (kv.Value > Time.time) continue;
				s_destroyQueue.Remove(kv);
				if (kv.Key) kv.Key.DestroyNow();
			}
		}

		/// Destroys every scene object and clears time and input (between tests).
		public static void Reset()
		{
			foreach (GameObject g in s_objects.ToArray()) if (g.transform.parent == null) g.DestroyNow();
			s_objects.Clear();
			s_destroyQueue.Clear();
			Time.timeScale = 1;
			Input.Clear();
			Application.quitRequested = false;
		}
	}

	public sealed class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public char character;
		public Event() { }
		public Event(Event other) { type = other.type; keyCode = other.keyCode; character = other.character; }
		public void Use() { type = EventType.Used; }
	}
}
