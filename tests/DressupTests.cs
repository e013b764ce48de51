/*
 * Drives the Dressup scene through the host's text commands and checks where panels, list items
 * and model parts end up. Each test builds a fresh Play, whose constructor clears every CommonVars
 * array so a choice made in an earlier test cannot reappear, and routes Console output into a
 * writer. Play.Run joins its arguments with ';', executes each command and returns only what was
 * printed during that call. A target that is off screen or disabled is expected to print a
 * "refused" line instead of acting.
 */
using Xunit;

public class DressupTests {
	/// <summary>
	/// Opens group 2. The group buttons are clicked only after the 2.5 s wait, and the 1 s wait
	/// gives the panel time to reach PanelPos[1], as the first test checks.
	/// </summary>
	const string Group2 = "wait 2.5; click Buttons[0]/Group2; wait 1";

	[Fact]
	public void DressUpZoomsShowsItemsBrowsesPagesDressesResetsAndCloses () {
		Play p = new Play ("Dressup");
		p.Run (Group2);
		Assert.Equal (p.At ("ZoomPos[1]").x, p.At ("Model").x);
		Assert.Equal (p.At ("PanelPos[1]"), p.At ("Panel"));
		Assert.True (p.Shown ("PanelGroups[2]"));
		Assert.False (p.Shown ("PanelGroups[1]"));
		Assert.Equal (p.At ("ListPos[1]"), p.At ("PanelGroups[2]/0"));
		// Next shifts the list by one slot: item 1 moves into ListPos[1] and item 0 out to
		// ListPos[0].
		p.Run ("click NextBtn; wait 1");
		Assert.Equal (p.At ("ListPos[1]"), p.At ("PanelGroups[2]/1"));
		Assert.Equal (p.At ("ListPos[0]"), p.At ("PanelGroups[2]/0"));
		// Buttons[1] is off screen until NextBtn2 brings it to ButtonPos[1]; after that,
		// Buttons[0] is the one that is off screen.
		Assert.Contains ("click refused: Buttons[1]/Group4 is off screen", p.Run ("click Buttons[1]/Group4"));
		p.Run ("click NextBtn2; wait 1.2");
		Assert.Equal (p.At ("ButtonPos[1]"), p.At ("Buttons[1]"));
		Assert.Contains ("click refused: Buttons[0]/Group0 is off screen", p.Run ("click Buttons[0]/Group0"));
		Assert.True (p ["PrevBtn2"].GetComponent<UnityEngine.UI.Image> ().raycastTarget);
		// Across the tests, group 2's items 0, 1 and 2 dress ModelParts[2] with ModelPartsSpr[18],
		// [19] and [20]. After a drop the item goes back to its list slot.
		p.Run ("drag PanelGroups[2]/1 ModelParts[2]");
		Assert.Equal ("ModelPartsSpr[19]", p.Sprite ("ModelParts[2]"));
		Assert.True (p.Shown ("ModelParts[2]"));
		Assert.Equal (p.At ("ListPos[1]"), p.At ("PanelGroups[2]/1"));
		p.Run ("click ResetBtn");
		Assert.False (p.Shown ("ModelParts[2]"));
		p.Run ("click Panel/Close; wait 1");
		Assert.Equal (p.At ("PanelPos[0]"), p.At ("Panel"));
	}

	[Fact]
	public void DoneLeadsToFinalWhichShowsTheChoiceAndCapturesWithoutButtons () {
		Play p = new Play ("Dressup");
		p.Run (Group2);
		// Item 2 is reachable only after Next has been pressed twice, one slot each time.
		Assert.Contains ("drag refused: PanelGroups[2]/2 is off screen", p.Run ("drag PanelGroups[2]/2 ModelParts[2]"));
		p.Run ("click NextBtn; wait 1; click NextBtn; wait 1; drag PanelGroups[2]/2 ModelParts[2]");
		p.Run ("click Buttons[0]/Group0; wait 1.5; drag PanelGroups[0]/0 ModelParts[0]");
		// Done is expected to load Final, which shows the chosen parts. ModelList[3] stays hidden
		// because no group 3 item was dressed.
		Assert.Contains ("[scene] Final", p.Run ("click DoneBtn; wait 5"));
		Assert.Equal ("ModelPartsSpr[20]", p.Sprite ("ModelList[2]"));
		Assert.Equal ("ModelPartsSpr[0]", p.Sprite ("ModelList[0]"));
		Assert.False (p.Shown ("ModelList[3]"));
		p.Run ("wait 3.5");
		Assert.True (p.Shown ("Buttons[0]"));
		// The capture line names each shown part with its sprite but leaves out the buttons and
		// popups, and the buttons must be shown again afterwards.
		string capture = p.Run ("click Buttons[0]");
		Assert.DoesNotContain ("Popup", capture);
		Assert.Contains ("[capture]", capture);
		Assert.Contains ("ModelList[2](ModelPartsSpr[20])", capture);
		Assert.DoesNotContain ("CaptureBtn", capture);
		Assert.DoesNotContain ("SoundBtn", capture);
		Assert.True (p.Shown ("Buttons[0]"));
		Assert.True (p.Shown ("TopPanel.SoundBtn"));
	}

	[Fact]
	public void MissedDropPutsBackWhatWasShownAndAFinishedGroupKeepsItsPart () {
		Play p = new Play ("Dressup");
		// A drop on a bare coordinate counts as a miss. With nothing dressed before, the part
		// stays hidden and has no sprite; with item 0 dressed, a later miss keeps
		// ModelPartsSpr[18].
		p.Run (Group2, "drag PanelGroups[2]/0 0,-50");
		Assert.False (p.Shown ("ModelParts[2]"));
		Assert.Null (p.Sprite ("ModelParts[2]"));
		p.Run ("drag PanelGroups[2]/0 ModelParts[2]; click NextBtn; wait 1; drag PanelGroups[2]/1 0,-50");
		Assert.True (p.Shown ("ModelParts[2]"));
		Assert.Equal ("ModelPartsSpr[18]", p.Sprite ("ModelParts[2]"));
		Assert.Equal (p.At ("ListPos[1]"), p.At ("PanelGroups[2]/1"));
	}

	[Fact]
	public void NextAndPrevSwitchOffAtTheEndsOfTheList () {
		Play p = new Play ("Dressup");
		p.Run (Group2);
		Assert.Contains ("click refused: PrevBtn takes no input", p.Run ("click PrevBtn"));
		p.Run ("click NextBtn; wait 1; click NextBtn; wait 1");
		Assert.Contains ("click refused: NextBtn takes no input", p.Run ("click NextBtn"));
		p.Run ("click PrevBtn; wait 1; click PrevBtn; wait 1");
		Assert.Contains ("click refused: PrevBtn takes no input", p.Run ("click PrevBtn"));
		Assert.Equal (p.At ("ListPos[1]"), p.At ("PanelGroups[2]/0"));
		// Destroying items 1 and 2 of group 1 leaves that list too short to page, so Next is
		// expected to take no input as soon as the group opens.
		UnityEngine.Object.Destroy (p ["PanelGroups[1]/2"]);
		UnityEngine.Object.Destroy (p ["PanelGroups[1]/1"]);
		p.Run ("click Buttons[0]/Group1; wait 1");
		Assert.Contains ("click refused: NextBtn takes no input", p.Run ("click NextBtn"));
	}

	[Fact]
	public void GroupButtonsWaitWhileThePanelSlides () {
		Play p = new Play ("Dressup");
		p.Run ("wait 2.5; click Buttons[0]/Group2");
		// While the panel slides, the group buttons refuse clicks. After 0.5 s they accept again,
		// and a switch to group 1 blocks them once more until its own slide ends.
		Assert.Contains ("click refused: Buttons[0]/Group1 takes no input", p.Run ("click Buttons[0]/Group1"));
		p.Run ("wait 0.5; click Buttons[0]/Group1");
		Assert.Contains ("takes no input", p.Run ("click Buttons[0]/Group2"));
		p.Run ("wait 1.2");
		Assert.True (p.Shown ("PanelGroups[1]"));
		Assert.Equal (p.At ("PanelPos[1]"), p.At ("Panel"));
	}
}
