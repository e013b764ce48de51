/*
 * Rebuilds the finished look from CommonVars, filling garden decor into ModelParts and ModelPartsD
 * by GardenDecorID, makeover sprites into MakeupParts and dress-up sprites into ModelList. The
 * buttons are then revealed one after another and a popup shows briefly. CaptureScreen hides the
 * buttons and the sound button for a capture and restores them once the frame ends.
 */
using Assets.Scripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Final : MonoBehaviour {
	public GameObject Popup;
	public GameObject[] ModelParts;
	public GameObject[] ModelPartsD;
	public GameObject[] ModelList;
	public GameObject[] Buttons;
	public GameObject[] MakeupParts;

	public Sprite[] ModelPartsSpr;
	public Sprite[] ModelPartsDSpr;
	public CaptureAndSave Capture;

	void Start () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayBGM2 ();
		}

		for (int i = 0; i < ModelParts.Length; i++) {
			if (CommonVars.GardenDecor [i]) {
				// Slot 0 passes false as SetSprite's second argument, unlike the other slots, and
				// gets no ModelPartsD partner.
				if (i == 0) {
					ModelParts [i].SetSprite (ModelPartsSpr [CommonVars.GardenDecorID [i]], false);
					ModelParts [i].SetActive (true);
				} else {
					ModelParts [i].SetSprite (ModelPartsSpr [CommonVars.GardenDecorID [i]], true);
					ModelParts [i].SetActive (true);
					// ModelPartsD entries may be null; only the non-null ones are updated.
					if (ModelPartsD [i] != null) {
						ModelPartsD [i].SetSprite (ModelPartsDSpr [CommonVars.GardenDecorID [i]], true);
						ModelPartsD [i].SetActive (true);
					}
				}
			} else {
				ModelParts [i].SetActive (false);
				if (ModelPartsD [i] != null) {
					ModelPartsD [i].SetActive (false);
				}
			}
		}

		for (int i = 0; i < MakeupParts.Length; i++) {
			if (CommonVars.MakeOver [i]) {
				if (CommonVars.MakeOverSpr [i] != null) {
					MakeupParts [i].SetSprite (CommonVars.MakeOverSpr [i], true);
					MakeupParts [i].SetActive (true);
				}
			} else {
				if (i != 0)
					MakeupParts [i].SetActive (false);
			}
		}

		// Dress-up slots that were never chosen, or that have a null sprite, are left as they are.
		for (int i = 0; i < ModelList.Length; i++) {
			if (CommonVars.Dressup [i] && CommonVars.DressupSpr [i] != null) {
				ModelList [i].SetSprite (CommonVars.DressupSpr [i], true);
				ModelList [i].SetActive (true);
			}
		}
		StartCoroutine (ShowProceedBtn ());
	}

	/// <summary>
	/// With three buttons, they pop at 1.3, 1.6 and 1.9 s. Animators start and the popup opens at
	/// 2.4 s, and it closes at 4.4 s.
	/// </summary>
	IEnumerator ShowProceedBtn () {
		yield return new WaitForSeconds (1f);
		foreach (GameObject Button in Buttons) {
			yield return new WaitForSeconds (0.3f);
			Button.Popup (0f, 1f, 0.5f);
		}
		yield return new WaitForSeconds (0.5f);
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons[i].GetComponent<Animator> ().enabled = true;
		}
		Popup.Popup (0f, 2f, 0.7f);
		yield return new WaitForSeconds (2f);
		Popup.Popup (2f, 0f, 0.5f);
	}

	public void CaptureScreen () {
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons [i].SetActive (false);
		}
		if (TopPanel.instance != null) {
			TopPanel.instance.SoundBtn.SetActive (false);
			TopPanel.instance.PlaySound (4);
		}
		Capture.CaptureAndSaveToAlbum ();
		StartCoroutine (RestoreButtons ());
	}

	/// <summary>
	/// Buttons return only after the current frame ends, so they stay hidden in the frame where the
	/// capture was requested.
	/// </summary>
	IEnumerator RestoreButtons () {
		yield return new WaitForEndOfFrame ();
		if (TopPanel.instance != null) {
			TopPanel.instance.SoundBtn.SetActive (true);
		}
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons[i].SetActive (true);
		}
	}
}
