// Stand-in for Unity's engine (not the real engine): the object model - Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour - with hierarchy, activation, messages, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model. Destroy queues the object with the clock time at which it
	/// should go, and Engine sends a component Awake and then OnEnable once its object is active in
	/// the scene, and OnDisable when it leaves. Instantiate rebuilds the whole hierarchy, maps each
	/// original object to its copy, and then copies component fields by reflection, pointing
	/// references at the copies.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		/// <summary>
		/// Equals compares references only, so a destroyed object does not Equals(null) here,
		/// unlike Unity, where Equals follows the same rule as ==.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Takes effect at the end of the frame in which t seconds have passed.</summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj) Engine.destroyQueue.Add((obj, Engine.clock + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g) g.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			Engine.Wake(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			Transform t = go.transform, st = src.transform;
			map[src] = go;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (var c in src.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var ch in st.children) CopyTree(ch.gameObject, t, map);
			return go;
		}

		// Copies what Unity serialises: for the game's scripts their public fields; for the engine's own
		// components all their state. Only plain values, engine structs, Object references (pointed at the
		// copy when they lie inside the copied hierarchy) and arrays of those; lists, delegates and other
		// classes keep the fresh component's own values.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Non-public fields of the game's scripts are never copied here, even with
					// [SerializeField], and public [NonSerialized] fields are copied; Unity does
					// the opposite in both cases.
					if (f.IsInitOnly || (!engine && !f.IsPublic)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(from);
					if (Plain(ft)) f.SetValue(to, v is Object o && map.TryGetValue(o, out var m) ? m : v);
					else if (ft.IsArray && Plain(ft.GetElementType()) && v != null)
					{
						var a = (Array)v;
						var b = Array.CreateInstance(ft.GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++)
						{
							object e = a.GetValue(i);
							b.SetValue(e is Object o2 && map.TryGetValue(o2, out var m2) ? m2 : e, i);
						}
						f.SetValue(to, b);
					}
				}
			}
		}

		/// <summary>
		/// A struct declared outside the engine assembly does not count as plain, so it is not
		/// copied, unlike Unity, which copies [Serializable] structs.
		/// </summary>
		static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string)
			|| (t.IsValueType && t.Assembly == typeof(Object).Assembly) || typeof(Object).IsAssignableFrom(t);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;    // made inside a prefab build: not in the scene, gets no messages
		internal bool deferred; // made during a scene build: Awake/OnEnable wait for the build's end
		internal bool keep;     // DontDestroyOnLoad
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.Created(this);
			transform = (Transform)Attach(new Transform());
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was) Engine.Sleep(this);
			else Engine.Wake(this);
		}

		public bool CompareTag(string t) => tag == t;

		public static GameObject Find(string name) =>
			Engine.objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (!asset) Engine.Register(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = Attach((Component)Activator.CreateInstance(type, true));
			c.Wake();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			foreach (var c in g.components) if (c is T t) list.Add(t);
			foreach (var ch in g.transform.children)
				if (includeInactive || ch.gameObject.active) Collect(ch.gameObject, includeInactive, list);
		}

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}
	}

	public class Component : Object
	{
		internal bool eAwake, eLive, eStarted; // Awake done; enabled on an active object (OnEnable done); Start done
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		internal virtual bool On => true;

		// Awake once, then OnEnable, when the component is (still) enabled on an active scene object.
		internal void Wake()
		{
			var g = gameObject;
			if (destroyed || g.asset || g.deferred || !g.activeInHierarchy) return;
			if (!eAwake) { eAwake = true; Engine.Send(this, Engine.Awake); }
			if (!eLive && On && !destroyed && g.activeInHierarchy) { eLive = true; Engine.Send(this, Engine.OnEnable); }
		}

		internal void Sleep()
		{
			if (!eLive) return;
			eLive = false;
			Engine.Send(this, Engine.OnDisable);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal override bool On => isEnabled;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (value) Wake(); else Sleep();
			}
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Nothing checks that the object is active; Unity refuses to start a coroutine on an
		/// inactive game object.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { it = routine, owner = this };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
	}

	/// <summary>Position, scale and rotation relative to the parent. Children follow the parent's
	/// position and scale; rotation is only kept (angles add up), it turns nothing.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation;

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : Quaternion.Add(parentT.rotation, localRotation);
			set => localRotation = parentT == null ? value : Quaternion.Sub(value, parentT.rotation);
		}
		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
			set => localPosition = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale);
		}
		static Vector3 Div(Vector3 a, Vector3 s) =>
			new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

		public Transform parent { get => parentT; set => SetParent(value); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, parentT)) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				localScale = p == null ? ws : Div(ws, p.lossyScale);
				rotation = wr;
			}
			bool now = gameObject.activeInHierarchy;
			if (was && !now) Engine.Sleep(gameObject);
			else if (!was && now) Engine.Wake(gameObject);
		}

		/// <summary>Path of child names separated by '/', inactive children included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public Transform GetChild(int index) => children[index];
		public int childCount => children.Count;
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public sealed class Coroutine
	{
		internal IEnumerator it;
		internal MonoBehaviour owner;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
