/*
 * Drives the game scripts through Example.Play, as lines of program input would, and checks
 * positions, tools, repairs, fuel, the progress bar, debug logging and scene changes. xUnit
 * creates a new GameTests for each test, so the constructor's BuildGameScene gives each test a
 * fresh scene, frame count and input. Expected values come from counting frames: each frame is 0.1
 * s, and a button word acts only in the first frame of its line.
 */
using System;
using System.IO;
using Sandbox.JALDEZA;
using SandBox.SN;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's scene is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through the stand-in's frame, as the program does. In
/// GameScene the hammer lies at -30 degrees and its part stands at -60, the fuel leak at -90, the
/// screwdriver at 30 and the ladder at 150; each frame at full Horizontal turns 10 degrees.
/// </summary>
public class GameTests
{
    private readonly PlayerController player;
    private readonly Rocket rocket;
    private readonly RepairObjectHammer hammerPart;
    private readonly GameSystem gameSystem;

    public GameTests()
    {
        Example.BuildGameScene();
        player = Object.FindObjectOfType<PlayerController>();
        rocket = Object.FindObjectOfType<Rocket>();
        hammerPart = Object.FindObjectOfType<RepairObjectHammer>();
        gameSystem = Object.FindObjectOfType<GameSystem>();
    }

    /// <summary>
    /// The first active object tagged ProgressBarFull, looked up again on each read.
    /// </summary>
    private static Image Bar => GameObject.FindGameObjectWithTag("ProgressBarFull").GetComponent<Image>();

    /// <summary>
    /// Runs one line with Console.Out sent to a buffer and returns what was written; the finally
    /// puts the console back even when Play throws.
    /// </summary>
    private static string Logged(string line)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Example.Play(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Takes the hammer and stands at its part, touching it.</summary>
    private static void BringHammerToItsPart()
    {
        // Three frames reach the hammer at -30, Jump picks it up, three more reach its part at
        // -60, and the empty line plays one frame with no axis held: 8 frames in all, 0.8 s.
        Example.Play("3 Horizontal=1");
        Example.Play("Jump");
        Example.Play("3 Horizontal=1");
        Example.Play("");
    }

    [Fact]
    public void WalkingTurnsAroundTheHullAtTheDecksHeight()
    {
        Example.Play("3 Horizontal=1");

        Assert.Equal(-30, player.transform.eulerAngles.y);
        // -5 and 8.660 are 10·sin(-30°) and 10·cos(-30°); the mesh faces 90 degrees further round
        // than the heading.
        Assert.Equal(-5, player.transform.position.x, 3);
        Assert.Equal(1, player.transform.position.y);
        Assert.Equal(8.660, player.transform.position.z, 3);
        Assert.Equal(-120, player.playerMesh.transform.eulerAngles.y);
    }

    [Fact]
    public void ClimbingEasesToTheDeckAboveWithoutWalking()
    {
        // Fifteen frames at Horizontal=-1 turn to 150, the ladder; one Vertical frame starts the
        // climb, and the three walking frames after it leave the angle at 150 while the height is
        // between the decks.
        Example.Play("15 Horizontal=-1");
        Example.Play("Vertical=1");
        Example.Play("3 Horizontal=1");

        Assert.Equal(150, player.transform.eulerAngles.y);
        Assert.InRange(player.transform.position.y, 1.5f, 10.5f);
        Example.Play("5");
        Assert.Equal(11, player.transform.position.y);
    }

    [Fact]
    public void ClimbIsCappedAtLayerCountAndGoesDownToTheLaddersDeck()
    {
        // With layerCount 0 no climb happens; with 3 the climb ends one deck up at 11, and
        // Vertical=-1 brings the player back to 1.
        Example.Play("15 Horizontal=-1");
        rocket.layerCount = 0;
        Example.Play("10 Vertical=1");
        Assert.Equal(1, player.transform.position.y);

        rocket.layerCount = 3;
        Example.Play("10 Vertical=1");
        Assert.Equal(11, player.transform.position.y);
        Example.Play("10 Vertical=-1");
        Assert.Equal(1, player.transform.position.y);
    }

    [Fact]
    public void JumpPicksUpTheToolBeingTouched()
    {
        Example.Play("3 Horizontal=1");
        Example.Play("Jump");
        Example.Play("3 Horizontal=1");

        BaseTool hammer = Object.FindObjectOfType<ToolHammer>();
        Assert.Same(hammer, player.equippedTool);
        Assert.True(hammer.equipped);
        Assert.True(hammer.transform.position.Equals(player.weaponSocket.transform.position));
    }

    [Fact]
    public void JumpSwapsWithAToolTouchedAndDropsWithNothingTouched()
    {
        BaseTool hammer = Object.FindObjectOfType<ToolHammer>();
        BaseTool screwdriver = Object.FindObjectOfType<ToolScrewdriver>();
        Example.Play("3 Horizontal=1");
        Example.Play("Jump");
        // -30 + 60 = 30, the screwdriver; the swap drops the hammer 0.5 below the player with no
        // parent.
        Example.Play("6 Horizontal=-1");
        Example.Play("Jump");

        Assert.Same(screwdriver, player.equippedTool);
        Assert.False(hammer.equipped);
        Assert.Null(hammer.transform.parent);
        Assert.True(hammer.transform.position.Equals(player.transform.position - new Vector3(0, .5f, 0)));

        // Three frames back to 0, where nothing lies, so Jump only drops.
        Example.Play("3 Horizontal=1");
        Example.Play("Jump");
        Assert.Null(player.equippedTool);
        Assert.False(screwdriver.equipped);
        Assert.Null(screwdriver.transform.parent);
    }

    [Fact]
    public void TheRightToolRepairsABrokenPartAndGameSystemRecordsIt()
    {
        BringHammerToItsPart();
        // Fifty more frames bring the time to 5.8 s, past the hammer part's timeTillBroken of 5,
        // so it is broken.
        Example.Play("50");
        Assert.False(hammerPart.isRepaired());

        Example.Play("Repair");
        // The Repair frame plus 10 more make 1.1 s of the 2 s repair, so the bar is about half
        // full; the next 10 frames pass 2 s.
        Example.Play("10");
        Assert.Equal(1, Bar.color.a);
        Assert.InRange(Bar.fillAmount, .3f, .7f);
        Assert.Empty(gameSystem.repairedObjects);

        Example.Play("10");
        Assert.True(hammerPart.isRepaired());
        Assert.True(hammerPart.goFixed.activeSelf);
        Assert.Equal(1, Bar.fillAmount);
        Assert.Equal(new BaseRepairObject[] { hammerPart }, gameSystem.repairedObjects);
    }

    [Fact]
    public void AToolLyingInThePartDoesNotStopTheRepair()
    {
        // With a Rigidbody the dropped screwdriver touches the part's trigger too.
        Object.FindObjectOfType<ToolScrewdriver>().gameObject.AddComponent<Rigidbody>();
        // Takes the screwdriver at 30, drops it at the part at -60, fetches the hammer from -30
        // and brings it back to -60.
        Example.Play("3 Horizontal=-1");
        Example.Play("Jump");
        Example.Play("9 Horizontal=1");
        Example.Play("Jump");
        Example.Play("3 Horizontal=-1");
        Example.Play("Jump");
        Example.Play("3 Horizontal=1");
        Example.Play("50");
        Example.Play("Repair");
        // Exactly one entry is expected, so the screwdriver's own contact with the part must add
        // no record.
        Example.Play("30");

        Assert.True(hammerPart.isRepaired());
        Assert.Equal(new BaseRepairObject[] { hammerPart }, gameSystem.repairedObjects);
    }

    [Fact]
    public void TheWrongToolStartsNothingAndShowsTheOutline()
    {
        Example.Play("3 Horizontal=-1");
        Example.Play("Jump");
        Example.Play("9 Horizontal=1");
        Example.Play("");
        Example.Play("Repair");
        Example.Play("30");

        Assert.False(hammerPart.isBeingRepaired);
        Assert.True(hammerPart.meshOutline.activeSelf);
        Assert.Empty(gameSystem.repairedObjects);
    }

    [Fact]
    public void RepairAgainMidwayStops()
    {
        BringHammerToItsPart();
        Example.Play("50");
        Example.Play("Repair");
        // The second Repair comes six frames, 0.6 s, into the 2 s repair.
        Example.Play("5");
        Example.Play("Repair");
        Example.Play("30");

        Assert.False(hammerPart.isBeingRepaired);
        Assert.Empty(gameSystem.repairedObjects);
    }

    [Fact]
    public void HardBlockerBlocksRepairs()
    {
        player.isHardBlocker = true;
        BringHammerToItsPart();
        Example.Play("Repair");
        Example.Play("30");

        Assert.False(hammerPart.isBeingRepaired);
        Assert.Empty(gameSystem.repairedObjects);
    }

    [Fact]
    public void PartsBreakAfterTimeTillBrokenButNotWhileBeingRepaired()
    {
        // 40 frames are 4.0 s, inside timeTillBroken 5; 20 more reach 6.0 s.
        Example.Play("40");
        Assert.True(hammerPart.isRepaired());
        Example.Play("20");
        Assert.False(hammerPart.isRepaired());
        Assert.True(hammerPart.goBroken.activeSelf);
        Assert.False(hammerPart.goFixed.activeSelf);

        Example.BuildGameScene();
        BaseRepairObject worked = Object.FindObjectOfType<RepairObjectHammer>();
        BringHammerToItsPart();
        // With 100 left, the repair requested at 0.9 s is still running at 6.9 s, and the part has
        // not broken in that time.
        worked.repairTimeLeft = 100;
        Example.Play("Repair");
        Example.Play("60");
        Assert.True(worked.isBeingRepaired);
        Assert.True(worked.isRepaired());
    }

    [Fact]
    public void TheLeakDrainsAndAnyToolPumpsTheTankExactlyFull()
    {
        RepairObjectFuel leak = Object.FindObjectOfType<RepairObjectFuel>();
        // At -30 the tank is still full; after Jump and six more frames at -90, the leak, whose
        // timeTillBroken is 3, is broken by 5.0 s.
        Example.Play("3 Horizontal=1");
        Assert.Equal(rocket.maxFuel, rocket.actFuel);
        Example.Play("Jump");
        Example.Play("6 Horizontal=1");
        Example.Play("40");
        Assert.False(leak.isRepaired());
        Assert.True(rocket.actFuel < rocket.maxFuel);

        Example.Play("Repair");
        Example.Play("30");
        Assert.True(leak.isRepaired());
        Assert.False(leak.isBeingRepaired);
        Assert.Equal(rocket.maxFuel, rocket.actFuel);
        Assert.Equal(1, Bar.fillAmount);
    }

    [Fact]
    public void TheLeakStopsAtZeroAndEmptyHandsCannotPump()
    {
        RepairObjectFuel leak = Object.FindObjectOfType<RepairObjectFuel>();
        // Nine frames to -90 with no tool; with only 0.2 left, the drain over 30 frames, to 3.9 s,
        // must stop at exactly 0.
        Example.Play("9 Horizontal=1");
        rocket.actFuel = .2f;
        Example.Play("30");
        Example.Play("Repair");
        Example.Play("10");

        Assert.False(leak.isRepaired());
        Assert.False(leak.isBeingRepaired);
        Assert.Equal(0, rocket.actFuel);
    }

    [Fact]
    public void GetLayerGivesThePartsDeck()
    {
        // One frame, so each part has had Start before GetLayer is called; the screwdriver part is
        // the only one placed on deck 1.
        Example.Play("");

        Assert.Equal(0, hammerPart.GetLayer());
        Assert.Equal(1, Object.FindObjectOfType<RepairObjectScrewdriver>().GetLayer());
    }

    [Fact]
    public void DebugSwitchesLogUpdatesAndTriggerContacts()
    {
        BringHammerToItsPart();
        string quiet = Logged("");
        // Switches named in a line are set before its frame runs, so that same frame is logged.
        string log = Logged("DebugModeUpdate=1 DebugModeCollission=1");

        Assert.DoesNotContain("update", quiet);
        Assert.DoesNotContain("collides", quiet);
        Assert.Contains("update SandBox.SN.RepairObjectHammer", log);
        Assert.Contains("SandBox.SN.RepairObjectHammer " + hammerPart.GetInstanceID() + " collides", log);
    }

    [Fact]
    public void DebugModeClearsKeepsAndRestoresTheSwitchesSetBeforePlay()
    {
        DebugSN debug = Object.FindObjectOfType<DebugSN>();
        debug.DebugModeCollission = true;
        Example.Play("");
        Assert.True(debug.DebugModeCollission);

        Example.Play("DebugMode=0");
        Assert.False(debug.DebugModeCollission);
        Assert.False(debug.DebugModeUpdate);
        Example.Play("DebugMode=1");
        Assert.True(debug.DebugModeCollission);
        Assert.False(debug.DebugModeUpdate);
    }

    [Fact]
    public void DissolveMaterialFollowsTheCamera()
    {
        Example.Play("3 Horizontal=1");

        MeshDisolveEffect effect = Object.FindObjectOfType<MeshDisolveEffect>();
        Vector3 handed = effect.disolveMaterial.GetVector(Shader.PropertyToID("_CameraPosition"));
        // The camera is a child 2 above the player, so its x matches the player's -5 at -30.
        Assert.True(handed.Equals(effect.transform.position));
        Assert.Equal(-5, handed.x, 3);
    }

    [Fact]
    public void TutorialFadesInAndAnyKeyOpensTheMenu()
    {
        Example.BuildTutorialScene();
        Image screen = Object.FindObjectOfType<FadeSystem>().fadeImage;
        // After one frame the image is still opaque; five more frames (0.6 s) put it part way; at
        // 1.6 s, past fadeTime 1, it is clear.
        Example.Play("");
        Assert.Equal(1, screen.color.a);
        Example.Play("5");
        Assert.InRange(screen.color.a, .1f, .9f);
        Example.Play("10");
        Assert.Equal(0, screen.color.a);
        Assert.Equal("TutorialScene", Engine.activeScene);

        // x is neither a number nor a known pair, so Play presses it as a button.
        Example.Play("x");
        Assert.Equal("MenuScene", Engine.activeScene);
    }
}
