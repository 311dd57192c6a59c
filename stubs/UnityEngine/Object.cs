// Stand-in for the engine's Object (UnityEngine): names, ids, destroy (destroyed objects equal null), Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		readonly int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object o) { return o is Object && (Object)o == this; }
		/// <summary>
		/// Unity writes the type with its namespace, as "Cube (UnityEngine.GameObject)", while this
		/// gives only the short name, "Cube (GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (IsNull(o)) return;
			Engine.QueueDestroy(o, t);
		}
		public static void DestroyImmediate(Object o) { DestroyImmediate(o, false); }
		public static void DestroyImmediate(Object o, bool allowAssets)
		{
			if (IsNull(o)) return;
			o.DestroyNow();
		}
		internal virtual void DestroyNow() { m_destroyed = true; }

		protected internal virtual Object CloneAsset()
		{
			Object c = (Object)MemberwiseClone();
			typeof(Object).GetField("m_id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, ++s_nextId);
			return c;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return ((GameObject)original).CloneTree();
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = c.gameObject.CloneTree();
				return copy.m_map[c];
			}
			// A null original reaches this line and fails with a NullReferenceException, where
			// Unity throws an ArgumentException; a destroyed asset is copied with m_destroyed
			// still set, so its clone equals null at once.
			Object o = original.CloneAsset();
			o.name = original.name + "(Clone)";
			return o;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object[] FindObjectsOfType(Type t) { return Engine.FindAll(t); }
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
