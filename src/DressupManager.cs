/*
 * Runs a dress-up scene in which the model bobs up and down each frame unless frozen. Category
 * buttons zoom the model to one of three ZoomPos slots and slide in a panel holding that
 * category's items, which Next and Prev page through. Dragging an item previews its sprite on the
 * matching ModelParts slot. Dropping it within 3 units saves the choice into CommonVars.Dressup
 * and DressupSpr. LevelEnd slides everything out, shows a popup and loads "Final". CurGroupId,
 * CurListID, curLength and CurList link selection, paging and dragging, and ZoomModel must reset
 * PosY so bobbing resumes around the new zoom spot.
 */
using Assets.Scripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressupManager : MonoBehaviour {
	public SwitchScene switchs;
	public GameObject Model;
	public GameObject ButtonPanel;
	public GameObject Panel;
	public GameObject NextBtn;
	public GameObject PrevBtn;
	public GameObject ResetBtn;
	public GameObject OuterParent;
	public GameObject DoneBtn;
	public GameObject NextFinal;
	public GameObject Popup;
	public GameObject Popup2;
	public GameObject NextBtn2;
	public GameObject PrevBtn2;
	public GameObject PopupBtn;
	public GameObject House;

	public GameObject[] ZoomPos;
	public GameObject[] ModelParts;
	public GameObject[] PanelPos;
	public GameObject[] Buttons;
	public GameObject[] PanelGroups;
	public GameObject[] MakeupParts;
	public GameObject[] ButtonPanelPos;
	public GameObject[] ButtonPos;
	public GameObject[] ListPos;

	public Sprite[] ModelPartsSpr;

	public ParticleSystem SparklePart;
	public ParticleSystem SparklePart2;
	public ParticleSystem FinalBurst;

	public Color[] ButtonColors;

	/// <summary>
	/// Centre height for the bob in Update; ZoomModel moves it to the y of the chosen ZoomPos.
	/// </summary>
	private float PosY;
	/// <summary>
	/// While true, Update leaves the model's position alone so MoveTo and ScaleTo tweens are not
	/// overwritten.
	/// </summary>
	private bool FreezeModel;
	private bool PanelIn;
	private bool PanelIn2;
	private float FloatSpeed = 2f;
	private float FloatDistance = 0.5f;

	/// <summary>
	/// Index into ZoomPos. It starts at 0, so an early ZoomModel(0) does nothing.
	/// </summary>
	public int curModelPos;
	private Vector3 Pos;
	public int CurDragID;
	public int CurListID;
	public int GroupLenth;
	/// <summary>
	/// Index in CurList of the item now shown, from 0 to GroupLenth - 1.
	/// </summary>
	public int curLength;
	public int TempIndex;
	private Transform TempParent;
	/// <summary>
	/// -1 means no category is open, so the first SelectBtn always toggles the panel.
	/// </summary>
	public int CurGroupId = -1;

	/// <summary>
	/// Offset of each group's first sprite in ModelPartsSpr. The sprite index is StartIndx[group]
	/// plus the item number, so group 2, item 3 gives 18 + 3 = 21.
	/// </summary>
	private int[] StartIndx = new int[] { 0, 12, 18, 24, 30, 36 };
	private GameObject CurDragObj;
	/// <summary>
	/// Set per group once an item lands on the model. After that, BeginDrag stops previewing and a
	/// missed drop no longer hides the part.
	/// </summary>
	private bool[] Finished = new bool[6];
	/// <summary>
	/// Sprite the part had before a preview, put back when the drop misses.
	/// </summary>
	private Sprite LastSpr;
	private GameObject[] CurList;

	void Start () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayBGM2 ();
		}

		if (CommonVars.GardenDecor [0]) {
			House.SetSprite (CommonVars.GardenDecorSpr [0], true);
		}

		PosY = Model.transform.position.y;
		DoneBtn.SetActive (false);
		Panel.SetPosition (PanelPos [0]);
		ButtonPanel.SetPosition (ButtonPanelPos [0]);
		// Every category button except the first waits at ButtonPos[2] until NextGroup slides it
		// in.
		for (int i = 0; i < Buttons.Length; i++) {
			if (i != 0)
				Buttons [i].SetPosition (ButtonPos [2]);
		}

		// Only ModelParts[0] stays visible; the other parts appear when an item is dragged.
		for (int i = 0; i < ModelParts.Length; i++) {
			if(i != 0)
				ModelParts [i].SetActive (false);
		}

		// Restores makeover choices. Unchosen slots are hidden except slot 0, and a chosen slot
		// with a null sprite is left as it is.
		for (int i = 0; i < MakeupParts.Length; i++) {
			if(CommonVars.MakeOver [i]) {
				if (CommonVars.MakeOverSpr [i] != null) {
					MakeupParts [i].SetSprite (CommonVars.MakeOverSpr [i], true);
					MakeupParts [i].SetActive (true);
				}
			}else {
				if (i != 0)
					MakeupParts [i].SetActive (false);
			}
		}

		StartCoroutine (StartDressup ());
		PrevBtn2.EnableDrag (false);
		PrevBtn2.GetComponent<Image> ().color = ButtonColors [0];
		PrevBtn.EnableDrag (false);
		PrevBtn.GetComponent<Image> ().color = ButtonColors [0];
	}

	IEnumerator StartIntro () {
		yield return new WaitForSeconds (0.7f);
		Popup.Popup (0f, 2f, 0.75f);
		yield return new WaitForSeconds (0.7f);
		PopupBtn.Popup (0f, 1f, 0.5f);
		yield return new WaitForSeconds (0.5f);
		PopupBtn.GetComponent<Animator> ().enabled = true;
	}

	public void StartDressupClick() {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		StartCoroutine (StartDressup ());
	}

	IEnumerator StartDressup () {
		yield return new WaitForSeconds (0.2f);
		ButtonPanel.MoveToSpring (ButtonPanelPos [0], ButtonPanelPos [1], 1f);
		yield return new WaitForSeconds (1f);
		DoneBtn.Popup (0f, 1f, 0.75f);
		yield return new WaitForSeconds (0.75f);
		DoneBtn.GetComponent<Animator> ().enabled = true;
	}

	void Update () {
		if (!FreezeModel) {
			// With FloatSpeed 2 and FloatDistance 0.5, y swings between PosY - 0.5 and PosY + 0.5
			// with a period of π (about 3.14 s), and z is pinned to 100.
			Model.transform.position = new Vector3 (Model.transform.position.x, 
				PosY + FloatDistance * Mathf.Sin (FloatSpeed * Time.time), 100f);
		}
		// The value of your Sin determines the look,
		// Play around with 2 and 0.5 and see what happens
	}

	public void SelectBtn(int n) {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		// Group 0 uses zoom 0, groups 1–4 zoom 1 and group 5 zoom 2. Switching directly between
		// group 5 and groups 1–4 passes through the full view first. For example, with CurGroupId
		// 5 and n = 2, ZoomModel(0) runs now, and 0.5 s later ReShift reads CurListID = 2 and
		// calls ZoomModel(1).
		if (n == 0) {
			ZoomModel(0);
		} else if(n == 1 || n == 2 || n == 3 || n == 4) {
			if (CurGroupId == 5) {
				ZoomModel (0);
				FreezeModel = true;
				Invoke ("ReShift", 0.5f);
			} else {
				ZoomModel (1);
			}
		} else if(n == 5) {
			if (CurGroupId == 2 || CurGroupId == 3 || CurGroupId == 4 || CurGroupId == 1) {
				FreezeModel = true;
				ZoomModel(0);
				Invoke ("ReShift", 0.5f);
			} else {
				ZoomModel (2);
			}
		}

		CurListID = n;
		// Reselecting the open group keeps the panel where it is.
		if (CurGroupId != n) {
			PanelInOut ();

		}
		CurGroupId = n;
	}

	private void ReShift () {
		int n = CurListID;

		if(n == 1 || n == 2 || n == 3 || n == 4) {
			ZoomModel (1);
		} else if(n == 5) {
			ZoomModel (2);
		}
	}

	/// <summary>
	/// If the panel is out, it slides in with the current group's items. If it is in, it slides out
	/// over 0.3 s and then calls itself again, which takes the slide-in branch with the new
	/// CurListID. Buttons stay disabled until 0.5 s after the slide-in so taps cannot overlap the
	/// animation.
	/// </summary>
	private void PanelInOut () {
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons [i].EnableDrag (false);
		}
		if (!PanelIn) {
			PanelIn = true;
			if (TopPanel.instance != null) {
				TopPanel.instance.PlaySound (1);
			}
			ShowPanelItems ();
			Panel.MoveToSpring (PanelPos [0], PanelPos [1], 0.8f);

			// This runs after ShowPanelItems has hidden ResetBtn, so it decides the final state:
			// reset shows only if this group's part is already on the model.
			if (ModelParts [CurListID].activeSelf) {
				ResetBtn.SetActive (true);
			} else {
				ResetBtn.SetActive (false);
			}
			Invoke ("UnfreezeButtons", 0.5f);
		} else {
			if (TopPanel.instance != null) {
				TopPanel.instance.PlaySound (1);
			}
			PanelIn = false;
			Panel.MoveToSpring (PanelPos [1], PanelPos [0], 0.3f);
			Invoke ("PanelInOut", 0.3f);
		}
	}

	private void UnfreezeButtons () {
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons [i].EnableDrag (true);
		}
	}

	/// <summary>
	/// Tweens the model's position and scale toward ZoomPos[n] over 0.5 s and freezes bobbing for
	/// 0.6 s, just past the tween. It then rebases PosY on the target's y. Asking for the current n
	/// does nothing.
	/// </summary>
	private void ZoomModel(int n) {
		if (curModelPos != n) {
			Model.MoveTo (Model, ZoomPos [n], 0.5f);
			Model.ScaleTo (Model, ZoomPos [n], 0.5f);
			curModelPos = n;

			if (n == 0) {
				Invoke ("UnfreezeModel", 0.6f);
				FreezeModel = true;
				PosY = ZoomPos [0].GetPosition ().y;
			} else if (n == 1) {
				Invoke ("UnfreezeModel", 0.6f);
				FreezeModel = true;
				PosY = ZoomPos [1].GetPosition ().y;
			} else if (n == 2) {
				Invoke ("UnfreezeModel", 0.6f);
				FreezeModel = true;
				PosY = ZoomPos [2].GetPosition ().y;
			}
		}
	}

	private void UnfreezeModel () {
		
		FreezeModel = false;
	}

	/// <summary>
	/// For groups other than 0 the part is hidden. Group 0's part always stays visible and gets
	/// ModelPartsSpr[7] instead.
	/// </summary>
	public void ResetItems () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		if (CurGroupId != 0) {
			ModelParts [CurGroupId].SetActive (false);
			ResetBtn.SetActive (false);
		} else {
			ResetBtn.SetActive (false);
			ModelParts [0].SetSprite (ModelPartsSpr [7], true);
		}
	}

	/// <summary>
	/// Shows only the active group's container and caches its children in CurList. The first child
	/// goes to ListPos[1] and the rest wait at ListPos[2]. Next is enabled only when there is more
	/// than one item.
	/// </summary>
	private void ShowPanelItems () {
		curLength = 0;
		for (int i = 0; i < PanelGroups.Length; i++) {
			PanelGroups [i].SetActive (false);
		}
		PanelGroups [CurListID].SetActive (true);
		GroupLenth = PanelGroups [CurListID].transform.childCount;
		CurList = new GameObject[GroupLenth];
		for (int i = 0; i < GroupLenth; i++) {
			CurList [i] = PanelGroups [CurListID].transform.GetChild (i).gameObject;
			if (i != 0) {
				CurList [i].SetActive (true);
				CurList [i].SetPosition (ListPos [2]);
			} else {
				CurList [i].SetPosition (ListPos [1]);
				CurList [i].SetActive (true);
			}
		}
		ResetBtn.SetActive (false);
		PrevBtn.EnableDrag (false);
		PrevBtn.GetComponent<Image> ().color = ButtonColors [0];
		if(GroupLenth > 1) {
			NextBtn.EnableDrag (true);
			NextBtn.GetComponent<Image> ().color = ButtonColors [1];
		} else {
			NextBtn.EnableDrag (false);
			NextBtn.GetComponent<Image> ().color = ButtonColors [0];
		}
	}

	/// <summary>
	/// Leaves PanelIn false and CurGroupId at -1, so the next SelectBtn, even for the same group,
	/// goes straight into PanelInOut's slide-in branch.
	/// </summary>
	public void ClosePanelItems () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		PanelIn = false;
		Panel.MoveToSpring (PanelPos [1], PanelPos [0], 0.3f);
		if (CurGroupId != 0) {
			ZoomModel (0);
		}
		CurGroupId = -1;
	}

	/// <summary>
	/// From curLength 0 to 1, every item except item 0 is snapped to ListPos[0]. Item 0 then slides
	/// from ListPos[1] to ListPos[0], and item 1 slides from ListPos[2] to ListPos[1]. Next
	/// disables once the last item is shown, which is the only thing that keeps curLength in range.
	/// </summary>
	public void NextBtnClick () {
		curLength++;
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		for (int i = 0; i < GroupLenth; i++) {
			if (i != (curLength - 1)) {
				CurList [i].SetActive (true);
				CurList [i].SetPosition (ListPos [0]);
			}
		}
		CurList [curLength - 1].MoveTo (ListPos [1], ListPos [0], 0.7f);
		CurList [curLength].MoveTo (ListPos [2], ListPos [1], 0.7f);
		
		if (curLength == (GroupLenth - 1)) {
			NextBtn.EnableDrag (false);
			NextBtn.GetComponent<Image> ().color = ButtonColors [0];
		}
		PrevBtn.EnableDrag (true);
		PrevBtn.GetComponent<Image> ().color = ButtonColors [1];
	}

	/// <summary>
	/// Mirrors NextBtnClick. Going from 1 to 0, item 1 slides back from ListPos[1] to ListPos[2]
	/// and item 0 returns from ListPos[0] to ListPos[1].
	/// </summary>
	public void PrevBtnClick () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
		curLength--;
		for (int i = 0; i < GroupLenth; i++) {
			if (i != (curLength + 1)) {
				CurList [i].SetActive (true);
				CurList [i].SetPosition (ListPos [0]);
			}
		}
		CurList [curLength + 1].MoveTo (ListPos [1], ListPos [2], 0.7f);
		CurList [curLength].MoveTo (ListPos [0], ListPos [1], 0.7f);
		if (curLength == 0) {
			PrevBtn.EnableDrag (false);
			PrevBtn.GetComponent<Image> ().color = ButtonColors [0];
		}
		NextBtn.EnableDrag (true);
		NextBtn.GetComponent<Image> ().color = ButtonColors [1];
	}

	/// <summary>
	/// Starts a string-based Invoke chain: ShowPopup after 1 s, ClosePopup 2 s later, then
	/// LevelEnd2 1 s after that, so "Final" loads about 4 s after the tap.
	/// </summary>
	public void LevelEnd () {
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
			TopPanel.instance.PlaySound (3);
		}
		ZoomModel (0);
		ButtonPanel.MoveToSpring (ButtonPanelPos[1], ButtonPanelPos[0], 1f);
		Panel.MoveToSpring (PanelPos[1], PanelPos[0], 1f);
		DoneBtn.GetComponent<Animator> ().enabled = false;
		DoneBtn.Popup (1f, 0f, 0.75f);
		Invoke ("ShowPopup", 1f);
	}

	void ShowPopup () {
		Popup2.Popup (0f, 2f, 0.75f);
		Invoke ("ClosePopup", 2f);
	}

	void ClosePopup () {
		Popup2.Popup (2f, 0f, 0.75f);
		Invoke ("LevelEnd2", 1f);
	}

	void LevelEnd2 () {
		switchs.LoadLevel ("Final");
	}

	/// <summary>
	/// Moves the dragged item out of its list container. The saved parent and sibling index let
	/// ResetParent restore the list order exactly.
	/// </summary>
	void SwitchParent () {
		TempIndex = CurDragObj.transform.GetSiblingIndex ();
		TempParent = CurDragObj.transform.parent;
		CurDragObj.transform.SetParent (OuterParent.transform);
	}

	void ResetParent () {
		CurDragObj.transform.SetParent (TempParent);
		CurDragObj.transform.SetSiblingIndex (TempIndex);
	}

	public void CloseScene () {
	}

	/// <summary>
	/// The item's object name must parse as an integer, its index within the group, or int.Parse
	/// throws. For an unfinished group other than 0, the part is shown tinted ButtonColors[0] with
	/// the candidate sprite, and its previous sprite is kept in LastSpr.
	/// </summary>
	public void BeginDrag (GameObject obj) {
		CurDragID = int.Parse (obj.name);
		CurDragObj = obj;
		Pos = CurDragObj.GetPosition ();
		if (CurGroupId != 0 && !Finished [CurGroupId]) {
			int n = StartIndx [CurGroupId];
			ModelParts [CurGroupId].SetActive (true);
			ModelParts [CurGroupId].GetComponent<Image> ().color = ButtonColors [0];
			LastSpr = ModelParts [CurGroupId].GetComponent<Image> ().sprite;
			ModelParts [CurGroupId].SetSprite (ModelPartsSpr [n + CurDragID], true);
		}
		SwitchParent ();
	}

	public void OnDrag () {
		CurDragObj.FollowMouse ();
	}

	/// <summary>
	/// A drop closer than 3 units to the group's part commits the choice for the Final scene, tints
	/// the part ButtonColors[1] and plays a sparkle. A miss on an unfinished group other than 0
	/// hides the part and restores LastSpr. Either way, the item returns to its list slot and
	/// starting position.
	/// </summary>
	public void EndDrag () {
		int n = StartIndx [CurGroupId];

		float dist = CurDragObj.GetDistance (ModelParts [CurGroupId]);

		if(dist < 3f) {
			if (TopPanel.instance != null) {
				TopPanel.instance.PlaySound (2);
			}
			CommonVars.Dressup [CurGroupId] = true;
			CommonVars.DressupSpr [CurGroupId] = ModelPartsSpr [n + CurDragID];

			ModelParts [CurGroupId].SetSprite (ModelPartsSpr [n + CurDragID], true);
			ModelParts [CurGroupId].GetComponent<Image> ().color = ButtonColors [1];

			if (CurGroupId != 0) {
				SparklePart.gameObject.SetPosition(ModelParts [CurGroupId].GetPosition ());
				SparklePart.Play ();
			} else {
				SparklePart2.gameObject.Play ("0");
				SparklePart2.Play ();
			}

			Finished [CurGroupId] = true;
			if(CurGroupId != 0)
				ModelParts [CurGroupId].Popup(0f, 1f, 0.3f);
			ResetBtn.SetActive (true);
		} else if(CurGroupId != 0 && !Finished [CurGroupId]) {
			ModelParts [CurGroupId].SetActive (false);
			ModelParts [CurGroupId].SetSprite (LastSpr, true);
		}
		ResetParent ();
		CurDragObj.SetPosition (Pos);
	}

	/// <summary>
	/// Only Buttons[0] and Buttons[1] move. The two arrows toggle so that only the opposite
	/// direction stays enabled.
	/// </summary>
	public void NextGroup () {
		Buttons [0].MoveTo (ButtonPos [1], ButtonPos [0], 1f);
		Buttons [1].MoveTo (ButtonPos [2], ButtonPos [1], 1f);
		PrevBtn2.EnableDrag (true);
		PrevBtn2.GetComponent<Image> ().color = ButtonColors [1];
		NextBtn2.EnableDrag (false);
		NextBtn2.GetComponent<Image> ().color = ButtonColors [0];
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
	}

	public void PrevGroup () {
		Buttons [0].MoveTo (ButtonPos [0], ButtonPos [1], 1f);
		Buttons [1].MoveTo (ButtonPos [1], ButtonPos [2], 1f);
		PrevBtn2.EnableDrag (false);
		PrevBtn2.GetComponent<Image> ().color = ButtonColors [0];
		NextBtn2.EnableDrag (true);
		NextBtn2.GetComponent<Image> ().color = ButtonColors [1];
		if (TopPanel.instance != null) {
			TopPanel.instance.PlayClickSnd ();
		}
	}
}
