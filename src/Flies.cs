/*
 * Each fly picks one of two wobbles in Start with a 50% chance: a slow horizontal sway of ±0.05
 * around its start x, or a vertical bob of ±0.1 at double speed around its start y.
 */
using UnityEngine;

public class Flies : MonoBehaviour {
	private float PosY;
	private float PosX;
	private bool Left;

	void Start () {
		PosX = transform.position.x;
		PosY = transform.position.y;
		if (Random.Range (0, 2) == 1) {
			Left = true;
		}
	}
	
	void Update () {
		if(Left)
			transform.position = new Vector3 (PosX + 0.05f * Mathf.Sin (1f * Time.time), transform.position.y, 100f);
		else
			transform.position = new Vector3 (transform.position.x, PosY + 0.1f * Mathf.Sin (2f * Time.time), 100f);
	}
}
