// The start: does the part of the Unity engine and of the scene files. It builds GameScene or
// TutorialScene in code, then plays typed input through the stand-in's frame, one line at a time.
using System;
using System.Globalization;
using System.Linq;
using Sandbox.JALDEZA;
using SandBox.SN;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// Seconds handed to each Engine.Frame; the status time is frameCount times this, so 15 frames
    /// show t=1.5.
    /// </summary>
    public const float frameTime = 0.1f;

    private static int frameCount;
    /// <summary>
    /// Builds the status line for the scene built last; Play invokes it, so calling Play before any
    /// Build throws NullReferenceException on the null delegate.
    /// </summary>
    private static Func<string> status;

    public static void Main(string[] args)
    {
        // Only a first argument of exactly TutorialScene picks the tutorial; no argument or any
        // other text builds GameScene.
        if (args.Length > 0 && args[0] == "TutorialScene")
        {
            BuildTutorialScene();
        }
        else
        {
            BuildGameScene();
        }
        string line;
        // ReadLine gives null at end of input, which ends the loop; every line, an empty one
        // included, plays its frames and prints one status line.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Play(line));
        }
    }

    /// <summary>
    /// An optional frame count, then words: Horizontal=V and Vertical=V hold those axes, the DebugSN
    /// switches are set as in the inspector, any other word is a button pressed in the first frame.
    /// </summary>
    public static string Play(string line)
    {
        // Axes last only for this line's frames, so a later line without Horizontal stands still;
        // buttons need no clearing here because Engine.Frame clears them at the end of each frame.
        Input.axes.Clear();
        int frames = 1;
        // Looked up on every call; TutorialScene has none, so the implicit bool checks below are
        // false and DebugMode words fall through to buttons.
        DebugSN debug = Object.FindObjectOfType<DebugSN>();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = word.Split('=');
            float value = 0;
            // A pair whose value does not parse, such as Horizontal=x, leaves isValue false and
            // ends up as a button named Horizontal=x.
            bool isValue = pair.Length == 2 && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            // Whole numbers are tested first and the last one wins, so "3 Horizontal=1 5" plays 5
            // frames; a switch counts as on for any value but 0, so DebugMode=0.5 turns it on.
            if (int.TryParse(word, out int count)) frames = count;
            else if (isValue && (pair[0] == "Horizontal" || pair[0] == "Vertical")) Input.axes[pair[0]] = value;
            else if (isValue && debug && pair[0] == "DebugMode") debug.DebugMode = value != 0;
            else if (isValue && debug && pair[0] == "DebugModeUpdate") debug.DebugModeUpdate = value != 0;
            else if (isValue && debug && pair[0] == "DebugModeCollission") debug.DebugModeCollission = value != 0;
            else Input.buttonsDown.Add(word);
        }
        // A count of 0 or below plays no frame, but the status is still built and returned.
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(frameTime);
            frameCount++;
        }
        return status();
    }

    public static void BuildGameScene()
    {
        NewScene("GameScene");
        DebugSN debug = new GameObject("DebugSN").AddComponent<DebugSN>();
        GameSystem gameSystem = new GameObject("GameSystem").AddComponent<GameSystem>();
        Rocket rocket = new GameObject("Rocket").AddComponent<Rocket>();
        // Both bars start white with alpha 0 and carry their name as tag; only the full bar's
        // Image is kept, for the status line.
        ProgressBar("ProgressBackground");
        Image bar = ProgressBar("ProgressBarFull");

        GameObject playerObject = new GameObject("Player");
        playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<Collider>();
        // AddComponent has already sent Awake by the time rocket, db and the children are assigned
        // below; Start, sent in the first frame, is the first message to see them.
        PlayerController player = playerObject.AddComponent<PlayerController>();
        player.rocket = rocket;
        player.db = debug;
        player.isInputActive = true;
        player.playerMesh = Child("PlayerMesh", playerObject, new Vector3(0, 0, 0));
        player.weaponSocket = Child("WeaponSocket", playerObject, new Vector3(0, .5f, 0));
        player.particles = Child("Particles", playerObject, new Vector3(0, 0, 0));
        player.particles.SetActive(false);

        // The camera follows the player, 2 above it.
        MeshDisolveEffect effect = Child("Camera", playerObject, new Vector3(0, 2, 0)).AddComponent<MeshDisolveEffect>();
        // The material holds the _CameraPosition vector the status reads; until something sets it,
        // GetVector gives (0, 0, 0).
        effect.disolveMaterial = new Material();

        // The tests' frame counts depend on these angles and decks; the last two numbers of each
        // Part are its repairTime and timeTillBroken.
        Tool<ToolHammer>(rocket, debug, -30);
        Tool<ToolScrewdriver>(rocket, debug, 30);
        Tool<ToolTube>(rocket, debug, 60);
        Part<RepairObjectHammer>(rocket, debug, gameSystem, -60, 0, 2, 5);
        Part<RepairObjectTube>(rocket, debug, gameSystem, 90, 0, 3, 8);
        Part<RepairObjectScrewdriver>(rocket, debug, gameSystem, 120, 1, 2, 6);
        Part<RepairObjectFuel>(rocket, debug, gameSystem, -90, 0, 1, 3);

        // The ladder stands on deck 0; its climbing zone reaches up to deck 1.
        GameObject ladder = new GameObject("Ladder");
        ladder.transform.position = OnHull(rocket, 150, 0);
        ladder.AddComponent<Ladder>();
        // Centred 5 above the ladder with height 12, the box spans from 1 below to 11 above the
        // ladder's base, since Overlap compares half sizes.
        Child("LadderZone", ladder, new Vector3(0, 5, 0)).AddComponent<Collider>().size = new Vector3(1, 12, 1);

        status = () =>
        {
            Transform p = player.transform;
            string tool = player.equippedTool ? player.equippedTool.GetType().Name : "none";
            string parts = string.Join(" | ", Engine.objects.Select(go => go.GetComponent<BaseRepairObject>()).Where(part => part != null)
                .Select(part => $"{part.GetType().Name} {(part.isRepaired() ? "fixed" : "broken")} deck={part.GetLayer()} outline={Bit(part.meshOutline.activeSelf)}"));
            string repaired = string.Join(",", gameSystem.repairedObjects.Select(part => part.GetType().Name));
            Vector3 camera = effect.disolveMaterial.GetVector(Shader.PropertyToID("_CameraPosition"));
            // Deck is the height above firstLayerHeight divided by layerHeight and cut toward
            // zero: one layerHeight up gives 1, and a point just below firstLayerHeight still
            // gives 0.
            return FormattableString.Invariant($"t={frameCount * frameTime:F1} angle={p.eulerAngles.y:F0} pos={p.position} deck={(int)((p.position.y - rocket.firstLayerHeight) / rocket.layerHeight)} tool={tool} | {parts} | bar a={bar.color.a:F0} fill={bar.fillAmount:F2} | fuel={rocket.actFuel:F2} | repaired={repaired} | camera={camera} | debug={Bit(debug.DebugMode)}/{Bit(debug.DebugModeUpdate)}/{Bit(debug.DebugModeCollission)}");
        };
    }

    public static void BuildTutorialScene()
    {
        NewScene("TutorialScene");
        GameObject fadeObject = new GameObject("FadeSystem");
        Image screen = fadeObject.AddComponent<Image>();
        screen.color = new Color(0, 0, 0, 1);
        FadeSystem fade = fadeObject.AddComponent<FadeSystem>();
        fade.fadeImage = screen;
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("TutorialSystem").AddComponent<TutorialSystem>();
        status = () => FormattableString.Invariant($"t={frameCount * frameTime:F1} fade={screen.color.a:F2} scene={Engine.activeScene}");
    }

    private static void NewScene(string sceneName)
    {
        // LoadScene empties Engine's objects, coroutines and contacts; Input is static and not
        // part of the scene, so it is cleared here so that a second Build starts with no input and
        // t=0.
        SceneManager.LoadScene(sceneName);
        Input.axes.Clear();
        Input.buttonsDown.Clear();
        frameCount = 0;
    }

    private static int Bit(bool value) => value ? 1 : 0;

    private static Vector3 OnHull(Rocket rocket, float angle, int deck)
    {
        // Angle 0 points along +z and 90 along +x: -30 gives x = -radius/2 and z ≈ 0.866·radius,
        // and deck 1 sits one layerHeight above firstLayerHeight.
        double a = angle * Math.PI / 180;
        return new Vector3((float)(rocket.radius * Math.Sin(a)), deck * rocket.layerHeight + rocket.firstLayerHeight, (float)(rocket.radius * Math.Cos(a)));
    }

    private static GameObject Child(string name, GameObject parent, Vector3 offset)
    {
        GameObject child = new GameObject(name);
        // Setting the parent first makes the following position a world position, stored as the
        // offset from the parent, so the child then moves with it.
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position + offset;
        return child;
    }

    private static Image ProgressBar(string tag)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        Image image = go.AddComponent<Image>();
        image.color = new Color(1, 1, 1, 0);
        return image;
    }

    private static void Tool<T>(Rocket rocket, DebugSN debug, float angle) where T : BaseTool, new()
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = OnHull(rocket, angle, 0);
        go.AddComponent<Collider>();
        go.AddComponent<T>().db = debug;
    }

    private static void Part<T>(Rocket rocket, DebugSN debug, GameSystem gameSystem, float angle, int deck, float repairTime, float timeTillBroken) where T : BaseRepairObject, new()
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = OnHull(rocket, angle, deck);
        go.AddComponent<Collider>();
        T part = go.AddComponent<T>();
        part.db = debug;
        part.gameSystem = gameSystem;
        part.repairTime = part.repairTimeLeft = repairTime;
        part.timeTillBroken = timeTillBroken;
        part.goFixed = Child("Fixed", go, new Vector3(0, 0, 0));
        part.goBroken = Child("Broken", go, new Vector3(0, 0, 0));
        part.meshOutline = Child("Outline", go, new Vector3(0, 0, 0));
    }
}
