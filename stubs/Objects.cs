// Stand-in for the Unity engine's object model and frame loop (UnityEngine: Object, GameObject, Component,
// Transform, MonoBehaviour, Time). Not Unity: a small replacement with only the members this project calls,
// driven by the host through Engine.Step, Engine.Run and Engine.Press.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator == (Object a, Object b) => Alive (a) ? (object)a == b : !Alive (b);
		public static bool operator != (Object a, Object b) => !(a == b);
		static bool Alive (Object o) => (object)o != null && !o.destroyed;
		public override bool Equals (object o) => base.Equals (o);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>Deep copy of a game object, its components' fields and its children, as a root object.</summary>
		public static T Instantiate<T> (T original) where T : Object => (T)(Object)Clone ((GameObject)(Object)original, null);

		static GameObject Clone (GameObject src, Transform parent)
		{
			GameObject copy = new GameObject (parent == null ? src.name + "(Clone)" : src.name) { tag = src.tag, layer = src.layer };
			copy.SetActive (src.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Where (c => !(c is Transform))) {
				Component cc = copy.AddComponent (c.GetType ());
				for (Type t = c.GetType (); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						f.SetValue (cc, f.GetValue (c));
					}
				}
				if (cc is Renderer r && r.mat != null) {
					r.mat = new Material { color = r.mat.color, owner = copy };
				}
			}
			foreach (Transform child in src.transform.children) {
				Clone (child.gameObject, copy.transform);
			}
			return copy;
		}

		/// <summary>Destroys the game object at the end of the frame.</summary>
		public static void Destroy (Object obj) => Engine.doomed.Add ((GameObject)obj);

		/// <summary>The components of type T on active objects.</summary>
		public static T[] FindObjectsOfType<T> () => Engine.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<T> ()).ToArray ();
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public int layer;
		bool active = true;
		internal List<Component> components = new List<Component> ();
		public Transform transform { get; }

		public GameObject (string name)
		{
			this.name = name;
			transform = (Transform)AddComponent (typeof(Transform));
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) => active = value;
		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof(T));

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		/// <summary>Keeps the world position, as Unity does.</summary>
		public Transform parent {
			get => parentT;
			set {
				Vector3 p = position;
				parentT?.children.Remove (this);
				parentT = value;
				value?.children.Add (this);
				position = p;
			}
		}

		public Vector3 position {
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];
		public Transform FindChild (string name) => children.FirstOrDefault (c => c.gameObject.name == name);
		public void Translate (float x, float y, float z) => localPosition += new Vector3 (x, y, z);
		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
		public void Invoke (string methodName, float time) => Engine.invokes.Add ((Engine.now + time, this, methodName));
		public static void print (object message) => Debug.Log (message);
	}

	public static class Time
	{
		public static float time => (float)Engine.now;
	}

	/// <summary>
	/// The frame loop that the Unity player ran: each step calls Awake, Start (before the first Update), FixedUpdate
	/// and Update by name, runs due Invokes and tweens, and destroys at the end of the frame.
	/// </summary>
	public static class Engine
	{
		public const float fixedStep = 0.02f;
		internal static double now;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		internal static List<(double due, MonoBehaviour b, string name)> invokes = new List<(double, MonoBehaviour, string)> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		/// <summary>True while an Invoke or a tween is pending.</summary>
		public static bool busy => invokes.Count > 0 || DOTween.tweens.Count > 0;

		/// <summary>Drops the whole scene and starts game time at zero.</summary>
		public static void Reset ()
		{
			objects.Clear ();
			doomed.Clear ();
			invokes.Clear ();
			DOTween.tweens.Clear ();
			now = 0;
		}

		public static void Run (float seconds)
		{
			for (int i = (int)Math.Round (seconds / fixedStep); i > 0; --i) {
				Step ();
			}
		}

		/// <summary>Presses the mouse at a screen point for one frame.</summary>
		public static void Press (Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.down = true;
			Step ();
		}

		public static void Step ()
		{
			now += fixedStep;
			List<MonoBehaviour> live = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour b in live.Where (b => !b.awoken)) {
				b.awoken = true;
				Call (b, "Awake");
			}
			foreach (MonoBehaviour b in live.Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
			foreach (string name in new[] { "FixedUpdate", "Update" }) {
				foreach (MonoBehaviour b in live.Where (b => b != null && b.gameObject.activeInHierarchy)) {
					Call (b, name);
				}
			}
			for (int i; (i = invokes.FindIndex (v => v.due <= now + 1e-6)) >= 0;) {
				var v = invokes [i];
				invokes.RemoveAt (i);
				if (v.b != null) {
					Call (v.b, v.name);
				}
			}
			DOTween.Step (fixedStep);
			Input.down = false;
			foreach (GameObject o in doomed.ToList ()) {
				o.transform.parent?.children.Remove (o.transform);
				Kill (o);
			}
			doomed.Clear ();
		}

		static void Kill (GameObject o)
		{
			o.destroyed = true;
			o.components.ForEach (c => c.destroyed = true);
			objects.Remove (o);
			o.transform.children.ForEach (c => Kill (c.gameObject));
		}

		static void Call (MonoBehaviour b, string name)
		{
			var key = (b.GetType (), name);
			if (!methods.TryGetValue (key, out MethodInfo m)) {
				methods [key] = m = key.Item1.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			}
			m?.Invoke (b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
