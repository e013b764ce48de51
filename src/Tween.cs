using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the tweens that ExtensionMethods starts on this object, on the frame loop. Each kind holds
/// one tween: a new one replaces the running one of its kind. A looping tween starts over until it
/// is stopped.
/// </summary>
public class Tween : MonoBehaviour {
	public enum Kind { Move, Scale, Rotate, Alpha, Guide }

	private class Step {
		public float StartTime;
		public float Length;
		public bool Loop;
		public Action<float> Apply;
	}

	private Dictionary<Kind, Step> Steps = new Dictionary<Kind, Step> ();

	/// <summary>
	/// Apply gets the tween's progress, 0 at once and 1 when time has passed.
	/// </summary>
	public static void Run (GameObject obj, Kind kind, float time, Action<float> apply, bool loop = false) {
		Tween tween = obj.GetComponent<Tween> ();
		if (tween == null) {
			tween = obj.AddComponent<Tween> ();
		}
		Step step = new Step ();
		step.StartTime = Time.time;
		step.Length = time;
		step.Loop = loop;
		step.Apply = apply;
		tween.Steps [kind] = step;
		apply (0f);
	}

	public static void Stop (GameObject obj, Kind kind) {
		Tween tween = obj.GetComponent<Tween> ();
		if (tween != null) {
			tween.Steps.Remove (kind);
		}
	}

	void Update () {
		foreach (KeyValuePair<Kind, Step> pair in new List<KeyValuePair<Kind, Step>> (Steps)) {
			Step step = pair.Value;
			float t = step.Length > 0f ? (Time.time - step.StartTime) / step.Length : 1f;
			if (t >= 0.9999f) {
				t = 1f;
				if (step.Loop) {
					step.StartTime = Time.time;
				} else {
					Steps.Remove (pair.Key);
				}
			}
			step.Apply (t);
		}
	}
}
