// Stand-in for the Unity engine: the objects, components and player loop that the game's scripts
// call, and no more. It is not Unity. There is no screen: a host drives the loop in frames of fixed
// simulated time and passes on the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Destroys a GameObject with its children and components at once.
		/// </summary>
		public static void Destroy (Object obj) {
			GameObject go = (GameObject) obj;
			go.transform.SetParent (null);
			go.DestroyTree ();
		}

		/// <summary>
		/// Keeps the object's root through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			Transform root = ((GameObject) target).transform;
			while (root.parent != null) {
				root = root.parent;
			}
			root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		private bool active = true;

		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject (string name) {
			this.name = name;
			all.Add (this);
			transform = AddComponent<Transform> ();
		}

		public void SetActive (bool value) {
			active = value;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default (T);
		}

		public T AddComponent<T> () where T : Component {
			return (T) AddComponent (typeof (T));
		}

		/// <summary>
		/// A MonoBehaviour gets its Awake here, as it would when a scene creates it.
		/// </summary>
		public Component AddComponent (Type type) {
			Component c = (Component) Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			Component.all.Add (c);
			MonoBehaviour behaviour = c as MonoBehaviour;
			if (behaviour != null) {
				behaviour.Send ("Awake");
			}
			return c;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return all.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}

		internal void DestroyTree () {
			while (transform.childCount > 0) {
				GameObject child = transform.GetChild (0).gameObject;
				child.transform.SetParent (null);
				child.DestroyTree ();
			}
			destroyed = true;
			all.Remove (this);
			foreach (Component c in components) {
				c.destroyed = true;
				Component.all.Remove (c);
			}
		}
	}

	public class Component : Object {
		internal static List<Component> all = new List<Component> ();

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;

		internal bool Live {
			get { return !destroyed && enabled && gameObject.activeInHierarchy; }
		}
	}

	/// <summary>
	/// World positions only: a child keeps its offset from its parent, so it moves with it.
	/// Rotation and scale are the object's own.
	/// </summary>
	public class Transform : Component {
		private Transform parentTransform;
		private List<Transform> children = new List<Transform> ();
		private Vector3 localPosition;

		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) {
			return children [index];
		}

		/// <summary>
		/// The object keeps its world position under the new parent.
		/// </summary>
		public void SetParent (Transform newParent) {
			Vector3 world = position;
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add (this);
			}
			position = world;
		}

		public int GetSiblingIndex () {
			return parentTransform == null ? 0 : parentTransform.children.IndexOf (this);
		}

		public void SetSiblingIndex (int index) {
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
				parentTransform.children.Insert (Math.Min (index, parentTransform.children.Count), this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke (string methodName, float time) {
			PlayerLoop.Schedule (this, methodName, null, time, -1f);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			PlayerLoop.Schedule (this, methodName, null, time, repeatRate);
		}

		/// <summary>
		/// Cancels every pending Invoke of this behaviour; its coroutines go on.
		/// </summary>
		public void CancelInvoke () {
			PlayerLoop.Cancel (this, null);
		}

		public void CancelInvoke (string methodName) {
			PlayerLoop.Cancel (this, methodName);
		}

		/// <summary>
		/// Runs the routine at once up to its first yield, as Unity does.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine) {
			PlayerLoop.Resume (this, routine);
			return new Coroutine ();
		}

		internal void Send (string method) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) {
				m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}

	public sealed class Coroutine {
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	/// <summary>
	/// The host's side of the engine: each Frame advances simulated time by FrameTime, runs Start and
	/// Update, moves simulated rigidbodies, then the Invokes and coroutines that are due, then those
	/// waiting for the end of the frame.
	/// </summary>
	public static class PlayerLoop {
		public const float FrameTime = 0.02f;
		private const double Epsilon = 1e-6;

		internal class Pending {
			public MonoBehaviour Owner;
			public string Method;
			public IEnumerator Routine;
			public double Due;
			public float Repeat;
			public bool EndOfFrame;
		}

		private static List<Pending> pending = new List<Pending> ();
		private static long frame;

		private static double Now {
			get { return frame * (double) FrameTime; }
		}

		/// <summary>
		/// Destroys every object, kept ones too, and sets the clock back to zero.
		/// </summary>
		public static void Reset () {
			foreach (GameObject obj in GameObject.all.ToArray ()) {
				if (!obj.destroyed) {
					obj.DestroyTree ();
				}
			}
			pending.Clear ();
			frame = 0;
			Time.time = 0f;
			Input.mousePosition = Vector3.zero;
		}

		public static void Run (float seconds) {
			long frames = (long) Math.Round (seconds / FrameTime);
			for (long i = 0; i < frames; i++) {
				Frame ();
			}
		}

		public static void Frame () {
			frame++;
			Time.time = (float) Now;
			MonoBehaviour[] behaviours = Component.all.OfType<MonoBehaviour> ().ToArray ();
			foreach (MonoBehaviour b in behaviours) {
				if (b.Live && !b.started) {
					b.started = true;
					b.Send ("Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.Live && b.started) {
					b.Send ("Update");
				}
			}
			foreach (Rigidbody2D body in Component.all.OfType<Rigidbody2D> ().ToArray ()) {
				body.Step (FrameTime);
			}
			RunPending (false);
			RunPending (true);
			Input.EndFrame ();
		}

		internal static Pending Schedule (MonoBehaviour owner, string method, IEnumerator routine, float delay, float repeat) {
			Pending p = new Pending ();
			p.Owner = owner;
			p.Method = method;
			p.Routine = routine;
			p.Due = Now + delay;
			p.Repeat = repeat;
			pending.Add (p);
			return p;
		}

		internal static void Cancel (MonoBehaviour owner, string method) {
			pending.RemoveAll (p => p.Owner == owner && p.Method != null && (method == null || p.Method == method));
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (!routine.MoveNext ()) {
				return;
			}
			object wait = routine.Current;
			if (wait is WaitForEndOfFrame) {
				Schedule (owner, null, routine, 0f, -1f).EndOfFrame = true;
			} else if (wait is WaitForSeconds seconds) {
				Schedule (owner, null, routine, seconds.seconds, -1f);
			} else {
				Schedule (owner, null, routine, 0f, -1f);
			}
		}

		private static void RunPending (bool endOfFrame) {
			List<Pending> due = pending.Where (p => p.EndOfFrame == endOfFrame && (endOfFrame || p.Due <= Now + Epsilon))
				.OrderBy (p => p.Due).ToList ();
			foreach (Pending p in due) {
				if (!pending.Contains (p)) {
					continue;
				}
				if (p.Owner.destroyed) {
					pending.Remove (p);
				} else if (p.Routine != null) {
					pending.Remove (p);
					Resume (p.Owner, p.Routine);
				} else {
					if (p.Repeat >= 0f) {
						p.Due += p.Repeat;
					} else {
						pending.Remove (p);
					}
					p.Owner.Send (p.Method);
				}
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
	}

	public static class Application {
		public static event Action quitting;

		/// <summary>
		/// Tells the host, which ends the program once the current input is handled.
		/// </summary>
		public static void Quit () {
			if (quitting != null) {
				quitting ();
			}
		}
	}

	public enum KeyCode {
		Escape
	}

	/// <summary>
	/// The host sets the pointer and presses keys; a pressed key is down for one frame.
	/// </summary>
	public static class Input {
		private static HashSet<KeyCode> down = new HashSet<KeyCode> ();

		public static Vector3 mousePosition { get; set; }

		public static void Press (KeyCode key) {
			down.Add (key);
		}

		public static bool GetKeyDown (KeyCode key) {
			return down.Contains (key);
		}

		internal static void EndFrame () {
			down.Clear ();
		}
	}

	/// <summary>
	/// With no screen, screen and world coordinates are the same.
	/// </summary>
	public class Camera {
		public static Camera main { get; } = new Camera ();

		public Vector3 ScreenToWorldPoint (Vector3 position) {
			return position;
		}
	}

	public static class Random {
		private static System.Random random = new System.Random ();

		/// <summary>
		/// The maximum is excluded.
		/// </summary>
		public static int Range (int min, int max) {
			return random.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (float) random.NextDouble () * (max - min);
		}
	}
}
