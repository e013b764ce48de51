/*
 * Runs a fixed gardening sequence in which the player drags tools onto scene objects. A shared
 * StepCount chooses which tool slides in and where the hand guide points. Each dragged object's
 * name is parsed as an integer ID, and that ID selects its rotations and how it is handled. Drop
 * tools finish in EndDrag through DoRequiredProcess, while rub tools build up progress on every
 * OnDrag call and finish inside OnDrag. Each finished step sets StepCount and, usually after
 * chained Invoke delays, calls ShowNextTool or ShowHandGuide, so the stages only work in this
 * order, with ShovelCount, ScaleVal, hit and the rub flags carrying state between callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gardening : MonoBehaviour {

    public GameObject BG;
    public GameObject Popup;
    public GameObject PopupBtn;
    public GameObject OuterParent;
    public GameObject Hand;
    public GameObject PlantG;
    public GameObject shovelAnim;
    public GameObject PlantFullAnim;
    public GameObject PlantFullAnimG;
    public GameObject PlantFullAnimGPos;    
    public GameObject RootBtn;
    public GameObject MudOnGround;
    public GameObject PlantPopup;
    public GameObject Mud;
    public GameObject ShowerHit;
    public GameObject ScissorHit;
    public GameObject Scanner;
    public GameObject ScannerAnim;
    public GameObject PlantMud;
    public GameObject PlantExtra;
    public GameObject Plant;
    public GameObject Timer1;
    public GameObject Loader;
    public GameObject Bar;
    public GameObject LoaderImg;
    public GameObject SprayHit;
    public GameObject ToolsPanel;
    public GameObject Stick;
    public GameObject Stick2;
    public GameObject GlueAnim;
    public GameObject PlantD;
    public GameObject Timer2;
    public GameObject PlantB;
    public GameObject Mud1;
    public GameObject Mud2;
    public GameObject ShovelAnim2;
    public GameObject CutPopup;
    public GameObject Cover;
    public GameObject Scissor;
    public GameObject Tool12;
    public GameObject Pos12;
    public GameObject SeedAnim;
    public GameObject ShovelAnim3;
    public GameObject SmallPlant;
    public GameObject Timer3;
    public GameObject Popup2;
    public GameObject PopupBtn2;
    public GameObject MagicPopup;
    public GameObject Bottle;
    public GameObject BottleFull;
    public GameObject BottlePos;
    public GameObject BottleHit;
    public GameObject GrassOld;
    public GameObject BottleHit2;
    public GameObject EndPanel;
    public GameObject EndPanelPos;

    /// <summary>
    /// Indexed by StepCount in ShowNextTool and HideCurTool, and by the fixed indices 11, 17 and 19
    /// in ShowHandGuide, so it needs slots up to index 19.
    /// </summary>
    public GameObject[] Tools;
    /// <summary>
    /// Two anchors: tools slide from index 0 to index 1 when shown and back again when hidden.
    /// </summary>
    public GameObject[] ToolsPos;
    /// <summary>
    /// Hint arrows that individual stages switch on and off; indices 0 to 7 are used.
    /// </summary>
    public GameObject[] Arrow;
    /// <summary>
    /// Root pieces for step 2; a piece counts as cut once its Rigidbody2D is simulated.
    /// </summary>
    public GameObject[] ExtraRoot;
    public GameObject[] Flies;
    /// <summary>
    /// ToolsPanel moves from index 0 to index 1 when a tool set opens, and CloseToolsPanel moves it
    /// back.
    /// </summary>
    public GameObject[] ToolsPanelPos;
    /// <summary>
    /// Tool groups inside ToolsPanel. Each stage deactivates one index and activates the next, from
    /// 0 through 4.
    /// </summary>
    public GameObject[] ToolSet;
    public GameObject[] BgZoomPos;
    public GameObject[] Tools2;
    public GameObject[] Tools3;
    public GameObject[] Tools4;
    public GameObject[] Tools5;
    public GameObject[] Tools6;
    /// <summary>
    /// One arrow per PlantBush entry. An active arrow marks a bush not yet treated in step 19, and
    /// both arrays are read with the same index.
    /// </summary>
    public GameObject[] ArrowTool;
    public GameObject[] PlantBush;
    /// <summary>
    /// One knot per rope drop in step 8; the three drops use indices 0, 1 and 2.
    /// </summary>
    public GameObject[] knot;
    public GameObject[] TickTools2;
    public GameObject[] TickTools3;
    public GameObject[] TickTools4;
    public GameObject[] TickTools5;
    public GameObject[] TickTools6;
    /// <summary>
    /// Index 0 is the drop target for steps 13 to 17. Indices 0 to 2 are the animations shown for
    /// IDs 14 to 16.
    /// </summary>
    public GameObject[] DropAnim;
    public Animator[] Plants;

    public Sprite PlantGSpr;
    public Sprite PlantBushSpr;
    /// <summary>
    /// Loader icon per rub step: index 0 for the shower, 1 for the first spray pass, 2 for the
    /// second spray pass.
    /// </summary>
    public Sprite[] LoaderImgSpr;
    /// <summary>
    /// Index 1 is set when IDs 13 and 17 are dropped, and index 2 when OpenBottle runs.
    /// </summary>
    public Sprite[] BottleSpr;

    /// <summary>
    /// Set in BeginDrag. It is also used by OnDrag, EndDrag and the delayed callbacks that follow a
    /// drop.
    /// </summary>
    GameObject CurDragObj;

    /// <summary>
    /// Source and target of the last hint, kept so EndDrag can replay the same hint after a missed
    /// drop.
    /// </summary>
    GameObject[] HandGuideObjs = new GameObject[2];
    Sprite LastSpr;
    /// <summary>
    /// Together with TempIndex, this records where the dragged object sat in the hierarchy before
    /// SwitchParent moved it.
    /// </summary>
    Transform TempParent;

    /// <summary>
    /// Both arrays are indexed by drag ID, so each needs an entry for every ID up to 19.
    /// StartRotate applies while dragging and EndRotate on release.
    /// </summary>
    public int[] StartRotate;
    public int[] EndRotate;

    /// <summary>
    /// Stays set after the drag ends. AfterAnimationProcess, AfterAnimationProcess2 and
    /// StopDropAnimation read it only when they fire.
    /// </summary>
    int CurDragID;
    int CurListID;
    int GroupLenth;
    int curLength;
    int TempIndex;
    /// <summary>
    /// Stage number. The sequence uses 0 to 19 except 4 and 10, and 0 is reused for the second
    /// shovel pass.
    /// </summary>
    int StepCount;
    /// <summary>
    /// Chooses the first (0) or second (1) digging pass. It is set again at the start of each
    /// planting stage.
    /// </summary>
    int ShovelCount;
    /// <summary>
    /// Counts up as ExploreFlies reveals flies, then down as BurstFlies removes them.
    /// </summary>
    int FliesCount;
    int RopeCount;

    /// <summary>
    /// Start position captured in BeginDrag. Tools snap back to it on release or when a rub step
    /// completes.
    /// </summary>
    Vector3 Pos;
    float dist;
    /// <summary>
    /// Rub progress from 0 to 1, shared by both spray passes and the bottle. ShowNextTool and
    /// AfterAnimationProcess2 reset it.
    /// </summary>
    float ScaleVal;

    /// <summary>
    /// Each rub flag arms one OnDrag branch and is cleared when that step completes. SprayRub2
    /// switches the spray target from PlantG to Mud1.
    /// </summary>
    bool ShowerRub;
    bool ScissorRub;
    bool Scanned;
    bool SprayRub;
    bool SprayRub2;
    bool BottleRub1;
    bool BottleRub2;
    /// <summary>
    /// True once the current drag has achieved something; EndDrag replays the hint only while it is
    /// false. It is reset only where a new hint is shown, so a single contact during a rub keeps
    /// the hint hidden.
    /// </summary>
    bool hit;

	/// <summary>
	/// Each plant starts its Leaves state at a random normalized time, so the plants do not move in
	/// step.
	/// </summary>
	void Start () {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayBGM2();
        }

        // PlantG becomes draggable only after the first dig, in AfterAnimationProcess.
        PlantG.EnableDrag(false);
        PlantPopup.SetActive(false);

        for (int j = 0; j < Plants.Length; j++)
        {
            Plants[j].Play("Leaves", 0, Random.Range(0f, 1f));
        }
    }
    /// <summary>
    /// Opens the intro popup; the coroutine then adds its button once the popup has had time to
    /// appear.
    /// </summary>
    public void StartGardening()
    {
        Popup.Popup(0f, 1f, 0.75f);
        StartCoroutine(ShowProceedBtn());
    }
    /// <summary>
    /// Waits 0.7s, pops the button in over 0.5s, and only then enables its Animator, so the
    /// button's own animation starts after the popup.
    /// </summary>
    IEnumerator ShowProceedBtn()
    {
        yield return new WaitForSeconds(0.7f);
        PopupBtn.Popup(0f, 1f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        PopupBtn.GetComponent<Animator>().enabled = true;
    }
    /// <summary>
    /// The popup closes over 0.75s. StartMakeover waits 1s and then slides in the first tool with
    /// StepCount still 0.
    /// </summary>
    public void InitMakeover()
    {
        Popup.Popup(1f, 0f, 0.75f);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayClickSnd();
        }
        StartCoroutine(StartMakeover());
    }
    IEnumerator StartMakeover()
    {
        yield return new WaitForSeconds(1f);
        ShowNextTool();
    }
    /// <summary>
    /// Slides Tools[StepCount] in and schedules the hint one second later. It also clears ScaleVal
    /// and the bar, so every rub step that begins here starts empty.
    /// </summary>
    void ShowNextTool()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(1);
        }
        Tools[StepCount].MoveToSpring(ToolsPos[0], ToolsPos[1], 1f);
        Invoke("ShowHandGuide", 1f);

        ScaleVal = 0; Bar.SetScale(0, 1, 1);
    }
    /// <summary>
    /// Reverses the slide from ShowNextTool using the current StepCount, so it must run before
    /// StepCount changes.
    /// </summary>
    void HideCurTool()
    {
        Tools[StepCount].MoveToSpring(ToolsPos[1], ToolsPos[0], 1f);
    }
    /// <summary>
    /// Points the hand from the current step's tool to its target and records both in
    /// HandGuideObjs. For a StepCount with no branch, the previous pair stays in place.
    /// </summary>
    void ShowHandGuide()
    {
        // A fresh hint means nothing has been achieved yet in this step.
        hit = false;

        if (StepCount == 0 || StepCount == 5)
        {
            if (StepCount == 5)
            {
                // Steps 0 and 5 both aim at PlantG; step 5 also switches the loader icon to the
                // spray.
                LoaderImg.SetSprite(LoaderImgSpr[1], true);
            }
            HandGuideObjs[0] = Tools[StepCount]; HandGuideObjs[1] = PlantG;
            Hand.HandGuide(Tools[StepCount], PlantG, 1.5f);
        }
        else if (StepCount == 1)
        {
            LoaderImg.SetSprite(LoaderImgSpr[0], true);
            HandGuideObjs[0] = Tools[StepCount]; HandGuideObjs[1] = Mud;
            Hand.HandGuide(Tools[StepCount], Mud, 1.5f);
        }
        else if (StepCount == 2)
        {
            // Only ExtraRoot[2] is used as the hint target, although OnDrag checks every root.
            HandGuideObjs[0] = Tools[StepCount]; HandGuideObjs[1] = ExtraRoot[2];
            Hand.HandGuide(Tools[StepCount], ExtraRoot[2], 1.5f);
        }
        else if (StepCount == 3)
        {
            Hand.HandGuide(Tools[StepCount], Mud, 1.5f);
            HandGuideObjs[0] = Tools[StepCount]; HandGuideObjs[1] = Mud;
        }
        else if (StepCount == 6)
        {
            Tools2[0].EnableDrag(true);
            HandGuideObjs[0] = Tools2[0]; HandGuideObjs[1] = PlantD; Hand.HandGuide(Tools2[0], PlantD, 1.5f);
        }
        else if (StepCount == 7)
        {
            Tools2[1].EnableDrag(true);
            HandGuideObjs[0] = Tools2[1]; HandGuideObjs[1] = PlantD; Hand.HandGuide(Tools2[1], PlantD, 1.5f);
        }
        else if (StepCount == 8)
        {
            Tools2[2].EnableDrag(true);
            HandGuideObjs[0] = Tools2[2]; HandGuideObjs[1] = PlantD; Hand.HandGuide(Tools2[2], PlantD, 1.5f);
        }
        else if (StepCount == 9)
        {
            Tools3[0].EnableDrag(true);
            HandGuideObjs[0] = Tools3[0];
            HandGuideObjs[1] = Mud1; Hand.HandGuide(Tools3[0], Mud1, 1.5f);
        }
        else if (StepCount == 11)
        {
            Tools3[0].EnableDrag(true);
            // Tools[11] was slid in by ShowNextTool from OpenCutPopup, so the hint starts from it
            // and points at Cover.
            HandGuideObjs[0] = Tools[11]; HandGuideObjs[1] = Cover;
            Hand.HandGuide(Tools[11], Cover, 1.5f);
        }
        else if (StepCount == 12)
        {
            Tool12.EnableDrag(true);
            // AfterScissorCut has just moved Tool12 to Pos12, so the hint starts at that anchor.
            HandGuideObjs[0] = Pos12;
            HandGuideObjs[1] = Mud1; Hand.HandGuide(Pos12, Mud1, 1.5f);
        }
        else if (StepCount == 13)
        {
            Tools5[0].EnableDrag(true);
            // Steps 13 to 17 all use DropAnim[0] as the drop target.
            HandGuideObjs[0] = Tools5[0]; HandGuideObjs[1] = DropAnim[0]; Hand.HandGuide(Tools5[0], DropAnim[0], 1.5f);
        }
        else if (StepCount == 14)
        {
            Tools5[1].EnableDrag(true);
            HandGuideObjs[0] = Tools5[1]; HandGuideObjs[1] = DropAnim[0]; Hand.HandGuide(Tools5[1], DropAnim[0], 1.5f);
        }
        else if (StepCount == 15)
        {
            Tools6[0].EnableDrag(true);
            HandGuideObjs[0] = Tools6[0]; HandGuideObjs[1] = DropAnim[0]; Hand.HandGuide(Tools6[0], DropAnim[0], 1.5f);
        }
        else if (StepCount == 16)
        {
            Tools6[1].EnableDrag(true);
            HandGuideObjs[0] = Tools6[1]; HandGuideObjs[1] = DropAnim[0]; Hand.HandGuide(Tools6[1], DropAnim[0], 1.5f);
        }
        else if (StepCount == 17)
        {
            Tools[17].EnableDrag(true);
            HandGuideObjs[0] = Tools[17]; HandGuideObjs[1] = DropAnim[0]; Hand.HandGuide(Tools[17], DropAnim[0], 1.5f);
        }
        else if (StepCount == 18)
        {
            BottleFull.EnableDrag(true);
            // Arms the OnDrag branch for ID 18. MoveMagicSpray has already brought BottleFull to
            // BottlePos.
            BottleRub1 = true;
            HandGuideObjs[0] = BottleFull; HandGuideObjs[1] = GrassOld; Hand.HandGuide(BottleFull, GrassOld, 1.5f);
        }
        else if (StepCount == 19)
        {
            Tools[19].EnableDrag(true);
            BottleRub2 = true;
            HandGuideObjs[0] = Tools[19]; HandGuideObjs[1] = PlantBush[0]; Hand.HandGuide(Tools[19], PlantBush[0], 1.5f);
            
            // Switches every bush arrow on. OnDrag turns each one off as its bush is treated, and
            // the step ends when none are left.
            for (int i = 0; i < ArrowTool.Length; i++)
            {
                ArrowTool[i].SetActive(true);
            }
        }

    }
    /// <summary>
    /// Called at the start of a drag. The object's name must parse as an integer or int.Parse
    /// throws. That number becomes CurDragID and indexes StartRotate and EndRotate.
    /// </summary>
    public void BeginDrag(GameObject obj)
    {      
        Hand.HideHand();
        // Cancels any hint still queued by Invoke, so it cannot pop up during the drag.
        CancelInvoke("ShowHandGuide");

        CurDragID = int.Parse(obj.name);
        CurDragObj = obj;
        Pos = CurDragObj.GetPosition();
        CurDragObj.RotateToZ(StartRotate[CurDragID], 0.2f);
        // Moves the object under OuterParent for the drag, and ResetParent undoes this in EndDrag.
        SwitchParent();

        // The step-13 bottle appears as soon as its tool is picked up, before it is dropped.
        if (CurDragID == 13)
        {
            Bottle.SetActive(true);
        }
        // Arrow[6] is hidden on any drag, not only the drag it points at.
        Arrow[6].SetActive(false);
        CurDragObj.SetActive(true);

        // IDs 1, 5, 18 and 19 are the rub tools. Their loop sound runs for the whole drag, and
        // EndDrag stops it.
        if (CurDragID == 19 || CurDragID == 5 || CurDragID == 1 || CurDragID == 18)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(0);
            }
        }
    }
    /// <summary>
    /// Called repeatedly during a drag. A rub tool works only while its flag is armed; otherwise it
    /// falls to the last branch and just follows the pointer. Progress is counted per call, so it
    /// depends on how often this runs, not on elapsed time.
    /// </summary>
    public void OnDrag()
    {
        if (CurDragID == 1 && ShowerRub)
        {
            Loader.SetActive(true);
            CurDragObj.FollowMouse();
            // Distance from the shower's hit point to the mud. Within 2.5 units each call fades
            // the mud by 0.008 alpha, so from full alpha about 125 calls clear it.
            dist = ExtensionMethods.GetDistance(ShowerHit,Mud);
            if (dist < 2.5f && Mud.GetAlpha() > 0)
            {
                hit = true;
                Mud.SetAlpha(Mud.GetAlpha() - 0.008f);
                // The bar shows the cleared amount: an alpha of 0.6 gives a bar scale of 0.4.
                Bar.SetScale(1 - Mud.GetAlpha(), 1, 1);
            }
            else if (Mud.GetAlpha() == 0)
            {
                // Completion runs on the first call after the alpha reads exactly 0. It parks the
                // shower, moves to step 2 and arms the scissors.
                Loader.SetActive(false);
                ShowerRub = false;
                CurDragObj.SetActive(false);
                CurDragObj.SetPosition(Pos);
                HideCurTool();
                StepCount = 2;
                if (TopPanel.instance != null)
                {
                    TopPanel.instance.StopAllSounds();
                }
                Invoke("ShowNextTool", 1f);
                ScissorRub = true;
            }
        }
        else if (CurDragID == 2 && ScissorRub)
        {
            CurDragObj.FollowMouse();
            // A root within 0.5 units of the cut point is cut once. The simulated check stops it
            // being cut again, and turning physics on lets it fall.
            for (int j = 0; j < ExtraRoot.Length; j++)
            {
                dist = ExtensionMethods.GetDistance(ExtraRoot[j], ScissorHit);
                if (dist < 0.5f && !ExtraRoot[j].GetComponent<Rigidbody2D>().simulated)
                {
                    ExtraRoot[j].GetComponent<Rigidbody2D>().simulated = true;
                    CurDragObj.Play("cut");
                    hit = true;
                    if (TopPanel.instance != null)
                    {
                        TopPanel.instance.PlaySound(6);
                    }
                    // With integer arguments Random.Range excludes the maximum, so x falls in -2
                    // to 1 and y in 2 to 4.
                    ExtraRoot[j].GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-2, 2), Random.Range(2, 5));
                }
            }
            // Recounts all cut roots on every call; once every root is cut, the step moves to 3.
            int cutCount = 0;
            for (int i = 0; i < ExtraRoot.Length; i++)
            {
                if (ExtraRoot[i].GetComponent<Rigidbody2D>().simulated)
                {
                    cutCount++;
                }
            }
            if (cutCount >= ExtraRoot.Length)
            {
                ScissorRub = false;
                CurDragObj.SetActive(false);
                CurDragObj.SetPosition(Pos);
                HideCurTool();
                StepCount = 3;
                Invoke("ShowNextTool", 1f);
            }
        }
        else if (CurDragID == 5 && SprayRub)
        {
            // The first pass (step 5) sprays PlantG. The second pass, armed by
            // AfterAnimationProcess2, sprays Mud1 and grows SmallPlant.
            if (!SprayRub2)
            {
                CurDragObj.FollowMouse();
                Loader.SetActive(true);
                dist = ExtensionMethods.GetDistance(SprayHit, PlantG);
                // Each call within 1 unit adds 0.008, so about 125 calls fill the bar. Moving away
                // pauses progress but keeps it.
                if (dist < 1f && ScaleVal < 1f)
                {
                    ScaleVal += 0.008f;
                    Bar.SetScale(ScaleVal, 1, 1);
                    hit = true;
                }
                else if (ScaleVal >= 1f)
                {
                    // Completion stops the loop sound and starts Timer1, with its ticking sound
                    // after 0.3s and Plantready after 6s.
                    if (TopPanel.instance != null)
                    {
                        TopPanel.instance.StopAllSounds();
                    }
                    Loader.SetActive(false);
                    SprayRub = false;
                    CurDragObj.SetActive(false);
                    CurDragObj.SetPosition(Pos);
                    HideCurTool();
                    Timer1.SetActive(true);
                    Invoke("TimerSound", 0.3f);
                    Invoke("Plantready", 6f);
                }
            }
            else
            {
                CurDragObj.FollowMouse();
                Loader.SetActive(true);
                dist = ExtensionMethods.GetDistance(SprayHit, Mud1);
                if (dist < 1f && ScaleVal < 1f)
                {
                    ScaleVal += 0.008f;
                    Bar.SetScale(ScaleVal, 1, 1);
                    hit = true;
                    SmallPlant.SetActive(true);
                    // SmallPlant grows by 0.005 per call while its x scale is below 0.25. From 0.1
                    // that takes 30 calls, while the bar needs about 125.
                    if (SmallPlant.GetScale().x < 0.25)
                    {
                        SmallPlant.SetScale(SmallPlant.GetScale().x + 0.005f, SmallPlant.GetScale().x + 0.005f, 1);
                    }
                }
                else if (ScaleVal >= 1f)
                {
                    Loader.SetActive(false);
                    SprayRub = false;
                    SprayRub2 = false;
                    CurDragObj.SetActive(false);
                    CurDragObj.SetPosition(Pos);
                    // The second pass ends the planting stage: the panel closes and Timer3 starts,
                    // with Plant3ready after 6s.
                    CloseToolsPanel();
                    Timer3.SetActive(true);
                    Invoke("Plant3ready", 6f);
                    if (TopPanel.instance != null)
                    {
                        TopPanel.instance.StopAllSounds();
                    }

                    Invoke("TimerSound", 0.3f);
                }
            }
        }
        else if (CurDragID == 5 && SprayRub)
        {
            if (!SprayRub2)
            {
                CurDragObj.FollowMouse();
                Loader.SetActive(true);
                dist = ExtensionMethods.GetDistance(SprayHit, PlantG);
                if (dist < 1f && ScaleVal < 1f)
                {
                    hit = true;
                    ScaleVal += 0.008f;
                    Bar.SetScale(ScaleVal, 1, 1);
                }
                else if (ScaleVal >= 1f)
                {
                    Loader.SetActive(false);
                    SprayRub = false;
                    CurDragObj.SetActive(false);
                    CurDragObj.SetPosition(Pos);
                    HideCurTool();
                    if (TopPanel.instance != null)
                    {
                        TopPanel.instance.StopAllSounds();
                    }

                    Timer1.SetActive(true);
                    Invoke("TimerSound", 0.3f);
                    Invoke("Plantready", 6f);
                }
            }
            else
            {
                CurDragObj.FollowMouse();
                Loader.SetActive(true);
                dist = ExtensionMethods.GetDistance(SprayHit, Mud1);
                if (dist < 1f && ScaleVal < 1f)
                {
                    ScaleVal += 0.008f;
                    Bar.SetScale(ScaleVal, 1, 1);
                    hit = true;
                    SmallPlant.SetActive(true);
                    if (SmallPlant.GetScale().x < 0.25)
                    {
                        SmallPlant.SetScale(SmallPlant.GetScale().x + 0.005f, SmallPlant.GetScale().x + 0.005f, 1);
                    }
                }
                else if (ScaleVal >= 1f)
                {
                    Loader.SetActive(false);
                    SprayRub = false;
                    SprayRub2 = false;
                    CurDragObj.SetActive(false);
                    CurDragObj.SetPosition(Pos);
                    CloseToolsPanel();
                    Timer3.SetActive(true);
                    if (TopPanel.instance != null)
                    {
                        TopPanel.instance.StopAllSounds();
                    }

                    Invoke("TimerSound", 0.3f);
                    Invoke("Plant3ready", 6f);
                }
            }
        }
        else if (CurDragID == 18 && BottleRub1)
        {           
            // The bottle rub on GrassOld uses a wider radius (6 units) and a smaller step (0.005,
            // about 200 calls). ScaleVal also drives the grass image's fillAmount.
            CurDragObj.FollowMouse();
            Loader.SetActive(true);
            // The loader icon is hidden for this step, so only the bar shows.
            LoaderImg.SetActive(false);
            dist = ExtensionMethods.GetDistance(BottleHit, GrassOld);
            if (dist < 6f && ScaleVal < 1f)
            {
                ScaleVal += 0.005f;
                hit = true;
                GrassOld.GetComponent<Image>().fillAmount = ScaleVal;
                Bar.SetScale(ScaleVal, 1, 1);
            }
            else if (ScaleVal >= 1f)
            {
                Loader.SetActive(false);
                BottleRub1 = false;
                CurDragObj.SetActive(false);
                CurDragObj.SetPosition(Pos);
                // Goes straight to step 19 without HideCurTool. ShowNextTool then slides Tools[19]
                // in and resets ScaleVal.
                StepCount = 19;
                if (TopPanel.instance != null)
                {
                    TopPanel.instance.StopAllSounds();
                }

                ShowNextTool();
            }
        }
        else if (CurDragID == 19 && BottleRub2)
        {
            CurDragObj.FollowMouse();
            // A bush counts as treated once its arrow is off, so each bush swaps its sprite and
            // pops only once.
            for (int i = 0; i < PlantBush.Length; i++)
            {
                dist = ExtensionMethods.GetDistance(BottleHit2, PlantBush[i]);
                if (dist < 2f && ArrowTool[i].activeSelf == true)
                {
                    ArrowTool[i].SetActive(false);
                    PlantBush[i].SetSprite(PlantBushSpr, false);
                    hit = true;
                    PlantBush[i].Popup(0,0.8f,0.5f);
                }
            }

            // PlantBush and ArrowTool are read with the same index, so they need the same length.
            // The level ends once every arrow is off.
            int doneCount = 0;
            for (int j = 0; j < PlantBush.Length; j++)
            {
                if (ArrowTool[j].activeSelf == false)
                {
                    doneCount++;
                }
                
            }
            if (doneCount >= ArrowTool.Length)
            {
                BottleRub2 = false;
                CurDragObj.SetActive(false);
                CurDragObj.SetPosition(Pos);
                HideCurTool();
                LevelEnd();
            }
        }

        else
        {
            // Drop tools and unarmed rub tools only follow the pointer here; EndDrag decides their
            // result.
            CurDragObj.FollowMouse();
        }
    }
    /// <summary>
    /// On release, stops any drag sound, applies the end rotation and, for drop tools, checks the
    /// distance to that ID's target, running DoRequiredProcess on a hit. The object is always
    /// re-parented and returned to its start position, even after a hit.
    /// </summary>
    public void EndDrag()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
        }

        CurDragObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, EndRotate[CurDragID]));

        // The shovel on PlantG needs to be within 2 units; every other drop target allows 3.
        if (CurDragID == 0)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, PlantG);
            if (dist < 2f)
            {
                hit = true;
                DoRequiredProcess();               
            }
        }
        if (CurDragID == 3)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, Mud);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }

        }
        if (CurDragID == 4)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, PlantG);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }

        }
        if (CurDragID == 6)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, PlantD);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();                
            }

        }
        if (CurDragID == 7)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, PlantD);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 8)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, Stick);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 9)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, Mud1);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 11)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, Mud1);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 12)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, Mud1);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 13)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, DropAnim[0]);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        // IDs 14, 15 and 16 share the same target, and DoRequiredProcess tells them apart.
        if (CurDragID == 14 || CurDragID == 15 || CurDragID == 16)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, DropAnim[0]);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
        if (CurDragID == 17)
        {
            dist = ExtensionMethods.GetDistance(CurDragObj, DropAnim[0]);
            if (dist < 3f)
            {
                hit = true;
                DoRequiredProcess();
            }
        }
       
        // Runs after DoRequiredProcess, which may already have hidden the object.
        ResetParent();
        CurDragObj.SetPosition(Pos);
        // Rub tools are not checked in EndDrag, so a rub drag with any contact leaves hit true and
        // no hint is replayed.
        if (!hit)
        {
            Hand.HandGuide(HandGuideObjs[0], HandGuideObjs[1], 1.5f);
        }
    }
    /// <summary>
    /// Applies the effect of a successful drop for CurDragID. Most branches schedule the next stage
    /// with Invoke rather than moving on at once.
    /// </summary>
    void DoRequiredProcess()
    {
        if (CurDragID == 0)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(2);
            }
            // The first dig (ShovelCount 0) leads to lifting the plant out. The second
            // (ShovelCount 1, after replanting) leads to the spray step. AfterAnimationProcess
            // runs after 1.525s or 1.167s.
            if (ShovelCount == 0)
            {
                shovelAnim.SetActive(true);
                shovelAnim.Play("dig");
                Invoke("AfterAnimationProcess", 1.525f);
                HideCurTool();
            }
            else if (ShovelCount == 1)
            {
                // Hides the mud left by the first dig before the second dig plays.
                MudOnGround.SetActive(false);
                shovelAnim.SetActive(true);
                shovelAnim.Play("dig2");
                Invoke("AfterAnimationProcess", 1.167f);
                HideCurTool();
            }
        }
        if (CurDragID == 3)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
            CurDragObj.SetActive(false);
            Scanner.SetActive(true);
            HideCurTool();
            // The scanner waits for StartScan, and Arrow[2] points at it.
            Arrow[2].SetActive(true);
        }
        if (CurDragID == 4)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
            CurDragObj.SetActive(false);
            // Putting the plant back shows PlantG again and reruns step 0 with ShovelCount 1, so
            // the shovel returns for the second dig.
            PlantFullAnim.SetActive(false);
            PlantG.SetActive(true);
            StepCount = 0;
            ShovelCount = 1;
            ShowNextTool();
        }
        if (CurDragID == 6)
        {
            // The glue tool is hidden while GlueAnim plays. WaterSound starts after 0.5s, and
            // StopGlue brings the tool back after 4s.
            CurDragObj.EnableDrag(false);
            CurDragObj.SetActive(false);
            GlueAnim.SetActive(true);
            Invoke("WaterSound", 0.5f);
            Invoke("StopGlue", 4f);
        }
        if (CurDragID == 7)
        {
            CurDragObj.EnableDrag(false);
            Stick.SetActive(true);
            // The Stick shown here is the drop target for the step-8 tool.
            TickTools2[1].Popup(0, 0.7f, 0.75f);
            StepCount = 8;
            Invoke("ShowHandGuide", 0.7f);
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
        }
        if (CurDragID == 8)
        {
            // RopeCount 0 and 1 each show a knot and re-show the hint. The third drop (RopeCount
            // 2) shows knot[2], locks the tool, closes the panel and starts Timer2, with
            // Plant2ready after 6s.
            if (RopeCount < 2)
            {
                knot[RopeCount].Popup(0, 1, 0.5f);
                Invoke("ShowHandGuide", 0.3f);
                if (TopPanel.instance != null)
                {
                    TopPanel.instance.PlaySound(7);
                }
            }
            else
            {
                knot[RopeCount].Popup(0, 1, 0.5f);
                Tools2[2].EnableDrag(false);
                TickTools2[2].Popup(0, 0.7f, 0.75f);
                Invoke("CloseToolsPanel", 0.5f);
                Timer2.SetActive(true);
                if (TopPanel.instance != null)
                {
                    TopPanel.instance.PlaySound(7);
                }
                Invoke("TimerSound", 0.3f);                
                Invoke("Plant2ready", 6f);
            }
            // Incremented after the branch, so the branch sees 0, 1 and 2 on the first three
            // drops.
            RopeCount++;
        }
        if (CurDragID == 9)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(2);
            }
            // ShovelCount 0 digs Mud1 in step 9. ShovelCount 1, set by StopSeeding, plays dig2 on
            // Mud2 after seeding.
            if (ShovelCount == 0)
            {
                Tools3[0].EnableDrag(false);
                ShovelAnim2.SetActive(true);
                ShovelAnim2.Play("dig");
                Mud1.SetActive(true);
                Invoke("AfterAnimationProcess2", 1.525f);
            }
            else if (ShovelCount == 1)
            {
                ShovelAnim3.SetActive(true);
                ShovelAnim3.Play("dig");
                Mud2.SetActive(true);
                Mud2.Play("dig2");
                Invoke("AfterAnimationProcess2", 1.167f);
            }
        }
        if (CurDragID == 11)
        {
            HideCurTool();
            // Cover and Scissor play their cut animations together; AfterScissorCut follows after
            // 1s.
            Cover.Play("cut");            
            Scissor.Play("cut");
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(2);
            }
            Invoke("AfterScissorCut", 1f);
        }
        if (CurDragID == 12)
        {
            CurDragObj.SetActive(false);
            SeedAnim.SetActive(true);
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
            // SeedAnim runs for 2s before StopSeeding opens the next tool set.
            Invoke("StopSeeding", 2f);
        }
        if(CurDragID == 13)
        {
            CurDragObj.EnableDrag(false);
            Bottle.SetSprite(BottleSpr[1],false);
            Bottle.EnableDrag(true);
            Bottle.Popup(0,1,0.75f);
            TickTools5[0].Popup(0,1,0.5f);
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
            // Arrow[5] points at the bottle until OpenBottle runs.
            Arrow[5].SetActive(true);
        }        
        if (CurDragID == 14 || CurDragID == 15 ||CurDragID == 16)
        {
            CurDragObj.EnableDrag(false);
            // IDs 14 to 16 each show their own DropAnim. StopDropAnimation runs after 3s and reads
            // CurDragID to choose what follows.
            Invoke("WaterSound", 0.5f);
            if (CurDragID == 14)
            {
                DropAnim[0].SetActive(true);
            }
            else if (CurDragID == 15)
            {
                DropAnim[1].SetActive(true);
            }
            else if (CurDragID == 16)
            {
                DropAnim[2].SetActive(true);
            }
            Invoke("StopDropAnimation", 3f);
        }
        if (CurDragID == 17)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(7);
            }
            CurDragObj.EnableDrag(false);
            Bottle.SetSprite(BottleSpr[1],false);
            HideCurTool();
            // After 1s the plain bottle is swapped for BottleFull, which then moves into place.
            Invoke("MoveMagicSpray", 1f);
        }
    }
    /// <summary>
    /// Replaces the bottle with BottleFull and closes MagicPopup. BottleFull moves and scales to
    /// BottlePos over 1s, and step 18 starts once it arrives.
    /// </summary>
    void MoveMagicSpray()
    {
        Bottle.SetActive(false);
        BottleFull.SetActive(true);
        MagicPopup.Popup(1,0,1f);
        BottleFull.ScaleTo(BottleFull, BottlePos, 1f);
        BottleFull.MoveTo(BottleFull, BottlePos, 1f);
        Invoke("ActivateMagicSpray", 1f);
    }
    void ActivateMagicSpray()
    {
        StepCount = 18;
        ShowHandGuide();
    }
    /// <summary>
    /// Chains the drop steps: 14 swaps tool set 3 for 4 and starts step 15, 15 starts step 16, and
    /// 16 closes the panel and brings in Tools[17] for step 17.
    /// </summary>
    void StopDropAnimation()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
        }

        if (CurDragID == 14)
        {
            TickTools5[1].Popup(0,1,0.5f);
            CloseToolsPanel();
            ToolsPanel.MoveToSpring(ToolsPanelPos[0], ToolsPanelPos[1],1f);
            ToolSet[3].SetActive(false);
            ToolSet[4].SetActive(true);
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlaySound(1);
            }
            StepCount = 15;
            ShowHandGuide();
            DropAnim[0].SetActive(false) ;
        }
        else if (CurDragID == 15)
        {
            DropAnim[1].SetActive(false);
            StepCount = 16;
            TickTools6[0].Popup(0,1,0.5f);
            ShowHandGuide();
        }
        else if (CurDragID == 16)
        {
            TickTools6[1].Popup(0, 1, 0.5f);
            DropAnim[2].SetActive(false);
            CloseToolsPanel();
            StepCount = 17;
            Invoke("ShowNextTool", 1f);
        }
    }
    /// <summary>
    /// Opening the bottle from step 13 leads to step 14, with the hint after 0.5s.
    /// </summary>
    public void OpenBottle()
    {
        Arrow[5].SetActive(false);
        Bottle.EnableDrag(false);
        Bottle.SetSprite(BottleSpr[2], false);
        StepCount = 14;
        Invoke("ShowHandGuide",0.5f);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(7);
        }
    }
    /// <summary>
    /// ShovelCount 1 makes the next ID 9 drop run the second dig, using Tools4[0], which
    /// EnableShovel makes draggable.
    /// </summary>
    void StopSeeding()
    {
        SeedAnim.SetActive(false);
        ToolSet[1].SetActive(false);
        ToolSet[2].SetActive(true);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(1);
        }
        ToolsPanel.MoveToSpring(ToolsPanelPos[0], ToolsPanelPos[1], 1f);
        ShovelCount=1;
        Invoke("EnableShovel",1f);
    }
    /// <summary>
    /// Sets up its own hint and resets hit, because this path does not go through ShowHandGuide.
    /// </summary>
    void EnableShovel()
    {
        Tools4[0].EnableDrag(true);        
        HandGuideObjs[0] = Tools4[0]; HandGuideObjs[1] = Mud1;
        hit = false;
        Hand.HandGuide(Tools4[0], Mud1, 1.5f);
    }
    /// <summary>
    /// Tool12 moves and scales to Pos12 over 0.5s, and the step-12 hint starts 0.6s later, after it
    /// arrives.
    /// </summary>
    void AfterScissorCut()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
        }

        Cover.SetActive(false);
        Tool12.SetActive(true);
        CutPopup.Popup(1,0, 1f);
        Tool12.MoveTo(Tool12, Pos12, 0.5f);
        Tool12.ScaleTo(Tool12, Pos12, 0.5f);
        StepCount = 12;        
        Invoke("ShowHandGuide", 0.6f);
    }
    /// <summary>
    /// Reverses the panel movement used by the stages that open ToolsPanel.
    /// </summary>
    void CloseToolsPanel()
    {
        ToolsPanel.MoveToSpring(ToolsPanelPos[1], ToolsPanelPos[0], 1f);
    }
    /// <summary>
    /// Shows the glue tool again and lets PlantD be dragged; LiftPlant continues from there.
    /// </summary>
    void StopGlue()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
        }

        GlueAnim.SetActive(false);
        CurDragObj.SetActive(true);
        TickTools2[0].Popup(0,0.7f, 0.75f);
        PlantD.EnableDrag(true);
        Arrow[4].SetActive(true);
    }
    /// <summary>
    /// Rotates PlantD to 111 degrees over 0.7s and moves to step 7. The hint waits 0.8s, until
    /// after the rotation.
    /// </summary>
    public void LiftPlant()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(7);
        }
        Arrow[4].SetActive(false);
        PlantD.EnableDrag(false);
        PlantD.RotateToZ(111,0.7f);  
        StepCount = 7;
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayClickSnd();
        }
        Invoke("ShowHandGuide", 0.8f);
    }
    /// <summary>
    /// Swaps the tied PlantD group for the Plants[2] group. It then waits for RemoveStickFromPlant,
    /// which Arrow[7] points to.
    /// </summary>
    void Plant2ready()
    {
        Plants[2].transform.parent.gameObject.SetActive(true);
        PlantD.transform.parent.gameObject.SetActive(false);
        Timer2.SetActive(false);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
            TopPanel.instance.PlaySound(5);
        }
        Stick2.EnableDrag(true);
        Arrow[7].SetActive(true);
    }
    public void RemoveStickFromPlant()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(7);
        }

        Arrow[7].SetActive(false);
        Stick2.EnableDrag(false);
        Stick2.SetActive(false);
        // Starts the animation on the plant that was shown by Plant2ready.
        Plants[2].enabled = true;
        Invoke("ShiftBGAfterPlant2",1f);
    }
    /// <summary>
    /// Reverses the zoom from StartNextPlant (BgZoomPos[1] back to [0]), then opens the next
    /// planting stage.
    /// </summary>
    void ShiftBGAfterPlant2()
    {
        BG.MoveTo(BgZoomPos[1], BgZoomPos[0], 1f);
        BG.ScaleTo(BgZoomPos[1], BgZoomPos[0], 1f);
        Invoke("StartPlanting", 1f);
    }
    /// <summary>
    /// Runs after a dig animation and acts only if CurDragID is still 0 when it fires.
    /// </summary>
    void AfterAnimationProcess()
    {
        if (CurDragID == 0)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.StopAllSounds();
            }
            if (ShovelCount==0)
            {
                Arrow[0].SetActive(true);
                PlantG.EnableDrag(true);
            }
            else if (ShovelCount == 1)
            {
                // After the second dig, moves to spray step 5. SprayRub arms the first spray pass,
                // while SprayRub2 is still false.
                StepCount = 5;
                SprayRub = true;
                ShowNextTool();
            }

        }
    }
    /// <summary>
    /// Runs after the step-9 dig and acts only if CurDragID is still 9 when it fires.
    /// </summary>
    void AfterAnimationProcess2()
    {
        if (CurDragID == 9)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.StopAllSounds();
            }
            if (ShovelCount == 0)
            {
                ShovelAnim2.SetActive(false);                
                // Arrow[6] and Tools3[1] lead to OpenCutPopup.
                Arrow[6].SetActive(true);
                Tools3[1].EnableDrag(true);
                TickTools3[0].Popup(0,0.7f,0.75f);
            }
            else if (ShovelCount == 1)
            {
                ShovelAnim3.SetActive(false);
                Tools4[0].EnableDrag(false);
                Tools4[1].EnableDrag(true);
                TickTools4[0].Popup(0,1,0.75f);
                // Arms the second spray pass on Mud1 and clears its progress here, because no
                // ShowNextTool call precedes it.
                SprayRub = true;
                SprayRub2 = true;
                ScaleVal = 0;
                LoaderImg.SetSprite(LoaderImgSpr[2], true);
            }
        }
    }

    /// <summary>
    /// Ends step 5 by showing the grown plant sprite and starting its Animator. Two seconds later
    /// the background zooms for the next plant.
    /// </summary>
    void Plantready()
    {
        Timer1.SetActive(false);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
            TopPanel.instance.PlaySound(5);
        }
        shovelAnim.SetActive(false);
        Plant.SetSprite(PlantGSpr,true);
        Plant.GetComponent<Animator>().enabled = true;
        Invoke("StartNextPlant", 2f);

    }
    /// <summary>
    /// Ends the second spray by popping in PlantB and fading both mud layers over 0.5s. PlantB's
    /// Animator starts 0.75s later.
    /// </summary>
    void Plant3ready()
    {
        PlantB.Popup(0,1,0.75f);
        Mud1.FadeTo(1,0,0.5f);
        Mud2.FadeTo(1, 0, 0.5f);
        Timer3.SetActive(false);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.StopAllSounds();
            TopPanel.instance.PlaySound(5);
        }
        SmallPlant.SetActive(false);
        Invoke("EnablePlantB",0.75f);        
    }
    void EnablePlantB()
    {
        PlantB.GetComponent<Animator>().enabled = true;
        Invoke("StartGrassCleaning", 1f);
    }
    /// <summary>
    /// Moves and scales the background from BgZoomPos[0] to [1]; ShiftBGAfterPlant2 reverses this
    /// later.
    /// </summary>
    void StartNextPlant()
    {
        BG.MoveTo(BgZoomPos[0], BgZoomPos[1], 1f);
        BG.ScaleTo(BgZoomPos[0], BgZoomPos[1], 1f);
        Invoke("ShowPlantToolsPanel",1f);
    }
    /// <summary>
    /// Opens tool set 0 and starts step 6 once the panel has had a second to arrive.
    /// </summary>
    void ShowPlantToolsPanel()
    {
        ToolSet[0].SetActive(true);
        ToolSet[1].SetActive(false);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(1);
        }
        ToolsPanel.MoveToSpring(ToolsPanelPos[0], ToolsPanelPos[1], 1f);
        StepCount = 6;
        Invoke("ShowHandGuide", 1f);
    }
    
    /// <summary>
    /// Reached after the first dig, once PlantG is draggable. PlantG is hidden, PlantFullAnim
    /// plays, and after 0.625s PlantFullAnimG moves to its anchor before the root can be opened.
    /// </summary>
    public void PluckPlantOut()
    {
        MudOnGround.SetActive(true);
        Arrow[0].SetActive(false);
        PlantG.EnableDrag(false);
        PlantG.SetActive(false);
        PlantFullAnim.SetActive(true);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(7);
        }
        Invoke("StartPluckOut", 0.625f);
    }

    void StartPluckOut()
    {
        PlantFullAnimG.MoveTo(PlantFullAnimG, PlantFullAnimGPos, 0.6f);
        Invoke("ActivateRoot",0.6f);
    }
    void ActivateRoot()
    {
        Arrow[1].SetActive(true);
        RootBtn.EnableDrag(true);
    }
    /// <summary>
    /// Opens the close-up popup and starts step 1 with the shower armed.
    /// </summary>
    public void RootPopup()
    {
        Arrow[1].SetActive(false);
        RootBtn.EnableDrag(false);
        PlantPopup.Popup(0, 1, 0.75f);
        StepCount = 1;
        ShowNextTool();
        ShowerRub = true;
    }
    /// <summary>
    /// Called twice. The first call starts the scan and reveals flies one at a time. The second
    /// call, possible once every fly is gone and BurstFlies re-enables the scanner, hides it and
    /// returns to the plant.
    /// </summary>
    public void StartScan()
    {
        if(!Scanned)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(4);
            }
            Scanner.EnableDrag(false);
            Scanned = true;
            Arrow[2].SetActive(false);
            ScannerAnim.SetActive(true);
            // The first fly appears after 1s, then one every 0.6s.
            InvokeRepeating("ExploreFlies",1f,0.6f);
            PlantMud.SetActive(false);
            PlantExtra.SetActive(false);
        }
        else
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.StopAllSounds();
            }
            Scanner.EnableDrag(false);
            Arrow[2].SetActive(false);
            Scanner.Popup(0.7f,0, 0.75f);
            Invoke("ClosePlantPopup", 0.75f);
        }
    }
    /// <summary>
    /// Closes the close-up and guides the lifted plant back onto PlantG, which is the ID 4 drop in
    /// EndDrag.
    /// </summary>
    void ClosePlantPopup()
    {
        PlantPopup.Popup(1, 0, 0.75f);
        PlantFullAnimG.EnableDrag(true);
        HandGuideObjs[0] = PlantFullAnimG; HandGuideObjs[1] = PlantG;
        hit = false;
        Hand.HandGuide(PlantFullAnimG, PlantG, 1.5f);
    }
    /// <summary>
    /// Each call reveals Flies[FliesCount]. After the last one, CancelInvoke with no arguments
    /// stops this repeat along with any other pending Invoke on this component.
    /// </summary>
    void ExploreFlies()
    {
        Flies[FliesCount].Popup(0, 1, 0.75f);
        FliesCount++;
        if (FliesCount >= Flies.Length)
        {
            CancelInvoke();
            ScannerAnim.SetActive(false);
            for (int i = 0; i < Flies.Length; i++)
            {
                Flies[i].EnableDrag(true);
            }
            if (TopPanel.instance != null)
            {
                TopPanel.instance.StopAllSounds();
            }
            if (TopPanel.instance != null)
            {
                TopPanel.instance.PlayLoop(5);
            }
            Arrow[3].SetActive(true);
        }
    }
    /// <summary>
    /// n is the fly's index in Flies. FliesCount counts down from Flies.Length, and at 0 the
    /// scanner becomes draggable again for StartScan's second branch.
    /// </summary>
    public void BurstFlies(int n)
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(8);
            TopPanel.instance.PlaySound2(9);
        }

        Arrow[3].SetActive(false);
        Flies[n].EnableDrag(false);
        Flies[n].Popup(1,0,0.3f);
        FliesCount--;
        if (FliesCount <= 0)
        {
            if (TopPanel.instance != null)
            {
                TopPanel.instance.StopAllSounds();
            }
            Scanner.EnableDrag(true);
            Arrow[2].SetActive(true);
        }
    }
    /// <summary>
    /// Saves the parent and sibling index before moving under OuterParent, so ResetParent can
    /// restore both the place and the UI draw order that the sibling index sets.
    /// </summary>
    void SwitchParent()
    {
        TempIndex = CurDragObj.transform.GetSiblingIndex();
        TempParent = CurDragObj.transform.parent;
        CurDragObj.transform.SetParent(OuterParent.transform);
    }
    void ResetParent()
    {
        CurDragObj.transform.SetParent(TempParent);
        CurDragObj.transform.SetSiblingIndex(TempIndex);
    }
    /// <summary>
    /// Opens tool set 1 for step 9, with ShovelCount 0 so the first ID 9 drop digs Mud1.
    /// </summary>
    void StartPlanting()
    {
        ToolSet[0].SetActive(false);
        ToolSet[1].SetActive(true);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(1);
        }
        ToolsPanel.MoveToSpring(ToolsPanelPos[0], ToolsPanelPos[1], 1f);
        ShovelCount = 0;
        StepCount = 9;
        Invoke("ShowHandGuide", 1f);
    }
    /// <summary>
    /// Locks Tools3[1], opens the cut popup and slides in Tools[11] for step 11.
    /// </summary>
    public void OpenCutPopup()
    {
        Tools3[1].EnableDrag(false);             
        CutPopup.Popup(0, 1, 0.75f);
        CloseToolsPanel();
        StepCount = 11;
        ShowNextTool();
    }
    /// <summary>
    /// Shows the second intro popup; its button appears through ShowProceedBtn2 with the same
    /// timing as ShowProceedBtn.
    /// </summary>
    void StartGrassCleaning()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayClickSnd();
        }
        Popup2.Popup(0, 1, 0.75f);
        StartCoroutine(ShowProceedBtn2());
    }
    IEnumerator ShowProceedBtn2()
    {
        yield return new WaitForSeconds(0.7f);
        PopupBtn2.Popup(0, 1, 0.5f);
        yield return new WaitForSeconds(0.5f);
        PopupBtn2.GetComponent<Animator>().enabled = true;
    }
    /// <summary>
    /// Closes that popup, opens MagicPopup and tool set 3, and starts step 13.
    /// </summary>
    public void ProceedGrass()
    {
        Popup2.Popup(1, 0, 0.5f);
        MagicPopup.Popup(0, 1, 0.75f);
        ToolSet[2].SetActive(false);
        ToolSet[3].SetActive(true);
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlaySound(1);
        }
        ToolsPanel.MoveToSpring(ToolsPanelPos[0], ToolsPanelPos[1], 1f);
        StepCount = 13;
        Invoke("ShowHandGuide",1f);
    }
    void LevelEnd()
    {
        // Slides EndPanel to EndPanelPos once every bush in step 19 is treated.
        EndPanel.MoveToSpring(EndPanel, EndPanelPos, 1f);
    }
    /// <summary>
    /// Timer loop sound. Plantready, Plant2ready and Plant3ready stop it with StopAllSounds.
    /// </summary>
    void TimerSound()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayLoop(1);
        }
    }
    /// <summary>
    /// Loop sound for the glue and drop animations. StopGlue and StopDropAnimation stop it.
    /// </summary>
    void WaterSound()
    {
        if (TopPanel.instance != null)
        {
            TopPanel.instance.PlayLoop(3);
        }
    }
}
