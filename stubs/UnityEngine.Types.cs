// Stand-in for the Unity engine: its value types, assets and the plain components the scripts use.
// The device's part stays plain: nothing is drawn, and a sound that starts or stops prints one line.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }

		public Vector3 (float x, float y) : this (x, y, 0f) {
		}

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
	}

	/// <summary>
	/// A rotation kept as its Euler angles, which is all a 2D game turns.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion (); } }

		public static Quaternion Euler (Vector3 euler) {
			Quaternion q = new Quaternion ();
			q.eulerAngles = euler;
			return q;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public static Color white { get { return new Color (1f, 1f, 1f); } }

		public Color (float r, float g, float b) : this (r, g, b, 1f) {
		}

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;

		public static float Sin (float f) {
			return (float) Math.Sin (f);
		}

		public static float Cos (float f) {
			return (float) Math.Cos (f);
		}

		public static float Sqrt (float f) {
			return (float) Math.Sqrt (f);
		}

		public static float Clamp01 (float value) {
			return value < 0f ? 0f : value > 1f ? 1f : value;
		}
	}

	/// <summary>
	/// A blank placeholder image; its name says which one it is.
	/// </summary>
	public class Sprite : Object {
	}

	/// <summary>
	/// A blank placeholder sound; its name says which one it is.
	/// </summary>
	public class AudioClip : Object {
	}

	/// <summary>
	/// Plays nothing: a sound that starts prints "[sound] CLIP", one that is stopped "[sound] CLIP stopped".
	/// With no audio, a sound plays until it is stopped or replaced.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
			Console.WriteLine ("[sound] " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop () {
			if (isPlaying) {
				isPlaying = false;
				Console.WriteLine ("[sound] " + clip.name + " stopped");
			}
		}
	}

	/// <summary>
	/// Animations are drawn, so there is nothing to play here.
	/// </summary>
	public class Animator : Behaviour {
		public void Play (string stateName) {
		}

		public void Play (string stateName, int layer, float normalizedTime) {
		}
	}

	/// <summary>
	/// Particles are drawn, so there is nothing to play here.
	/// </summary>
	public class ParticleSystem : Component {
		public void Play () {
		}
	}

	/// <summary>
	/// A simulated body falls under gravity at its velocity; one that is not simulated stays put.
	/// </summary>
	public class Rigidbody2D : Component {
		public bool simulated = true;
		public Vector2 velocity;

		internal void Step (float dt) {
			if (simulated) {
				velocity.y -= 9.81f * dt;
				transform.position = transform.position + new Vector3 (velocity.x, velocity.y) * dt;
			}
		}
	}
}
