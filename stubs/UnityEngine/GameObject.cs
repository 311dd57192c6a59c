// Stand-in for the engine's GameObject (UnityEngine): components, layer, active state, prefabs and their copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Dictionary<Object, Object> m_map;	// original -> copy, kept on the root of the last CloneTree
		Transform m_transform;
		bool m_activeSelf = true;
		internal bool isPrefab;
		public int layer { get; set; }
		public string tag { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			m_transform = new Transform();
			Attach(m_transform);
			if (!prefab) Engine.Register(this);
		}
		internal static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public bool activeSelf { get { return m_activeSelf; } }
		internal bool activeInHierarchy
		{
			get { return m_activeSelf && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) ActiveChanged(value);
		}
		void ActiveChanged(bool nowActive)
		{
			foreach (Component c in m_components.ToArray())
			{
				c.OnActiveChanged();
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || isPrefab) continue;
				if (nowActive && !m.m_awoken) Engine.Awake(m);
				else if (m.enabled) m.Message(nowActive ? "OnEnable" : "OnDisable");
			}
			foreach (Transform t in m_transform.m_children.ToArray())
				if (t.gameObject.m_activeSelf) t.gameObject.ActiveChanged(nowActive);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in m_transform.m_children.ToArray()) t.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string typeName) { return AddComponent(Engine.FindType(typeName)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && !isPrefab && activeInHierarchy) Engine.Awake(m);
			return c;
		}
		void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			c.OnAddedToGameObject();
		}
		internal void RemoveComponent(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && !isPrefab && m.m_awoken)
			{
				if (m.enabled && activeInHierarchy) m.Message("OnDisable");
				m.Message("OnDestroy");
			}
			c.OnRemoved();
			c.m_destroyed = true;
			m_components.Remove(c);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in m_components) if (t.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public Component GetComponent(string typeName)
		{
			Type t = Engine.FindType(typeName);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>() where T : Component { return m_components.OfType<T>().Where(c => !c.m_destroyed).ToArray(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy && !isPrefab) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform t in m_transform.m_children) t.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string method, object arg = null) { SendToBehaviours(method, arg); }
		internal void SendToBehaviours(string method, object arg = null)
		{
			if (isPrefab) return;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.enabled && !m.m_destroyed) Engine.Call(m, method, arg);
			}
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			MeshFilter f = go.AddComponent<MeshFilter>();
			f.sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform t in m_transform.m_children.ToArray()) t.gameObject.DestroyNow();
			// Every script hears OnDisable and OnDestroy while the other components still exist.
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || isPrefab || !m.m_awoken) continue;
				if (m.enabled && activeInHierarchy) m.Message("OnDisable");
				m.Message("OnDestroy");
				m.m_awoken = false;
			}
			for (int i = m_components.Count - 1; i > 0; i--) RemoveComponent(m_components[i]);
			m_destroyed = true;
			m_transform.m_destroyed = true;
			if (m_transform.parent != null) m_transform.parent.m_children.Remove(m_transform);
			Engine.Unregister(this);
		}

		/// Copies this hierarchy into the scene; components are copied field by field and references
		/// to objects inside the hierarchy point at their copies.
		internal GameObject CloneTree()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyNode(map, null);
			copy.name = name + "(Clone)";
			foreach (Object o in map.Values.ToArray())
			{
				Component c = o as Component;
				if (c == null || c is Transform) continue;
				Remap(c, map);
			}
			foreach (KeyValuePair<Object, Object> kv in map.ToArray())
				if (kv.Value is Component && !(kv.Value is Transform)) ((Component)kv.Value).OnCloned((Component)kv.Key);
			copy.m_map = map;
			copy.WakeTree();
			return copy;
		}
		GameObject CopyNode(Dictionary<Object, Object> map, Transform parent)
		{
			GameObject g = new GameObject(name, false);
			g.layer = layer;
			g.tag = tag;
			g.m_activeSelf = m_activeSelf;
			map[this] = g;
			map[m_transform] = g.m_transform;
			g.m_transform.m_parent = parent;
			if (parent != null) parent.m_children.Add(g.m_transform);
			g.m_transform.localPosition = m_transform.localPosition;
			g.m_transform.localRotation = m_transform.localRotation;
			g.m_transform.localScale = m_transform.localScale;
			foreach (Component c in m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component cc = (Component)c.CloneAsset();
				cc.m_gameObject = g;
				g.m_components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform t in m_transform.m_children) t.gameObject.CopyNode(map, g.m_transform);
			foreach (Component c in g.m_components) if (!(c is Transform)) c.OnAddedToGameObject();
			return g;
		}
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					Object v = f.GetValue(c) as Object;
					Object to;
					if (!ReferenceEquals(v, null) && map.TryGetValue(v, out to)) f.SetValue(c, to);
				}
		}
		void WakeTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) Engine.Awake((MonoBehaviour)c);
			foreach (Transform t in m_transform.m_children.ToArray()) t.gameObject.WakeTree();
		}
	}
}
