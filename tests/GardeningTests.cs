/*
 * Plays the Gardening scene stage by stage through host commands and checks each stage's outcome:
 * tools arriving, parts shown or hidden, sprites swapped, scales and timers. The string constants
 * hold the command sequence for each stage, so later tests can replay every earlier stage before
 * reaching their own. Positions are compared against the scene's marker objects, such as
 * ToolsPos[1] or EndPanelPos, and not against fixed numbers.
 */
using System;
using UnityEngine;
using Xunit;

public class GardeningTests {
	/// <summary>
	/// Each constant is one stage of play. FirstPlant joins the first seven stages and a final 11 s
	/// wait with ';', so one Run replays the whole first plant.
	/// </summary>
	const string Intro = "wait 4; click PopupBtn; wait 2.5";
	const string Dig = "drag Tools[0] PlantG; wait 2; click PlantG; wait 1.5; click RootBtn; wait 2.5";
	const string Shower = "drag Tools[1] Mud hold 130; wait 2.5";
	const string Scissors = "drag Tools[2] ExtraRoot[0] ExtraRoot[1] ExtraRoot[2]; wait 2.5";
	const string Scan = "drag Tools[3] Mud; click Scanner; wait 3.5";
	/// <summary>
	/// The Scanner accepts a click only after all four flies have been clicked.
	/// </summary>
	const string Burst = "click Flies[0]; click Flies[1]; click Flies[2]; click Flies[3]; click Scanner; wait 2";
	const string Replant = "drag PlantFullAnimG PlantG; wait 2.5; drag Tools[0] PlantG; wait 2.5; drag Tools[5] PlantG hold 130";
	const string FirstPlant = Intro + ";" + Dig + ";" + Shower + ";" + Scissors + ";" + Scan + ";" + Burst + ";" + Replant + "; wait 11";
	const string BrokenPlant = "drag Tools2[0] PlantD; wait 4.5; click PlantD; wait 1; drag Tools2[1] PlantD; wait 1; "
		+ "drag Tools2[2] PlantD; wait 0.5; drag Tools2[2] PlantD; wait 0.5; drag Tools2[2] PlantD; wait 7; click Stick2; wait 3";
	const string SeedBed = "drag Tools3[0] Mud1; wait 2; click Tools3[1]; wait 2.5; drag Tools[11] Cover; wait 2; "
		+ "drag Tool12 Mud1; wait 3.5; drag Tools4[0] Mud1; wait 1.5; drag Tools4[1] Mud1 hold 130; wait 9.5";

	[Fact]
	public void IntroModelArrivesThenThePopupBringsTheFirstToolAndTheHand () {
		Play p = new Play ("Gardening");
		// Before the intro ends, the first tool is off screen and refuses drags.
		Assert.Contains ("drag refused: Tools[0] is off screen", p.Run ("drag Tools[0] PlantG"));
		p.Run ("wait 2.2");
		Assert.False (p.Shown ("Popup"));
		Assert.Equal (p.At ("ModelPos").x, p.At ("Model").x);
		Assert.InRange (p.At ("Model").y - p.At ("ModelPos").y, -0.5f, 0.5f);
		p.Run ("wait 1.8");
		Assert.True (p.Shown ("PopupBtn"));
		// While the exit dialog is open, the popup button refuses clicks; a second Escape closes
		// the dialog again.
		Assert.Contains ("click refused: PopupBtn is behind the exit dialog", p.Run ("key escape; wait 1; click PopupBtn"));
		p.Run ("key escape; wait 1; click PopupBtn; wait 2.5");
		Assert.Equal (p.At ("ToolsPos[1]"), p.At ("Tools[0]"));
		Assert.True (p.Shown ("Hand"));
	}

	[Fact]
	public void FirstPlantIsDugCleanedScannedReplantedAndGrows () {
		Play p = new Play ("Gardening");
		p.Run (Intro, Dig);
		Assert.False (p.Shown ("PlantG"));
		Assert.True (p.Shown ("PlantPopup"));
		p.Run (Shower);
		Assert.Equal (0f, p.Image ("Mud").color.a);
		Assert.Equal (p.At ("ToolsPos[1]"), p.At ("Tools[2]"));
		p.Run (Scissors);
		for (int i = 0; i < 3; i++) {
			// Cutting the roots makes their Rigidbody2D bodies simulated, so they fall under
			// gravity.
			Assert.True (p ["ExtraRoot[" + i + "]"].GetComponent<Rigidbody2D> ().simulated);
		}
		p.Run (Scan);
		Assert.False (p.Shown ("PlantMud"));
		Assert.True (p.Shown ("Flies[3]"));
		p.Run ("click Flies[0]; click Flies[1]; click Flies[2]");
		Assert.Contains ("click refused: Scanner takes no input", p.Run ("click Scanner"));
		p.Run ("click Flies[3]; click Scanner; wait 2");
		Assert.Equal (0f, p ["PlantPopup"].transform.localScale.x);
		p.Run (Replant);
		Assert.True (p.Shown ("Timer1"));
		Assert.Null (p.Sprite ("Plant"));
		p.Run ("wait 6");
		Assert.False (p.Shown ("Timer1"));
		Assert.Equal ("PlantGSpr", p.Sprite ("Plant"));
	}

	[Fact]
	public void BrokenPlantIsGluedLiftedSplintedTiedThriceAndFreed () {
		Play p = new Play ("Gardening");
		p.Run (FirstPlant, "wait 4.5; drag Tools2[0] PlantD; wait 4.5");
		Assert.True (p.Shown ("TickTools2[0]"));
		p.Run ("click PlantD; wait 1");
		// Clicking the glued plant lifts it to a rotation of exactly 111 degrees around z.
		Assert.Equal (111f, p ["PlantD"].transform.rotation.eulerAngles.z);
		p.Run ("drag Tools2[1] PlantD; wait 1");
		Assert.True (p.Shown ("Stick"));
		// Each Tools2[2] drop ties one knot. Timer2 appears only with the third.
		p.Run ("drag Tools2[2] PlantD; wait 0.5; drag Tools2[2] PlantD; wait 0.5");
		Assert.True (p.Shown ("knot[1]"));
		Assert.False (p.Shown ("knot[2]"));
		Assert.False (p.Shown ("Timer2"));
		p.Run ("drag Tools2[2] PlantD");
		Assert.True (p.Shown ("Timer2"));
		p.Run ("wait 7");
		Assert.False (p.Shown ("PlantD"));
		Assert.True (p.Shown ("Plants[2]"));
		Assert.False (p ["Plants[2]"].GetComponent<Animator> ().enabled);
		p.Run ("click Stick2");
		Assert.False (p.Shown ("Stick2"));
		Assert.True (p ["Plants[2]"].GetComponent<Animator> ().enabled);
	}

	[Fact]
	public void SeedBedIsDugSownCoveredAndSprayedWhereAimedUntilThePlantGrows () {
		Play p = new Play ("Gardening");
		p.Run (FirstPlant, "wait 4.5", BrokenPlant, "drag Tools3[0] Mud1; wait 2");
		Assert.True (p.Shown ("Mud1"));
		p.Run ("click Tools3[1]; wait 2.5; drag Tools[11] Cover; wait 2");
		Assert.False (p.Shown ("Cover"));
		Assert.Equal (p.At ("Pos12"), p.At ("Tool12"));
		p.Run ("drag Tool12 Mud1; wait 3.5; drag Tools4[0] Mud1; wait 1.5");
		Assert.True (p.Shown ("Mud2"));
		// Spraying at a bare coordinate grows nothing; only a spray on Mud1 shows SmallPlant, at a
		// scale between 0.25 and 0.26.
		p.Run ("drag Tools4[1] 0,-50 hold 130");
		Assert.False (p.Shown ("SmallPlant"));
		p.Run ("drag Tools4[1] Mud1 hold 130");
		Assert.InRange (p ["SmallPlant"].transform.localScale.x, 0.25f, 0.26f);
		Assert.True (p.Shown ("Timer3"));
		p.Run ("wait 9.5");
		Assert.False (p.Shown ("SmallPlant"));
		Assert.Equal (1f, p ["PlantB"].transform.localScale.x);
		Assert.True (p.Shown ("PopupBtn2"));
	}

	[Fact]
	public void GrassAndBushesAreRestoredAndTheEndPanelComesIn () {
		Play p = new Play ("Gardening");
		p.Run (FirstPlant, "wait 4.5", BrokenPlant, SeedBed, "click PopupBtn2; wait 2.5; drag Tools5[0] DropAnim[0]; wait 1");
		Assert.Equal ("BottleSpr[1]", p.Sprite ("Bottle"));
		p.Run ("click Bottle; wait 1");
		Assert.Equal ("BottleSpr[2]", p.Sprite ("Bottle"));
		p.Run ("drag Tools5[1] DropAnim[0]; wait 4.5");
		Assert.True (p.Shown ("ToolSet[4]"));
		Assert.Equal (p.At ("ToolsPanelPos[1]"), p.At ("ToolsPanel"));
		p.Run ("drag Tools6[0] DropAnim[0]; wait 3.5; drag Tools6[1] DropAnim[0]; wait 5.5; drag Tools[17] DropAnim[0]; wait 2.5");
		Assert.Equal (p.At ("BottlePos"), p.At ("BottleFull"));
		p.Run ("drag BottleFull GrassOld hold 210");
		// The fill has to reach 1, and the upper bound of 1.01 allows for a small overshoot.
		Assert.InRange (p.Image ("GrassOld").fillAmount, 1f, 1.01f);
		p.Run ("wait 2.5; drag Tools[19] PlantBush[0] PlantBush[1] PlantBush[2]; wait 1.5");
		for (int i = 0; i < 3; i++) {
			Assert.Equal ("PlantBushSpr", p.Sprite ("PlantBush[" + i + "]"));
		}
		Assert.Equal (p.At ("EndPanelPos"), p.At ("EndPanel"));
	}

	[Fact]
	public void HandGuidePointsAtTheNextMoveAndReturnsAfterAMiss () {
		Play p = new Play ("Gardening");
		p.Run (Intro);
		float nearTool = float.MaxValue;
		float nearTarget = float.MaxValue;
		// Each 0.02 s wait is one frame, since PlayerLoop.Run rounds 0.02/0.02 to 1, so 80 waits
		// cover 1.6 s. During that time the hand, measured by GetDistance, must come within 1 unit
		// of both the shovel and the plant.
		for (int i = 0; i < 80; i++) {
			p.Run ("wait 0.02");
			nearTool = Math.Min (nearTool, p ["Hand"].GetDistance (p ["Tools[0]"]));
			nearTarget = Math.Min (nearTarget, p ["Hand"].GetDistance (p ["PlantG"]));
		}
		Assert.InRange (nearTool, 0f, 1f);
		Assert.InRange (nearTarget, 0f, 1f);
		// A missed drop keeps the hand guide shown and does not start the dig animation.
		p.Run ("drag Tools[0] 0,-50");
		Assert.True (p.Shown ("Hand"));
		Assert.False (p.Shown ("shovelAnim"));
		p.Run ("drag Tools[0] PlantG");
		Assert.False (p.Shown ("Hand"));
		Assert.True (p.Shown ("shovelAnim"));
	}

	[Fact]
	public void FliesSwayOrBobAboutWhereTheyStarted () {
		Play p = new Play ("Gardening");
		p.Run (Intro, Dig, Shower, Scissors, "drag Tools[3] Mud");
		Vector3[] start = new Vector3[4];
		for (int i = 0; i < 4; i++) {
			start [i] = p.At ("Flies[" + i + "]");
		}
		p.Run ("click Scanner; wait 3.5");
		float[] moved = new float[4];
		// Samples the flies for 100 frames, or 2 s, after the scan.
		for (int frame = 0; frame < 100; frame++) {
			p.Run ("wait 0.02");
			for (int i = 0; i < 4; i++) {
				Vector3 at = p.At ("Flies[" + i + "]");
				float dx = Math.Abs (at.x - start [i].x);
				float dy = Math.Abs (at.y - start [i].y);
				Assert.Equal (100f, at.z);
				// A fly either sways along x only, up to 0.05 from its start, or bobs along y
				// only, up to 0.1; the extra 0.0001 absorbs float error. For example, dx 0.03 with
				// dy 0 passes, while dx 0.03 with dy 0.02 fails.
				Assert.True (dy < 1e-4f && dx <= 0.0501f || dx < 1e-4f && dy <= 0.1001f);
				moved [i] = Math.Max (moved [i], dx + dy);
			}
		}
		// Each fly must have moved more than 0.01 at some frame, so a fly that never moves fails.
		Assert.All (moved, m => Assert.True (m > 0.01f));
	}
}
