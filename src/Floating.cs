/*
 * Half a second after Start, Model springs to ModelPos over 1.5 s with sound 0. Once it lands, it
 * bobs ±0.5 around its landed y, and 0.3 s later OnComplete fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class Floating : MonoBehaviour {
	public GameObject Model;
	public GameObject ModelPos;

	private float PosY;
	private bool Freeze = true;

	public UnityEvent OnComplete;

	void Start () {
		Invoke ("Intro", 0.5f);
	}

	void Intro () {
		Model.MoveToSpring (Model, ModelPos, 1.5f);
		if (TopPanel.instance != null) {
			TopPanel.instance.PlaySound (0);
		}
		Invoke ("StartFloating", 1.5f);
	}

	void StartFloating () {
		PosY = Model.transform.position.y;
		Freeze = false;
		Invoke ("CallEvent", 0.3f);
	}

	void CallEvent () {
		// GetPersistentEventCount counts only listeners set in the Inspector, so listeners added
		// only at runtime are not called.
		if (OnComplete.GetPersistentEventCount () > 0) {
			OnComplete.Invoke ();
		}
	}

	void Update () {
		if (!Freeze) {
			Model.transform.position = new Vector3 (Model.transform.position.x, 
				PosY + 0.5f * Mathf.Sin (2f * Time.time), 100f);
		}
		// The value of your Sin determines the look,
		// Play around with 2 and 0.5 and see what happens
	}
}
