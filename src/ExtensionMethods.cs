using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's helpers on GameObject: sprites, positions, tweens, the hand guide and pointer input.
/// Tweens read their markers when they start and run on the object's Tween component.
/// </summary>
public static class ExtensionMethods {

	public static void SetSprite (this GameObject obj, Sprite spr, bool nativeSize) {
		Image img = obj.GetComponent<Image> ();
		img.sprite = spr;
		if (nativeSize) {
			img.SetNativeSize ();
		}
	}

	public static void SetPosition (this GameObject obj, GameObject target) {
		obj.transform.position = target.transform.position;
	}

	public static void SetPosition (this GameObject obj, Vector3 pos) {
		obj.transform.position = pos;
	}

	public static Vector3 GetPosition (this GameObject obj) {
		return obj.transform.position;
	}

	public static void MoveTo (this GameObject obj, GameObject from, GameObject to, float time) {
		Vector3 a = from.GetPosition ();
		Vector3 b = to.GetPosition ();
		Tween.Run (obj, Tween.Kind.Move, time, t => obj.SetPosition (Lerp (a, b, t)));
	}

	/// <summary>
	/// Like MoveTo, but it overshoots about 30% past `to`, swings back and settles exactly on it.
	/// </summary>
	public static void MoveToSpring (this GameObject obj, GameObject from, GameObject to, float time) {
		Vector3 a = from.GetPosition ();
		Vector3 b = to.GetPosition ();
		Tween.Run (obj, Tween.Kind.Move, time, t => obj.SetPosition (Lerp (a, b, 1f - (1f - t) * (1f - t) * (1f - t) * Mathf.Cos (3f * Mathf.PI * t))));
	}

	public static void ScaleTo (this GameObject obj, GameObject from, GameObject to, float time) {
		Vector3 a = from.transform.localScale;
		Vector3 b = to.transform.localScale;
		Tween.Run (obj, Tween.Kind.Scale, time, t => obj.transform.localScale = Lerp (a, b, t));
	}

	/// <summary>
	/// Shows the object and tweens its scale from `from` to `to`.
	/// </summary>
	public static void Popup (this GameObject obj, float from, float to, float time) {
		obj.SetActive (true);
		Tween.Run (obj, Tween.Kind.Scale, time, t => {
			float s = from + (to - from) * t;
			obj.SetScale (s, s, s);
		});
	}

	public static void FadeTo (this GameObject obj, float from, float to, float time) {
		Tween.Run (obj, Tween.Kind.Alpha, time, t => obj.SetAlpha (from + (to - from) * t));
	}

	public static float GetAlpha (this GameObject obj) {
		return obj.GetComponent<Image> ().color.a;
	}

	/// <summary>
	/// Kept within 0..1, so that stepping down lands on exactly 0.
	/// </summary>
	public static void SetAlpha (this GameObject obj, float alpha) {
		Image img = obj.GetComponent<Image> ();
		Color c = img.color;
		c.a = Mathf.Clamp01 (alpha);
		img.color = c;
	}

	public static void SetScale (this GameObject obj, float x, float y, float z) {
		obj.transform.localScale = new Vector3 (x, y, z);
	}

	public static Vector3 GetScale (this GameObject obj) {
		return obj.transform.localScale;
	}

	public static void RotateToZ (this GameObject obj, float angle, float time) {
		float a = obj.transform.rotation.eulerAngles.z;
		Tween.Run (obj, Tween.Kind.Rotate, time, t => obj.transform.rotation = Quaternion.Euler (new Vector3 (0f, 0f, a + (angle - a) * t)));
	}

	public static void Play (this GameObject obj, string state) {
		obj.GetComponent<Animator> ().Play (state);
	}

	public static void FollowMouse (this GameObject obj) {
		Vector3 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		obj.SetPosition (new Vector3 (p.x, p.y, obj.GetPosition ().z));
	}

	/// <summary>
	/// The distance in x and y alone: the bobbing model stands at z = 100.
	/// </summary>
	public static float GetDistance (this GameObject a, GameObject b) {
		Vector3 d = a.GetPosition () - b.GetPosition ();
		return Mathf.Sqrt (d.x * d.x + d.y * d.y);
	}

	/// <summary>
	/// Whether the object and all it holds take pointer input, clicks and drags alike.
	/// </summary>
	public static void EnableDrag (this GameObject obj, bool enable) {
		Image img = obj.GetComponent<Image> ();
		if (img != null) {
			img.raycastTarget = enable;
		}
		for (int i = 0; i < obj.transform.childCount; i++) {
			obj.transform.GetChild (i).gameObject.EnableDrag (enable);
		}
	}

	/// <summary>
	/// Shows the hand and moves it from `from` to `to` over time, again and again, until HideHand.
	/// It follows the two objects if they move.
	/// </summary>
	public static void HandGuide (this GameObject hand, GameObject from, GameObject to, float time) {
		hand.SetActive (true);
		Tween.Run (hand, Tween.Kind.Guide, time, t => hand.SetPosition (Lerp (from.GetPosition (), to.GetPosition (), t)), true);
	}

	public static void HideHand (this GameObject hand) {
		Tween.Stop (hand, Tween.Kind.Guide);
		hand.SetActive (false);
	}

	/// <summary>
	/// Exactly a at s = 0 and b at s = 1; beyond them it overshoots.
	/// </summary>
	static Vector3 Lerp (Vector3 a, Vector3 b, float s) {
		return a * (1f - s) + b * s;
	}
}
