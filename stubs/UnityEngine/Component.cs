// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): shortcuts, enable state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
		public override string name { get { return m_gameObject == null ? base.name : m_gameObject.name; } set { if (m_gameObject != null) m_gameObject.name = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public Component GetComponent(string t) { return m_gameObject.GetComponent(t); }
		public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		/// <summary>
		/// A message that no script on the object defines is skipped silently here, while Unity's
		/// SendMessage by default logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string method, object arg = null) { m_gameObject.SendToBehaviours(method, arg); }

		internal virtual void OnAddedToGameObject() { }
		internal virtual void OnRemoved() { }
		internal virtual void OnCloned(Component original) { }
		internal virtual void OnActiveChanged() { }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			// Destroying a Transform destroys its whole GameObject in this stub, while Unity
			// refuses to destroy a Transform and logs an error instead.
			if (this is Transform) { m_gameObject.DestroyNow(); return; }
			m_gameObject.RemoveComponent(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public virtual bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour && m_gameObject != null && m_gameObject.activeInHierarchy && !m_gameObject.isPrefab)
					((MonoBehaviour)this).Message(value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal List<IEnumerator> m_coroutines = new List<IEnumerator>();

		internal void Message(string method, object arg = null) { Engine.Call(this, method, arg); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			if (c.Step()) m_coroutines.Add(c.routine);
			return c;
		}
		public void StopAllCoroutines() { m_coroutines.Clear(); }
		public static void print(object message) { Debug.Log(message); }

		internal override void OnCloned(Component original) { m_awoken = m_started = false; m_coroutines = new List<IEnumerator>(); }
	}

	/// A running coroutine: advanced one step a frame; a yielded IEnumerator runs nested first.
	public class Coroutine
	{
		internal IEnumerator routine;
		internal Coroutine(IEnumerator r) { routine = Nest(r); }
		static IEnumerator Nest(IEnumerator r)
		{
			Stack<IEnumerator> stack = new Stack<IEnumerator>();
			stack.Push(r);
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
				if (top.Current is Coroutine) { stack.Push(((Coroutine)top.Current).routine); continue; }
				yield return top.Current;
			}
		}
		internal bool Step() { return routine.MoveNext(); }
	}
}
