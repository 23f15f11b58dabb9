// The start: the engine's part, and no more. In Unity the engine loads the scenes, sets each component's
// serialized fields and turns touches and joypad presses into input; here the scenes are built in code,
// the fields set through reflection, and each typed command on standard input is followed by one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

public static class Launcher
{
    /// <summary>Arguments: the folder used as Application.persistentDataPath ("save"), and the XR device
    /// the phone starts in ("cardboard" or "daydream"; none by default).</summary>
    public static void Main(string[] args)
    {
        // Without arguments the save folder is "save" and no XR device is loaded. The menu is
        // built and started before the first command is read.
        Launch(args.Length > 0 ? args[0] : "save", args.Length > 1 ? args[1] : "");
        string line;
        // Reading stops when the game sets Application.isQuitting or when standard input closes
        // and ReadLine returns null, so a piped script of commands ends after its last line.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Launch(string dataPath, string device = "")
    {
        // This is set before any scene is built. PlayerPrefsWayOut takes its save file from this
        // path and reads the file again whenever the path differs from the one it last loaded.
        Application.persistentDataPath = dataPath;
        // An empty device name leaves XR as it is, so the phone starts outside VR.
        if (device != "")
        {
            XRSettings.LoadDeviceByName(device);
            XRSettings.enabled = true;
        }
        // Facility and LiftRoom share one builder for the level base. Every name in
        // GlobalVariables.GameLevels gets the content builder, so each of those names builds the
        // same box and base.
        SceneManager.Register(GlobalVariables.Scene_Home, Home);
        SceneManager.Register("Facility", Level);
        SceneManager.Register("LiftRoom", Level);
        foreach (string content in Enum.GetNames(typeof(GlobalVariables.GameLevels)))
        {
            SceneManager.Register(content, Content);
        }
        // LoadScene only queues the name. The first frame builds the Home objects at its end, and
        // the second runs their Awake, OnEnable and Start.
        SceneManager.LoadScene(GlobalVariables.Scene_Home);
        Engine.RunFrame();
        Engine.RunFrame();
    }

    /// <summary>One typed command, then one frame ("wait" runs that much game time).</summary>
    public static void Run(string line)
    {
        // Runs of spaces count as one separator, so "  click   Exit" gives two words. A blank line
        // does nothing and runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "click":
                    // This submits to the named object only while an EventSystem exists and is
                    // enabled. Otherwise the command does nothing, though a frame still runs.
                    if (EventSystem.current != null && EventSystem.current.enabled)
                        ExecuteEvents.Execute(Find(words[1]), new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                    break;
                case "point":
                    // With a name, the pointer rests on that object's Button; with no name, it
                    // leaves every button. Whichever of the menu and the level controller exists
                    // is told.
                    Button button = words.Length > 1 ? Find(words[1]).GetComponent<Button>() : null;
                    MenuControl menu = Component<MenuControl>();
                    GameControl game = Component<GameControl>();
                    if (menu != null) { if (button != null) menu.SelectedButton(button); else menu.DeselectButton(); }
                    if (game != null) { if (button != null) game.SelectedButton(button); else game.DeselectButton(); }
                    break;
                case "press":
                case "release":
                    // The named button stays held or released until another press or release
                    // command for it. A missing name throws IndexOutOfRangeException, which is
                    // reported below.
                    Input.SetButton(words[1], words[0] == "press");
                    break;
                case "axis":
                    // The axis name may contain spaces: all words between the command and the last
                    // word are joined. So "axis Mouse X 0.5" sets axis "Mouse X" to 0.5.
                    Input.SetAxis(string.Join(" ", words.Skip(1).SkipLast(1)), Number(words[words.Length - 1]));
                    break;
                case "touch":
                    Input.touchCount = int.Parse(words[1]);
                    break;
                case "key":
                    // This only releases the key. An unknown KeyCode name makes Enum.Parse throw
                    // ArgumentException, which is reported below.
                    Input.ReleaseKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "app":
                    // RunFrame clears this flag at the end of every frame, so the app button reads
                    // as released during exactly the frame that follows.
                    GvrControllerInput.AppButtonUp = true;
                    break;
                case "gyro":
                    // The three numbers are degrees, used as Euler angles about x, y and z.
                    Input.gyro.attitude = Quaternion.Euler(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "hit":
                    // OnCollisionEnter goes to every component of the named object, with a
                    // Collision made from Vector3.up times the given number.
                    Find(words[1]).SendMessage("OnCollisionEnter", new Collision(Vector3.up * Number(words[2])));
                    break;
                case "end":
                    // The level ends through the first GameControl found. When none is loaded, the
                    // null reference is reported below.
                    Component<GameControl>().EndOfTheGame();
                    break;
                case "wait":
                    // The seconds are rounded to whole frames, and all but the last run here; the
                    // last is the frame every command runs at the end. "wait 1" at 1/60 s a frame
                    // gives 60 frames, so 59 run here plus 1. A value under half a frame rounds to
                    // 0, so only that final frame runs.
                    for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 1 && !Application.isQuitting; frames--)
                        Engine.RunFrame();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    // An unknown command runs no frame.
                    Console.WriteLine("Unknown command: " + line);
                    return;
            }
        }
        catch (Exception error) when (error is NullReferenceException || error is IndexOutOfRangeException || error is FormatException || error is ArgumentException)
        {
            Console.WriteLine("Can't do '" + line + "': no such object or value");
            return;
        }
        // This call is outside the try, so an exception from the frame itself is not reported as a
        // bad command.
        Engine.RunFrame();
    }

    /// <summary>
    /// Returns the first live object with exactly that name, in creation order, or null. Callers
    /// then throw a NullReferenceException, which Run reports.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.Find(name);
    }

    static T Component<T>()
    {
        // Searches every live object, inactive ones included, in creation order. It returns the
        // first component of type T, or null when no object has one.
        return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string Show(Vector3 v)
    {
        // At most two decimals, with trailing zeros dropped, e.g. (1, 0.5, 3).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }

    static void Show()
    {
        // Prints one line for each object active in the hierarchy. Each line has the name, world
        // position and Euler angles, then the label text in quotes if the object has a
        // TextMeshProUGUI, then "locked" if its button is not interactable.
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            TextMeshProUGUI label = o.GetComponent<TextMeshProUGUI>();
            Button button = o.GetComponent<Button>();
            Console.WriteLine(o.name + " " + Show(o.transform.position) + " " + Show(o.transform.eulerAngles)
                + (label != null ? " \"" + label.text + "\"" : "") + (button != null && !button.interactable ? " locked" : ""));
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        // The new object is already in the engine's list, so Find and Show see it at once. The
        // parent is set before SetActive, so activeInHierarchy already includes the parent.
        if (parent != null) made.transform.SetParent(parent.transform);
        made.SetActive(active);
        return made;
    }

    static T Add<T>(GameObject target) where T : Component, new()
    {
        return target.AddComponent<T>();
    }

    /// <summary>Sets serialized fields, private ones too, as Unity's scene loader does.</summary>
    static void Set(object target, params (string, object)[] fields)
    {
        // The field is looked up by exact name on the runtime type. A misspelt name gives null,
        // and SetValue then throws NullReferenceException. A value of the wrong type throws
        // ArgumentException. Private fields declared in a base class are not found.
        foreach ((string field, object value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Button MakeButton(string name, GameObject parent, Action onClick, bool interactable = true)
    {
        Button button = Add<Button>(Make(name, parent));
        button.interactable = interactable;
        button.onClick.AddListener(onClick);
        return button;
    }

    static TextMeshProUGUI Label(string name, GameObject parent = null)
    {
        return Add<TextMeshProUGUI>(Make(name, parent));
    }

    static ScreenFade Fade()
    {
        // CanvasGroup goes on first because ScreenFade gets it with GetComponent when it fades.
        // AddComponent here does not add the components that a RequireComponent attribute names.
        GameObject fade = Make("Fade");
        Add<CanvasGroup>(fade);
        return Add<ScreenFade>(fade);
    }

    static void Home()
    {
        Add<Camera>(Make("Main Camera")).gameObject.tag = "MainCamera";
        Add<EventSystem>(Make("EventSystem"));
        ScreenFade screenFade = Fade();
        // A world-space canvas 3 units ahead of the origin. Every menu button is under its
        // CanvasUI child, so Show reports each button at (0, 0, 3).
        Canvas canvas = Add<Canvas>(Make("Canvas"));
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.transform.position = new Vector3(0f, 0f, 3f);
        GameObject ui = Make("CanvasUI", canvas.gameObject);
        CanvasGroup canvasUI = Add<CanvasGroup>(ui);
        GvrPointerInputModule gvrInput = Add<GvrPointerInputModule>(Make("GvrInput"));
        GvrPointerGraphicRaycaster gvrPointer = Add<GvrPointerGraphicRaycaster>(Make("GvrPointer"));
        GvrReticlePointer gvrReticle = Add<GvrReticlePointer>(Make("GvrReticle"));

        GameObject menuObject = Make("Menu");
        MenuControl menu = Add<MenuControl>(menuObject);
        GameCentre_Menu games = Add<GameCentre_Menu>(menuObject);
        Button checkpoint = MakeButton("Continue", ui, menu.PlayGame_Checkpoint);
        MakeButton("Level0", ui, () => menu.PlayGame_Level(0));
        // Levels 1 and 2 start locked, and they make up the levelSelectionButtons array set below.
        // Level0 is interactable and is not in that array.
        Button level1 = MakeButton("Level1", ui, () => menu.PlayGame_Level(1), false);
        Button level2 = MakeButton("Level2", ui, () => menu.PlayGame_Level(2), false);
        MakeButton("ChangeView", ui, menu.ChangeView_Button);
        MakeButton("Exit", ui, menu.Exit);
        GameObject login = MakeButton("Login", ui, games.Login_Button).gameObject;
        // Inactive panels stay hidden until a script shows them. HomeMessageBuy is the only home
        // message that starts visible.
        GameObject gamesPanel = Make("GamesPanel", ui, false);
        MakeButton("Leaderboard", gamesPanel, games.ShowLeaderboard_Button);
        MakeButton("Achievements", gamesPanel, games.ShowAchievements_Button);
        GameObject buyPanel = Make("BuyGamePanel", ui, false);
        MakeButton("Buy", buyPanel, menu.OpenStore_Button);
        MakeButton("WatchAd", buyPanel, menu.OpenAd_Button);
        UnityAdsInitializer ads = Add<UnityAdsInitializer>(Make("Ads"));
        ads.menuControl = menu;
        // Set runs after every referenced object exists. Nothing reads these fields before Awake
        // on the next frame.
        Set(games, ("loginButton", login), ("buttonsPanel", gamesPanel));
        Set(menu, ("screenFade", screenFade), ("mainCanvas", canvas), ("gvrInput", gvrInput), ("gvrPointer", gvrPointer),
            ("gvrReticle", gvrReticle), ("canvasUI", canvasUI), ("buyGamePanel", buyPanel), ("gameBoughtPanel", Make("GameBoughtPanel", ui, false)),
            ("purchaseMessage", Label("PurchaseMessage", ui)), ("homeMessageBuy", Make("HomeMessageBuy", ui)),
            ("homeMessageBought", Make("HomeMessageBought", ui, false)), ("unityAds", ads), ("loadingAds", Make("LoadingAds", ui, false)),
            ("checkpointButton", checkpoint), ("levelSelectionButtons", new[] { level1, level2 }));

        GameObject joypad = Make("JoypadPanel", ui, false);
        JoypadButtonsManager manager = Add<JoypadButtonsManager>(joypad);
        MakeButton("Joypad", ui, () => joypad.SetActive(true));
        MakeButton("CloseJoypad", joypad, () => joypad.SetActive(false));
        string[] functions = { "Menu", "Laser", "Jump" };
        for (int i = 0; i < functions.Length; i++)
        {
            // Each pass gets a fresh copy. A lambda that captured i itself would see its final
            // value, 3, when clicked.
            int index = i;
            // For "Laser" this gives the fields laserButtonPressed, laserButtonAssign and
            // laserButtonName.
            string field = functions[i].ToLowerInvariant() + "Button";
            MakeButton("Assign" + functions[i], joypad, () => manager.ButtonToAssign(index));
            Set(manager, (field + "Pressed", Make(functions[i] + "Pressed", joypad, false)), (field + "Assign", Make(functions[i] + "Assign", joypad, false)),
                (field + "Name", Label(functions[i] + "Name", joypad)));
        }
    }

    /// <summary>The level base, "Facility" or "LiftRoom"; GameControl adds the level's content.</summary>
    static void Level()
    {
        Add<EventSystem>(Make("EventSystem"));
        ScreenFade screenFade = Fade();
        GvrPointerInputModule gvrInput = Add<GvrPointerInputModule>(Make("GvrInput"));
        GvrPointerGraphicRaycaster gvrPointer = Add<GvrPointerGraphicRaycaster>(Make("GvrPointer"));
        GameObject gvrReticle = Add<GvrReticlePointer>(Make("GvrReticle")).gameObject;

        GameObject player = Make("Player");
        // The player stands at (0, 1, 0). Its Head child is 0.8 above, at (0, 1.8, 0) in world
        // space, and the laser and beam move with the head.
        player.transform.position = new Vector3(0f, 1f, 0f);
        Add<Rigidbody>(player);
        PlayerControl playerControl = Add<PlayerControl>(player);
        CheckPointControl checkpoint = Add<CheckPointControl>(player);
        JoypadController joypad = Add<JoypadController>(player);
        GameObject head = Make("Head", player);
        head.tag = "MainCamera";
        head.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        Add<Camera>(head);
        GyroHead gyroHead = Add<GyroHead>(head);
        checkpoint.head = head.transform;
        joypad.playerController = playerControl;
        GameObject laser = Make("Laser", head);
        LaserControl laserControl = Add<LaserControl>(laser);
        GameObject beam = Make("Beam", laser, false);
        // The sphere sits under the inactive beam, so it is inactive in the hierarchy until
        // LaserControl shows the beam.
        Add<GrabbedShere>(Make("Sphere", beam));
        Set(laserControl, ("beam", beam));
        Set(playerControl, ("gyroHead", gyroHead), ("laserControl", laserControl));

        GameObject control = Make("GameControl");
        // PlayerControl finds this object by this tag in Awake. Awake runs only on the frame after
        // the whole scene is built, so where this object is made in the builder does not matter.
        control.tag = "GameController";
        GameControl game = Add<GameControl>(control);
        AudioSource buttonSound = Add<AudioSource>(control);
        GameCentre_InGame gameCentre = Add<GameCentre_InGame>(control);
        HelloVR_Lanvodex_Controller view = Add<HelloVR_Lanvodex_Controller>(control);
        Set(view, ("gyroHead", gyroHead));

        playerControl.vrModeMessagePanel = Make("VrModeMessagePanel");
        TextMeshProUGUI startControlLabel = Label("StartControlLabel", playerControl.vrModeMessagePanel);
        // This timer label has no parent and is always shown. The two timer labels below have
        // gameEndedPanel set to true and sit in the inactive next-level and end-of-game panels.
        Set(Add<ShowTimer>(Label("Timer").gameObject), ("gameControl", game));

        GameObject home = Make("HomePanel", null, false);
        MakeButton("Resume", home, game.PlayGame);
        MakeButton("SaveCheckPoint", home, game.SaveCheckPoint);
        MakeButton("RestartCheckpoint", home, game.RestartCheckpoint);
        MakeButton("Restart", home, game.Restart);
        MakeButton("ExitLevel", home, game.ExitLevel);
        MakeButton("QuitGame", home, game.QuitGame);
        MakeButton("ChangeView", home, view.ChangeView_Button);
        MakeButton("QuitApp", home, view.QuitApp);
        GameObject next = Make("GoNextLevelPanel", null, false);
        Set(Add<ShowTimer>(Label("NextTime", next).gameObject), ("gameEndedPanel", true), ("gameControl", game));
        MakeButton("NextLevel", next, game.GoToNextLevel);
        GameObject end = Make("EndGamePanel", null, false);
        Set(Add<ShowTimer>(Label("EndTime", end).gameObject), ("gameEndedPanel", true), ("gameControl", game));
        MakeButton("Menu", end, game.ExitLevel);

        // Unlike Home, gvrReticle is passed here as the GameObject, not the GvrReticlePointer
        // component.
        Set(game, ("screenFade", screenFade), ("homePanel", home), ("buyGamePanel", Make("BuyGamePanel", null, false)),
            ("endGamePanel", end), ("goNextLevelPanel", next), ("laserControl", laserControl), ("playerControl", playerControl),
            ("buttonSound", buttonSound), ("gameCentre", gameCentre), ("startControlLabel", startControlLabel), ("gyroHead", gyroHead),
            ("gvrInput", gvrInput), ("gvrPointer", gvrPointer), ("gvrReticle", gvrReticle));
    }

    /// <summary>The level content, "Facility_A", "Facility_B" or "LiftRoom_A".</summary>
    static void Content()
    {
        // Content makes only a box and a base, with no camera, player or controller of its own.
        GameObject box = Make("Box");
        box.transform.position = new Vector3(2f, 0.5f, 3f);
        Add<Rigidbody>(box);
        Add<KeepRigidAwake>(box);
        Add<AudioSource>(box);
        Add<CollisionSound>(box);
        Add<CheckPointControl>(box);
        // The Shadow child is 0.1 above the box centre, at (2, 0.6, 3) in world space.
        GameObject shadow = Make("Shadow", box);
        shadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
        Add<BoxShadowProjector>(shadow);

        GameObject floor = Make("Base");
        Add<MeshRenderer>(floor);
        BaseEmissive blink = Add<BaseEmissive>(floor);
        blink.startcolor = new Color(0f, 0f, 0f);
        blink.endColor = new Color(0f, 1f, 1f);
    }
}
