// The host's part, which Unity and the game's scene files play on a device: it builds each scene's
// objects and fills the scripts' fields as the inspector would, wires buttons and drags, runs the
// frame loop and passes on typed input. It holds no game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps one scene's state at a time: NewScene resets the script list, the draggables and the
/// pointer marker, and each scene builder fills them again before commands run.
/// </summary>
public class Host {
	/// <summary>
	/// Frames a drag takes to reach each of its targets.
	/// </summary>
	const int DragFrames = 12;
	/// <summary>
	/// The screen spans -Margin to ScreenSize - Margin each way, and holds the grid that Make lays
	/// the objects out on.
	/// </summary>
	const float ScreenSize = 140f;
	const float Margin = 10f;

	/// <summary>
	/// Set by the Application.quitting handler; Main checks it before reading each command, so a
	/// quit ends the run.
	/// </summary>
	public bool Ended;

	/// <summary>
	/// The current scene's scripts, in the order Script added them; Find takes a field from the
	/// first one that has it.
	/// </summary>
	private List<MonoBehaviour> Scripts;
	/// <summary>
	/// Objects that Drag accepts; Drags adds to it and NewScene empties it.
	/// </summary>
	private HashSet<GameObject> Draggable;
	/// <summary>
	/// The scene script's drag handlers. Drags replaces all three at once, so one set serves every
	/// draggable object of the scene.
	/// </summary>
	private Action<GameObject> BeginDrag;
	private Action OnDrag;
	private Action EndDrag;
	/// <summary>
	/// An object that stands wherever the pointer is, or null.
	/// </summary>
	private GameObject PointerMarker;
	/// <summary>
	/// Parent for objects that Make creates without one: BuildKept points it at each kept object
	/// before filling it, and NewScene points it at the scene's Canvas.
	/// </summary>
	private GameObject Root;
	/// <summary>
	/// Grid slot for the next Make; it only grows, across scenes too.
	/// </summary>
	private int Placed;

	/// <summary>
	/// Reads commands from standard input, one per line, until input ends or the game quits.
	/// </summary>
	public static void Main (string[] args) {
		if (args.Length != 1) {
			Console.WriteLine ("usage: dotnet run --project example -- Gardening|Dressup|Final < commands.txt");
			return;
		}
		Host host;
		try {
			host = new Host (args [0]);
		} catch (ArgumentException e) {
			Console.WriteLine (e.Message);
			return;
		}
		string line;
		while (!host.Ended && (line = Console.ReadLine ()) != null) {
			host.Execute (line);
		}
	}

	/// <summary>
	/// Starts afresh: the objects kept across scenes, then the named scene.
	/// </summary>
	public Host (string scene) {
		PlayerLoop.Reset ();
		Application.quitting += () => Ended = true;
		// Builders are registered before the LoadScene below looks the scene up by name.
		SceneManager.Register ("Gardening", BuildGardening);
		SceneManager.Register ("Dressup", BuildDressup);
		SceneManager.Register ("Final", BuildFinal);
		// Built before the scene, so Find and Refusal can reach TopPanel.instance and
		// ExitPanel.instance in any scene.
		BuildKept ();
		SceneManager.LoadScene (scene);
	}

	public void Execute (string line) {
		// Runs of spaces count as one, and a blank line or one starting with # does nothing.
		string[] words = line.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words [0].StartsWith ("#")) {
			return;
		}
		// A bad number or object name prints its message, and the next line still runs.
		try {
			if (words [0] == "wait" && words.Length == 2) {
				PlayerLoop.Run (Number (words [1]));
			} else if (words [0] == "click" && words.Length == 2) {
				Click (words [1]);
			} else if (words [0] == "drag" && words.Length >= 3) {
				Drag (words);
			} else if (words [0] == "key" && words.Length == 2 && words [1] == "escape") {
				Input.Press (KeyCode.Escape);
				PlayerLoop.Frame ();
			} else if (words [0] == "show" && words.Length == 2) {
				Show (words [1]);
			} else {
				Console.WriteLine ("unknown command: " + line);
			}
		} catch (ArgumentException e) {
			Console.WriteLine (e.Message);
		}
	}

	/// <summary>
	/// Once Refusal allows it, runs the button's listeners directly, as a tap would, then one
	/// frame. A refused click only prints why.
	/// </summary>
	void Click (string spec) {
		GameObject obj = Find (spec);
		Button button = obj.GetComponent<Button> ();
		string refusal = Refusal (obj, button != null, " is not a button");
		if (refusal != null) {
			Console.WriteLine ("click refused: " + spec + refusal);
			return;
		}
		button.onClick.Invoke ();
		PlayerLoop.Frame ();
	}

	/// <summary>
	/// drag OBJECT TARGET... [hold N]: a target is an object or x,y.
	/// </summary>
	void Drag (string[] words) {
		GameObject obj = Find (words [1]);
		int last = words.Length;
		int hold = 0;
		if (last >= 5 && words [last - 2] == "hold") {
			// A fractional count is cut down: hold 2.7 holds 2 frames.
			hold = (int) Number (words [last - 1]);
			last -= 2;
		}
		List<Func<Vector3>> targets = new List<Func<Vector3>> ();
		// Targets are resolved before the refusal check, so a bad target name throws even when the
		// drag would be refused.
		for (int i = 2; i < last; i++) {
			targets.Add (Target (words [i]));
		}
		string refusal = Refusal (obj, Draggable.Contains (obj), " cannot be dragged");
		if (refusal != null) {
			Console.WriteLine ("drag refused: " + words [1] + refusal);
			return;
		}
		// The pointer starts on the object itself.
		Vector3 pointer = obj.transform.position;
		Point (pointer);
		BeginDrag (obj);
		foreach (Func<Vector3> target in targets) {
			Vector3 from = pointer;
			for (int k = 1; k <= DragFrames; k++) {
				// Each segment starts where the last one ended, and the target is read anew each
				// frame, so an object target that moves is followed. From 0,0 towards 12,24, frame
				// 1 points at 1,2 and frame 12 lands exactly on the target.
				pointer = from + (target () - from) * ((float) k / DragFrames);
				Point (pointer);
				OnDrag ();
				PlayerLoop.Frame ();
			}
		}
		// Held frames keep calling OnDrag with the pointer still.
		for (int k = 0; k < hold; k++) {
			OnDrag ();
			PlayerLoop.Frame ();
		}
		EndDrag ();
		PlayerLoop.Frame ();
	}

	/// <summary>
	/// Prints one line of the object's state; every object that Make creates has the Image this
	/// reads.
	/// </summary>
	void Show (string spec) {
		GameObject obj = Find (spec);
		Image img = obj.GetComponent<Image> ();
		Vector3 p = obj.transform.position;
		Vector3 s = obj.transform.localScale;
		Console.WriteLine (spec + ": active " + YesNo (obj.activeInHierarchy) + ", at " + F (p.x) + "," + F (p.y)
			+ ", scale " + F (s.x) + "," + F (s.y) + ", rotation " + F (obj.transform.rotation.eulerAngles.z)
			+ ", sprite " + (img.sprite != null ? img.sprite.name : "none") + ", alpha " + F (img.color.a)
			+ ", fill " + F (img.fillAmount) + ", input " + YesNo (img.raycastTarget));
	}

	/// <summary>
	/// A field of the scene's scripts, as Tools[3], then child names: PanelGroups[2]/1. TopPanel.
	/// or ExitPanel. before it reaches the objects kept across scenes.
	/// </summary>
	public GameObject Find (string spec) {
		// Splits off the child names; the head names a field, with an optional [index].
		string[] path = spec.Split ('/');
		string head = path [0];
		List<MonoBehaviour> scripts = Scripts;
		if (head.StartsWith ("TopPanel.")) {
			scripts = new List<MonoBehaviour> { TopPanel.instance };
			// The nine characters of the TopPanel. prefix are cut off, leaving the field name.
			head = head.Substring (9);
		} else if (head.StartsWith ("ExitPanel.")) {
			scripts = new List<MonoBehaviour> { ExitPanel.instance };
			head = head.Substring (10);
		}
		int index = -1;
		int open = head.IndexOf ('[');
		// For Tools[3], open is 5 and the digits are the one character at 6. A head whose brackets
		// hold no integer keeps them and matches no field.
		if (open > 0 && head.EndsWith ("]") && int.TryParse (head.Substring (open + 1, head.Length - open - 2), out index)) {
			head = head.Substring (0, open);
		}
		object value = null;
		foreach (MonoBehaviour script in scripts) {
			// Public instance fields only. The first script that has the field wins, even if its
			// value is null.
			FieldInfo field = script.GetType ().GetField (head, BindingFlags.Public | BindingFlags.Instance);
			if (field != null) {
				value = field.GetValue (script);
				break;
			}
		}
		if (index >= 0) {
			Array array = value as Array;
			// An index past the end, or an index on a value that is not an array, gives null and
			// so the no-object error.
			value = array != null && index < array.Length ? array.GetValue (index) : null;
		}
		// A component field stands for the object it is on.
		GameObject obj = value as GameObject ?? (value as Component)?.gameObject;
		for (int i = 1; obj != null && i < path.Length; i++) {
			// Each step picks the first direct child with that name.
			obj = Child (obj, path [i]);
		}
		if (obj == null) {
			throw new ArgumentException ("no object " + spec);
		}
		return obj;
	}

	static GameObject Child (GameObject obj, string name) {
		for (int i = 0; i < obj.transform.childCount; i++) {
			if (obj.transform.GetChild (i).gameObject.name == name) {
				return obj.transform.GetChild (i).gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// x,y with two parts gives a fixed point, and a number that fails to parse throws instead of
	/// falling back to Find. Otherwise the object's position is read each time the target is
	/// called.
	/// </summary>
	Func<Vector3> Target (string spec) {
		string[] xy = spec.Split (',');
		if (xy.Length == 2) {
			Vector3 p = new Vector3 (Number (xy [0]), Number (xy [1]));
			return () => p;
		}
		GameObject obj = Find (spec);
		return () => obj.transform.position;
	}

	/// <summary>
	/// In Gardening the marker is SprayHit, which must stand where the dragged spray is.
	/// </summary>
	void Point (Vector3 p) {
		Input.mousePosition = p;
		if (PointerMarker != null) {
			PointerMarker.transform.position = p;
		}
	}

	/// <summary>
	/// Why the player cannot touch the object, or null if they can. Nothing drawn at scale 0 can be
	/// touched, nor anything off the screen, nor, while the exit dialog's Block covers the screen,
	/// anything but the dialog's own objects.
	/// </summary>
	static string Refusal (GameObject obj, bool handled, string unhandled) {
		Vector3 p = obj.transform.position;
		if (!obj.activeInHierarchy || Shrunk (obj.transform)) {
			return " is not shown";
		} else if (p.x < -Margin || p.y < -Margin || p.x > ScreenSize - Margin || p.y > ScreenSize - Margin) {
			return " is off screen";
		} else if (ExitPanel.instance.Block.activeInHierarchy && !Within (obj.transform, ExitPanel.instance.transform)) {
			return " is behind the exit dialog";
		} else if (!handled) {
			return unhandled;
		}
		// Reached only when the object handles the action; an Image with raycastTarget off refuses
		// it.
		return obj.GetComponent<Image> ().raycastTarget ? null : " takes no input";
	}

	/// <summary>
	/// A zero x or y scale on the object or on any parent counts.
	/// </summary>
	static bool Shrunk (Transform t) {
		return t != null && (t.localScale.x == 0f || t.localScale.y == 0f || Shrunk (t.parent));
	}

	/// <summary>
	/// True when root is the object or one of its parents.
	/// </summary>
	static bool Within (Transform t, Transform root) {
		return t != null && (t == root || Within (t.parent, root));
	}

	/// <summary>
	/// Parsed in the invariant culture, so 1.5 works whatever the machine's locale; a failure
	/// becomes an ArgumentException that Execute prints.
	/// </summary>
	static float Number (string s) {
		float f;
		if (!float.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
			throw new ArgumentException ("not a number: " + s);
		}
		return f;
	}

	static string F (float f) {
		// At most two decimals and no trailing zeros: 3.456 prints 3.46, and 4 prints 4.
		return f.ToString ("0.##", CultureInfo.InvariantCulture);
	}

	static string YesNo (bool b) {
		return b ? "yes" : "no";
	}

	void BuildKept () {
		// Root is set before Fill, so the panel's placeholders hang under it.
		Root = new GameObject ("TopPanel");
		Fill (Root.AddComponent<TopPanel> (), "Sounds 10, Loops 6");
		// The second kept root. Its Close and Quit buttons sit under its Panel, so Within finds
		// this object above them and counts them as the dialog's own while Block is shown.
		Root = new GameObject ("ExitPanel");
		Root.tag = "ExitPanel";
		ExitPanel exit = Root.AddComponent<ExitPanel> ();
		Fill (exit, "");
		Wire (Make ("Close", exit.Panel), exit.ClosePanel);
		Wire (Make ("Quit", exit.Panel), exit.Quit);
		// The dialog starts closed.
		Hide (exit.Panel, exit.Block);
	}

	void BuildGardening () {
		NewScene ();
		// Every array field of the script needs an entry here, or Fill throws.
		Gardening g = Script<Gardening> ("Tools 20, ToolsPos 2, Arrow 8, ExtraRoot 3, Flies 4, ToolsPanelPos 2, ToolSet 5, "
			+ "BgZoomPos 2, Tools2 3, Tools3 2, Tools4 2, Tools5 2, Tools6 2, ArrowTool 3, PlantBush 3, knot 3, TickTools2 3, "
			+ "TickTools3 1, TickTools4 1, TickTools5 2, TickTools6 2, DropAnim 3, Plants 3, LoaderImgSpr 3, BottleSpr 3, "
			+ "StartRotate 20, EndRotate 20");
		Floating floating = Script<Floating> ("");
		// A fresh event, so StartGardening is the only listener when floating completes.
		floating.OnComplete = new UnityEvent ();
		floating.OnComplete.AddPersistentListener (g.StartGardening);
		// The first spots of the tool bar and the tool panel are pushed below the screen.
		OffScreen (g.ToolsPos [0], g.ToolsPanelPos [0]);

		// Draggables are named by their IDs; Tools[i] is step i's tool, and those no step shows stay hidden.
		for (int i = 0; i < g.Tools.Length; i++) {
			g.Tools [i].name = i.ToString ();
			g.Tools [i].transform.position = g.ToolsPos [0].transform.position;
			// These are numbers, which Fill leaves at zero, so each entry is set here.
			g.StartRotate [i] = 20;
			// Only the listed IDs stay active.
			if (Array.IndexOf (new int[] { 0, 1, 2, 3, 5, 11, 17, 19 }, i) < 0) {
				g.Tools [i].SetActive (false);
			}
		}
		// Names carry the IDs, and an ID can recur across sets, as 9 does in Tools3 and Tools4.
		Name (g.Tools2, 6, 7, 8);
		Name (g.Tools3, 9);
		Name (g.Tools4, 9, 5);
		Name (g.Tools5, 13, 14);
		Name (g.Tools6, 15, 16);
		g.Tool12.name = "12";
		g.PlantFullAnimG.name = "4";
		g.BottleFull.name = "18";

		// The hit zones ride on their tools. SprayHit serves both sprays, Tools[5] and Tools4[1], and no
		// one tool can carry it for both, so it stands at the pointer, where the dragged spray is.
		Attach (g.ShowerHit, g.Tools [1], 0.5f, 0.5f);
		Attach (g.ScissorHit, g.Tools [2], 0.2f, 0f);
		Attach (g.BottleHit, g.BottleFull, 1f, 1f);
		Attach (g.BottleHit2, g.Tools [19], 0.5f, 0.5f);
		PointerMarker = g.SprayHit;

		GameObject broken = Make ("PlantD parent");
		Attach (g.PlantD, broken, 0f, 0f);
		Attach (g.Stick, broken, 0f, 1f);
		for (int i = 0; i < g.knot.Length; i++) {
			// The knots stack up at 0.5, 0.8 and 1.1 above the broken plant.
			Attach (g.knot [i], broken, 0f, 0.5f + i * 0.3f);
		}
		GameObject grown = Make ("Plants[2] parent");
		Attach (g.Plants [2].gameObject, grown, 0f, 0f);
		Attach (g.Stick2, grown, 0f, 1f);

		GameObject[][] sets = { g.Tools2, g.Tools3, g.Tools4, g.Tools5, g.Tools6 };
		GameObject[][] ticks = { g.TickTools2, g.TickTools3, g.TickTools4, g.TickTools5, g.TickTools6 };
		// The panel goes to its first spot before the sets are attached, so they start there with
		// it.
		g.ToolsPanel.transform.position = g.ToolsPanelPos [0].transform.position;
		// sets, ticks and ToolSet share the index k. Each tick sits on the tool of the same index,
		// and the tools in a set lie 2 apart.
		for (int k = 0; k < sets.Length; k++) {
			Attach (g.ToolSet [k], g.ToolsPanel, 0f, 0f);
			for (int i = 0; i < sets [k].Length; i++) {
				Attach (sets [k] [i], g.ToolSet [k], i * 2f, 0f);
			}
			for (int i = 0; i < ticks [k].Length; i++) {
				Attach (ticks [k] [i], sets [k] [i], 0.5f, 0.5f);
			}
		}

		Attach (g.Mud, g.PlantPopup, 0f, -1f);
		Attach (g.PlantMud, g.PlantPopup, 0f, -1f);
		Attach (g.PlantExtra, g.PlantPopup, 0f, -2f);
		for (int i = 0; i < g.ExtraRoot.Length; i++) {
			Attach (g.ExtraRoot [i], g.PlantPopup, i * 1.5f - 1.5f, -2.5f);
			// Its physics is off at the start.
			g.ExtraRoot [i].AddComponent<Rigidbody2D> ().simulated = false;
		}
		for (int i = 0; i < g.Flies.Length; i++) {
			// A copy per pass; without it, the lambda would see the loop variable's final value.
			int n = i;
			// The flies stand at -1.5, -0.5, 0.5 and 1.5.
			Attach (g.Flies [i], g.PlantPopup, i - 1.5f, 1f);
			g.Flies [i].AddComponent<Flies> ();
			Wire (g.Flies [i], () => g.BurstFlies (n));
		}
		Attach (g.PlantFullAnimG, g.PlantFullAnim, 0f, 0f);
		Attach (g.RootBtn, g.PlantFullAnim, 0f, -1f);
		Attach (g.Scissor, g.CutPopup, -1f, 0f);
		Attach (g.Cover, g.CutPopup, 0f, 0f);
		// Placed after Attach, which put it on CutPopup, so it ends up beside Mud1 instead while
		// keeping CutPopup as its parent.
		g.Cover.transform.position = g.Mud1.transform.position + new Vector3 (1f, 1f);
		Attach (g.Bar, g.Loader, 0f, 0f);
		Attach (g.LoaderImg, g.Loader, -1f, 0f);
		// Zero scale counts as not shown for Refusal, so SmallPlant can't be touched until it is
		// scaled up.
		g.SmallPlant.transform.localScale = new Vector3 (0f, 0f, 1f);
		g.GrassOld.GetComponent<Image> ().fillAmount = 0f;

		Wire (g.PopupBtn, g.InitMakeover);
		Wire (g.PlantG, g.PluckPlantOut);
		Wire (g.RootBtn, g.RootPopup);
		Wire (g.Scanner, g.StartScan);
		Wire (g.PlantD, g.LiftPlant);
		Wire (g.Stick2, g.RemoveStickFromPlant);
		Wire (g.Tools3 [1], g.OpenCutPopup);
		Wire (g.Bottle, g.OpenBottle);
		Wire (g.PopupBtn2, g.ProceedGrass);
		// One handler set serves all of them; Drag calls it with the object that was pressed.
		Drags (g.BeginDrag, g.OnDrag, g.EndDrag, g.Tools, g.Tools2, g.Tools3 [0], g.Tool12, g.Tools4, g.Tools5, g.Tools6,
			g.PlantFullAnimG, g.BottleFull);

		Hide (g.Popup, g.PopupBtn, g.Popup2, g.PopupBtn2, g.MagicPopup, g.CutPopup, g.Hand, g.shovelAnim, g.ShovelAnim2,
			g.ShovelAnim3, g.PlantFullAnim, g.MudOnGround, g.Scanner, g.ScannerAnim, g.Timer1, g.Timer2, g.Timer3, g.Loader,
			g.Stick, g.GlueAnim, g.Mud1, g.Mud2, g.SeedAnim, g.SmallPlant, g.Tool12, g.Bottle, g.BottleFull, g.PlantB, grown,
			g.Arrow, g.Flies, g.knot, g.TickTools2, g.TickTools3, g.TickTools4, g.TickTools5, g.TickTools6, g.DropAnim,
			g.ArrowTool, g.ToolSet);
		// Refusal reports these as taking no input until a script turns raycastTarget on.
		NoInput (g.RootBtn, g.Flies, g.Tools2, g.Tools3, g.Tool12, g.Tools4, g.Tools5, g.Tools6, g.Tools [17], g.Tools [19],
			g.BottleFull, g.Bottle, g.PlantD, g.Stick2, g.PlantFullAnimG);
		Still (g.PopupBtn, g.PopupBtn2, g.Plant, g.PlantB, g.Plants [2].gameObject);
	}

	void BuildDressup () {
		NewScene ();
		DressupManager d = Script<DressupManager> ("ZoomPos 3, ModelParts 6, PanelPos 2, Buttons 2, PanelGroups 6, "
			+ "MakeupParts 2, ButtonPanelPos 2, ButtonPos 3, ListPos 3, ModelPartsSpr 42, ButtonColors 2");
		OffScreen (d.PanelPos [0], d.ButtonPanelPos [0]);
		// Fill leaves Color elements unset, so both colors are given here.
		d.ButtonColors [0] = new Color (0.5f, 0.5f, 0.5f);
		d.ButtonColors [1] = Color.white;
		for (int i = 0; i < d.ZoomPos.Length; i++) {
			// The zoom scales are 1, 1.5 and 2.
			d.ZoomPos [i].transform.localScale = Vector3.one * (1f + i * 0.5f);
		}
		for (int i = 0; i < d.ModelParts.Length; i++) {
			Attach (d.ModelParts [i], d.Model, 0f, i * 0.5f);
		}
		for (int i = 0; i < d.MakeupParts.Length; i++) {
			Attach (d.MakeupParts [i], d.Model, 0f, 2.5f);
		}

		Beside (d.ListPos, d.Panel);
		List<GameObject> items = new List<GameObject> ();
		for (int n = 0; n < d.PanelGroups.Length; n++) {
			Attach (d.PanelGroups [n], d.Panel, 0f, 0f);
			// Three items per group, named 0 to 2, as PanelGroups[2]/1 finds them; six groups give
			// 18 items.
			for (int i = 0; i < 3; i++) {
				items.Add (Make (i.ToString (), d.PanelGroups [n]));
			}
		}
		Attach (d.NextBtn, d.Panel, 5f, 0f);
		Attach (d.PrevBtn, d.Panel, -5f, 0f);
		Attach (d.ResetBtn, d.Panel, 0f, -2f);
		Wire (Make ("Close", d.Panel), d.ClosePanelItems);

		Beside (d.ButtonPos, d.ButtonPanel);
		for (int i = 0; i < d.Buttons.Length; i++) {
			Attach (d.Buttons [i], d.ButtonPanel, 0f, 0f);
		}
		// Six group buttons, three on each of Buttons[0] and Buttons[1]; for example, i = 4 goes
		// on Buttons[1] at y 0.
		for (int i = 0; i < 6; i++) {
			int n = i;
			GameObject button = Make ("Group" + i, d.Buttons [i / 3]);
			Attach (button, d.Buttons [i / 3], 0f, i % 3 - 1f);
			Wire (button, () => d.SelectBtn (n));
		}
		Attach (d.NextBtn2, d.ButtonPanel, 0f, 3f);
		Attach (d.PrevBtn2, d.ButtonPanel, 0f, -3f);

		Wire (d.NextBtn, d.NextBtnClick);
		Wire (d.PrevBtn, d.PrevBtnClick);
		Wire (d.NextBtn2, d.NextGroup);
		Wire (d.PrevBtn2, d.PrevGroup);
		Wire (d.ResetBtn, d.ResetItems);
		Wire (d.DoneBtn, d.LevelEnd);
		// Only the panel items can be dragged.
		Drags (d.BeginDrag, d.OnDrag, d.EndDrag, items);
		Hide (d.Popup, d.Popup2, d.PopupBtn, d.ResetBtn, d.PanelGroups);
		Still (d.PopupBtn, d.DoneBtn);
	}

	void BuildFinal () {
		NewScene ();
		Final f = Script<Final> ("ModelParts 3, ModelPartsD 3, ModelList 6, Buttons 1, MakeupParts 2, ModelPartsSpr 3, ModelPartsDSpr 3");
		// The name shows in capture lines, which list objects by name.
		f.Buttons [0].name = "CaptureBtn";
		Wire (f.Buttons [0], f.CaptureScreen);
		Hide (f.Popup, f.Buttons);
		Still (f.Buttons);
		// Only ModelList[0] stays active.
		for (int i = 1; i < f.ModelList.Length; i++) {
			f.ModelList [i].SetActive (false);
		}
	}

	/// <summary>
	/// LoadScene has destroyed the last scene's roots before it calls a builder. The marker is
	/// cleared so that Point does not move an object of a scene that is already gone.
	/// </summary>
	void NewScene () {
		Root = new GameObject ("Canvas");
		Scripts = new List<MonoBehaviour> ();
		Draggable = new HashSet<GameObject> ();
		PointerMarker = null;
	}

	T Script<T> (string sizes) where T : MonoBehaviour {
		T script = Make (typeof (T).Name).AddComponent<T> ();
		Fill (script, sizes);
		// The order of Scripts decides which script answers a field name that two of them have.
		Scripts.Add (script);
		return script;
	}

	/// <summary>
	/// Fills every public field that holds objects, sprites or sounds with blank placeholders named
	/// after the field and index; sizes gives each array's length, as "Tools 20, Arrow 8".
	/// </summary>
	void Fill (MonoBehaviour script, string sizes) {
		Dictionary<string, int> size = new Dictionary<string, int> ();
		foreach (string entry in sizes.Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] pair = entry.Trim ().Split (' ');
			// An entry such as Tools 20 maps Tools to 20, with exactly one space between the name
			// and the length.
			size [pair [0]] = int.Parse (pair [1]);
		}
		foreach (FieldInfo field in script.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			if (!field.FieldType.IsArray) {
				// A type that Create does not know leaves the field as it was.
				object value = Create (field.FieldType, field.Name);
				if (value != null) {
					field.SetValue (script, value);
				}
				continue;
			}
			// Array elements that Create cannot make stay at their default, such as zero.
			Array array = Array.CreateInstance (field.FieldType.GetElementType (), size [field.Name]);
			for (int i = 0; i < array.Length; i++) {
				object value = Create (field.FieldType.GetElementType (), field.Name + "[" + i + "]");
				if (value != null) {
					array.SetValue (value, i);
				}
			}
			field.SetValue (script, array);
		}
	}

	/// <summary>
	/// Sprites and sounds are bare named objects. Make already adds an Animator, so that one is
	/// fetched rather than added. Any other component gets an object of its own, and every other
	/// type gives null.
	/// </summary>
	object Create (Type type, string name) {
		if (type == typeof (GameObject)) {
			return Make (name);
		} else if (type == typeof (Sprite)) {
			return new Sprite { name = name };
		} else if (type == typeof (AudioClip)) {
			return new AudioClip { name = name };
		} else if (type == typeof (Animator)) {
			return Make (name).GetComponent<Animator> ();
		} else if (typeof (Component).IsAssignableFrom (type)) {
			return Make (name).AddComponent (type);
		}
		return null;
	}

	/// <summary>
	/// An object with the components the scripts get from it, at a place of its own.
	/// </summary>
	GameObject Make (string name, GameObject parent = null) {
		GameObject obj = new GameObject (name);
		obj.AddComponent<Image> ();
		obj.AddComponent<Animator> ();
		obj.transform.SetParent ((parent ?? Root).transform);
		// Twelve to a row, 10 apart: Placed 13 lands at 10,10.
		obj.transform.position = new Vector3 (Placed % 12 * 10f, Placed / 12 * 10f);
		Placed++;
		return obj;
	}

	static void Attach (GameObject child, GameObject parent, float x, float y) {
		child.transform.SetParent (parent.transform);
		// Places the child at its parent's position plus x,y.
		child.transform.position = parent.transform.position + new Vector3 (x, y);
	}

	/// <summary>
	/// Lays the spots where things wait to slide in below the screen.
	/// </summary>
	static void OffScreen (params GameObject[] spots) {
		foreach (GameObject spot in spots) {
			// Takes one screen height off y, so a spot at y 20 goes to -120, below the -10 edge
			// that Refusal treats as off screen.
			spot.transform.position = spot.transform.position - new Vector3 (0f, ScreenSize);
		}
	}

	/// <summary>
	/// Lays a slider's three spots on its parent: the middle one is in view, and the others wait
	/// one screen width to either side.
	/// </summary>
	static void Beside (GameObject[] spots, GameObject parent) {
		for (int i = 0; i < spots.Length; i++) {
			// (i - 1) gives x offsets of -140, 0 and 140.
			Attach (spots [i], parent, (i - 1) * ScreenSize, 0f);
		}
	}

	static void Name (GameObject[] objects, params int[] ids) {
		for (int i = 0; i < ids.Length; i++) {
			// Only the first ids.Length objects are renamed.
			objects [i].name = ids [i].ToString ();
		}
	}

	static void Wire (GameObject obj, UnityAction action) {
		// Click invokes this button's onClick, which reaches the action as a persistent listener.
		obj.AddComponent<Button> ().onClick.AddPersistentListener (action);
	}

	void Drags (Action<GameObject> begin, Action drag, Action end, params object[] objects) {
		BeginDrag = begin;
		OnDrag = drag;
		EndDrag = end;
		// Join flattens single objects and collections into the set.
		Draggable.UnionWith (Join (objects));
	}

	static void Hide (params object[] objects) {
		foreach (GameObject obj in Join (objects)) {
			obj.SetActive (false);
		}
	}

	static void NoInput (params object[] objects) {
		foreach (GameObject obj in Join (objects)) {
			// Needs the Image that Make adds.
			obj.GetComponent<Image> ().raycastTarget = false;
		}
	}

	/// <summary>
	/// Animators that the scripts start later.
	/// </summary>
	static void Still (params object[] objects) {
		foreach (GameObject obj in Join (objects)) {
			obj.GetComponent<Animator> ().enabled = false;
		}
	}

	/// <summary>
	/// Objects and collections of them, as one list.
	/// </summary>
	static List<GameObject> Join (object[] objects) {
		List<GameObject> all = new List<GameObject> ();
		foreach (object o in objects) {
			if (o is GameObject obj) {
				all.Add (obj);
			} else {
				// Anything that is not a GameObject must be a collection of them, or the cast
				// throws.
				all.AddRange ((IEnumerable<GameObject>) o);
			}
		}
		return all;
	}
}
