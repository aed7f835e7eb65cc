// Stand-in for the Unity engine: only the members that the game's scripts call, holding their
// state, and a small frame loop (Engine) that the host drives. No rendering, sound or forces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj, float t = 0f) { Engine.destroys.Add((obj, Engine.time + t)); }

		/// <summary>
		/// Only GameObjects can be copied here: any other Object as original ends in a null
		/// reference. Unity also clones a component together with its object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(object)Engine.Copy(original as GameObject, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The rotation is ignored here, and the copy takes only the given position, unlike
			// Unity.
			return (T)(object)Engine.Copy(original as GameObject, position);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf = true, inScene;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (inScene && was != activeInHierarchy) Engine.Send(this, value);
		}

		public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		public static GameObject FindWithTag(string tag) { return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		/// <summary>
		/// Returns nothing, where Unity returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// The world position is only the sum of the parents' positions, with no rotation or
			// scale, unlike Unity.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		/// <summary>
		/// Always identity here, so objects never rotate.
		/// </summary>
		public Quaternion rotation => Quaternion.identity;
		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent)
		{
			var world = position;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			position = world;
		}
	}

	/// <summary>What the host calls: put a built scene up, and run one frame.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static float time;
		internal static string sceneName, pendingScene;
		public static bool quit;
		/// <summary>The code that puts each scene up again on SceneManager.LoadScene.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		/// <summary>Takes down the loaded scene and puts these root objects up as the scene called name.</summary>
		public static void PutUp(string name, params GameObject[] roots)
		{
			foreach (var root in scene.Where(g => g.transform.parent == null).ToList()) Remove(root);
			destroys.Clear();
			routines.Clear();
			touching.Clear();
			sceneName = name;
			quit = false;
			foreach (var g in roots.SelectMany(Tree)) { g.inScene = true; scene.Add(g); }
			foreach (var root in roots) if (root.activeSelf) Send(root, true);
		}

		public static void Frame()
		{
			foreach (var b in Behaviours()) if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
			foreach (var b in Behaviours()) if (b.started && Live(b)) Call(b, "Update");
			Contacts();
			time += Time.deltaTime;
			foreach (var r in routines.Where(r => r.at <= time).ToList())
			{
				routines.Remove(r);
				if (Live(r.owner)) Resume(r.owner, r.routine);
			}
			foreach (var d in destroys.Where(d => d.at <= time).ToList())
			{
				destroys.Remove(d);
				Remove(d.obj);
			}
			if (pendingScene != null)
			{
				var next = pendingScene;
				pendingScene = null;
				scenes[next]();
			}
		}

		/// <summary>Awake and OnEnable, or OnDisable, down an object tree that has become active or inactive.</summary>
		internal static void Send(GameObject g, bool on)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (on && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
				if (b.enabled && b.onEnabled != on) { b.onEnabled = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			}
			foreach (var t in g.transform.children.ToList()) if (t.gameObject.activeSelf) Send(t.gameObject, on);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
		}

		internal static void Quit()
		{
			foreach (var b in Behaviours()) Call(b, "OnApplicationQuit");
			quit = true;
		}

		internal static GameObject Copy(GameObject original, Vector3? position)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Clone(original, map);
			foreach (var (from, to) in map)
				if (from is Component && !(from is Transform))
					foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						field.SetValue(to, Map(field.GetValue(from), map));
			if (position != null) copy.transform.position = position.Value;
			foreach (var g in Tree(copy)) { g.inScene = true; scene.Add(g); }
			if (copy.activeSelf) Send(copy, true);
			return copy;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var component in original.components)
			{
				var added = (Component)Activator.CreateInstance(component.GetType());
				added.gameObject = copy;
				copy.components.Add(added);
				map[component] = added;
			}
			foreach (var child in original.transform.children)
			{
				var t = Clone(child.gameObject, map).transform;
				t.SetParent(copy.transform);
				t.localPosition = child.localPosition;
			}
			copy.transform.localPosition = original.transform.localPosition;
			return copy;
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
			if (!(value is Array array)) return value;
			var copied = (Array)array.Clone();
			for (int i = 0; i < copied.Length; i++) copied.SetValue(Map(copied.GetValue(i), map), i);
			return copied;
		}

		static void Remove(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Component component)
			{
				component.destroyed = true;
				component.gameObject.components.Remove(component);
				return;
			}
			var g = (GameObject)obj;
			if (g.inScene && g.activeInHierarchy) Send(g, false);
			g.transform.SetParent(null);
			foreach (var t in Tree(g)) { t.destroyed = true; scene.Remove(t); }
		}

		/// <summary>
		/// Only entry messages are sent, on the first frame in which two colliders overlap. Unity
		/// also sends stay and exit messages, which never come here.
		/// </summary>
		static void Contacts()
		{
			var colliders = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b)) || touching.Contains((b, a)) || !a.enabled || !b.enabled) continue;
					if (a.isTrigger || b.isTrigger)
					{
						Message(a.gameObject, "OnTriggerEnter2D", b);
						Message(b.gameObject, "OnTriggerEnter2D", a);
					}
					else
					{
						Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
						Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
					}
				}
			touching = now;
		}

		static void Message(GameObject g, string method, object argument)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, method, argument);
		}

		static void Call(MonoBehaviour b, string method, object argument = null)
		{
			var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
		}

		static List<MonoBehaviour> Behaviours() { return scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		static bool Live(MonoBehaviour b) { return !b.destroyed && !b.gameObject.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static IEnumerable<GameObject> Tree(GameObject g) { return new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject))); }
	}
}
