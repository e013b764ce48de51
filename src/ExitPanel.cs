/*
 * Escape-key exit dialog that persists across scene loads. Awake keeps whichever tagged ExitPanel
 * comes first in the search and destroys the rest, possibly including itself. Escape toggles the
 * panel and its Block overlay. ClosePanel closes it with a click sound, and ClosePanelQ closes it
 * silently.
 */
using UnityEngine;
using Assets.Scripts;

public class ExitPanel : MonoBehaviour {
	public GameObject Panel;
	public GameObject Block;
	public static ExitPanel instance;

	private bool PanelIn;

	void  Awake (){
		instance = this;
		DontDestroyOnLoad (this.gameObject);
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("ExitPanel");

		if (objs.Length > 1) {
			for (int i = 1; i < objs.Length; i++) {
				Destroy (objs [i].gameObject);
			}
			instance = objs [0].GetComponent<ExitPanel> ();
		}
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(!PanelIn){
				PanelIn = true;
				Block.SetActive (true);
				Panel.Popup (0f, 1f, 0.75f);
			}
			else {
				ClosePanelQ ();
			}
		}
	}

	public void ClosePanel () {
		PanelIn = false;
		Panel.Popup (1f, 0f, 0.75f);
		Block.SetActive (false);
		TopPanel.instance.PlayClickSnd ();
	}

	public void ClosePanelQ () {
		PanelIn = false;
		Panel.Popup (1f, 0f, 0.75f);
		Block.SetActive (false);
	}

	public void Quit () {
		Application.Quit ();
		TopPanel.instance.PlayClickSnd ();
	}
}
