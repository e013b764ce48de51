/*
 * Checks behaviour shared by the scenes: the exit dialog, the sounds that AudioSource prints as it
 * plays and stops, and the GameObject extensions for alpha and tweens. The last two tests build a
 * Host directly instead of a Play, so CommonVars is not cleared and output is not collected.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	[Fact]
	public void EscapeOpensAndClosesTheExitDialogAndQuitEndsTheProgram () {
		Play p = new Play ("Final");
		p.Run ("key escape; wait 1");
		Assert.Equal (1f, p ["ExitPanel.Panel"].transform.localScale.x);
		Assert.True (p.Shown ("ExitPanel.Block"));
		// Closing the dialog with Escape plays no click; closing it with the Close button plays
		// ClickSnd.
		Assert.DoesNotContain ("ClickSnd", p.Run ("key escape; wait 1"));
		Assert.Equal (0f, p ["ExitPanel.Panel"].transform.localScale.x);
		Assert.False (p.Shown ("ExitPanel.Block"));
		// A hidden dialog refuses the Quit click, so the host must still be running.
		Assert.Contains ("click refused: ExitPanel.Panel/Quit is not shown", p.Run ("click ExitPanel.Panel/Quit"));
		Assert.False (p.Host.Ended);
		Assert.Contains ("[sound] ClickSnd", p.Run ("key escape; wait 1; click ExitPanel.Panel/Close; wait 1"));
		Assert.Equal (0f, p ["ExitPanel.Panel"].transform.localScale.x);
		Assert.False (p.Host.Ended);
		p.Run ("key escape; wait 1; click ExitPanel.Panel/Quit");
		Assert.True (p.Host.Ended);
	}

	[Fact]
	public void MusicClicksOneShotsAndLoopsPlayAndStopAllSoundsStopsTheEffects () {
		Play p = new Play ("Gardening");
		string heard = p.Run ("wait 4; click PopupBtn; wait 2.5");
		Assert.Contains ("[sound] ClickSnd", heard);
		Assert.Contains ("[sound] Sounds[1]", heard);
		string dig = p.Run ("drag Tools[0] PlantG; wait 2");
		Assert.Contains ("[sound] Loops[2] (loop)", dig);
		Assert.Contains ("[sound] Loops[2] stopped", dig);
		TopPanel top = TopPanel.instance;
		Assert.True (top.BGMSource.isPlaying);
		Assert.False (top.LoopSource.isPlaying || top.SoundSource.isPlaying || top.ClickSource.isPlaying);
		// PlaySound and PlaySound2 play through separate sources, so both can be playing at the
		// same time.
		top.PlaySound (8);
		top.PlaySound2 (9);
		Assert.True (top.SoundSource.isPlaying && top.SoundSource2.isPlaying);
	}

	[Fact]
	public void SetAlphaKeepsWithinZeroAndOne () {
		new Host ("Final");
		GameObject obj = new GameObject ("obj");
		obj.AddComponent<Image> ();
		obj.SetAlpha (-0.5f);
		Assert.Equal (0f, obj.GetAlpha ());
		obj.SetAlpha (1.5f);
		Assert.Equal (1f, obj.GetAlpha ());
	}

	[Fact]
	public void TheTweenThatComesLastWins () {
		new Host ("Final");
		GameObject obj = new GameObject ("obj");
		GameObject a = new GameObject ("a");
		GameObject b = new GameObject ("b");
		GameObject c = new GameObject ("c");
		b.transform.position = new Vector3 (10f, 0f);
		c.transform.position = new Vector3 (0f, 10f);
		// Three tweens are started on obj. After 1.2 s, which is 60 frames of 0.02 s, obj is
		// expected at c (0,10) and not at b (10,0), because the later MoveTo overrides the spring
		// move. Popup leaves the scale at its end value of 2.
		obj.MoveToSpring (a, b, 1f);
		obj.MoveTo (a, c, 0.5f);
		obj.Popup (0f, 2f, 0.5f);
		PlayerLoop.Run (1.2f);
		Assert.Equal (c.transform.position, obj.transform.position);
		Assert.Equal (2f, obj.transform.localScale.x);
	}
}
