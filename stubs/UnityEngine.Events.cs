// Stand-in for Unity's events: listeners added in code, and persistent ones, which a scene file sets.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		private List<UnityAction> persistent = new List<UnityAction> ();
		private List<UnityAction> listeners = new List<UnityAction> ();

		/// <summary>
		/// What a scene file's wiring does: the host calls it where Unity would load the scene.
		/// </summary>
		public void AddPersistentListener (UnityAction call) {
			persistent.Add (call);
		}

		public void AddListener (UnityAction call) {
			listeners.Add (call);
		}

		/// <summary>
		/// Counts the persistent listeners only.
		/// </summary>
		public int GetPersistentEventCount () {
			return persistent.Count;
		}

		public void Invoke () {
			foreach (UnityAction call in persistent.ToArray ()) {
				call ();
			}
			foreach (UnityAction call in listeners.ToArray ()) {
				call ();
			}
		}
	}
}
