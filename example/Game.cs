// The start's host: does Unity's part for the game's two scenes (builds them from the project's classes,
// runs frames, turns commands into clicks, keys and mouse moves) and plays the other device.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FENROLIN.CameraControllers;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Each Run feeds one command to the scripts of the two scenes and then plays two seconds of
/// frames; both scenes are built from code, and every scene's scripts share Settings and Progress.
/// </summary>
public class Game
{
    /// <summary>
    /// Frames runs one frame for each started step of this length, so the 2 s settle time comes to
    /// about 40 frames.
    /// </summary>
    private const float FrameTime = 0.05f;
    // Longer than the slowest chain of effects: a tile slide, then the next turn's cards popping in.
    private const float SettleTime = 2f;

    /// <summary>
    /// The Launcher in the menu gets these two instances, and so do GameManager and TileManager in
    /// the room, so a value set before or during one scene, such as IsHost, is still there in the
    /// next.
    /// </summary>
    public readonly GameSettings Settings = ScriptableObject.CreateInstance<GameSettings>();
    public readonly GameProgress Progress = ScriptableObject.CreateInstance<GameProgress>();
    // Blank placeholder art, made once like assets.
    private readonly Sprite[] _forms = Blank<Sprite>("Circle", "Square", "Triangle");
    private readonly Sprite[] _formMasks = Blank<Sprite>("CircleMask", "SquareMask", "TriangleMask");
    private readonly Sprite[] _motifs = Blank<Sprite>("Dots", "Stripes", "Waves");
    private readonly Sprite[] _colors = Blank<Sprite>("Red", "Green", "Blue");
    /// <summary>
    /// Eight inactive tile objects, kept across scene loads, that TilePool receives as its tiles.
    /// </summary>
    private readonly GameObject[] _tiles;
    /// <summary>
    /// The join panel is built inactive, so open-join reaches it through this field instead of by
    /// name.
    /// </summary>
    private GameObject _panelJoin;

    public Game(bool fakeNetwork = false, bool skipTurnTools = false, PlayerRole? role = null)
    {
        // Must come before AddScene, because Reset clears the scene list; it also destroys objects
        // a previous Game kept across loads and forgets any rooms.
        Engine.Reset();
        Settings.MaxPlayersPerRoom = 2;
        Settings.MaxLevel = 6;
        Settings.Tool_FakeNetwork = fakeNetwork;
        Settings.Tool_SkipTurnTools = skipTurnTools;
        Settings.Tool_RoleForcedByGameProgress = role != null;
        // Without a forced role, MyRole stays at the first member, Observater.
        Progress.MyRole = role.GetValueOrDefault();
        // Tile prefabs are kept out of every scene.
        _tiles = Enumerable.Range(0, 8).Select(i => new GameObject("Tile" + i)).ToArray();
        foreach (GameObject tile in _tiles)
        {
            Object.DontDestroyOnLoad(tile);
            tile.SetActive(false);
        }
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Room", BuildRoom);
        // The menu always loads first, even with a fake network, because only it builds
        // AudioManager, CardPool and TilePool, and the first two keep themselves across loads.
        SceneManager.LoadScene(0);
        if (fakeNetwork)
        {
            // Set before the Room scene loads, so it is in place when that scene's scripts wake.
            Progress.IsHost = true;
            SceneManager.LoadScene("Room");
        }
    }

    /// <summary>
    /// One input event, then frames until its effects have played out; returns the log and the screen.
    /// </summary>
    public string Run(string line)
    {
        // Debug.Log writes to the console, so this redirect catches everything the scripts log
        // during the command and its frames.
        TextWriter console = Console.Out;
        StringWriter output = new();
        Console.SetOut(output);
        try
        {
            // The trimmed line is passed so that type can take its text after the first four
            // characters: "  type  AB C " trims to "type  AB C" and types "AB C".
            Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line.Trim());
            // Runs after every command, wait included, so wait 1 plays three seconds in all.
            Frames(SettleTime);
        }
        catch (Exception e)
        {
            // Methods reached by reflection wrap their exception, so the inner message is printed;
            // when Do throws, no frames are played for that command.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output + Screen();
    }

    private void Do(string[] words, string line)
    {
        // An empty line gives null, which does nothing but still lets Run play its frames; Program
        // relies on this for the first screen.
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "host": Click("Button_Host", () => Find<Launcher>().HostAJourney()); break;
            case "open-join":
                // The scene's button swaps the main menu for the join panel.
                Click("Button_OpenJoin", () =>
                {
                    GameObject.Find("Panel_MainMenu").SetActive(false);
                    _panelJoin.SetActive(true);
                });
                break;
            case "type":
                // The field's value-changed event runs the join button's check.
                Click("Input_Code", () =>
                {
                    Find<TMP_InputField>().text = line.Substring(4).Trim();
                    Find<UI_MainMenu_ValidateJoinButton>().CheckCodeValidation();
                });
                break;
            case "join": Click("Button_Join", () => Find<Launcher>().JoinAJourney()); break;
            case "volume":
                Click("Slider_Volume", () =>
                {
                    Find<Slider>().value = float.Parse(words[1]);
                    Find<AudioSettings>().SetVolume(Find<Slider>().value);
                });
                break;
            // The number first picks an object name, so card 9 or card x prints that the card
            // can't be used before int.Parse ever runs.
            case "card": Click("HandCard" + words[1], () => Find<UI_Hand>().ClickCard(int.Parse(words[1]))); break;
            case "send": Click("Button_Send", () => Find<UI_Hand>().ClickSend()); break;
            case "arrow": Click("Button_Arrow" + words[1], () => Find<ArrowManager>().ClickArrow(int.Parse(words[1]))); break;
            case "restart": Click("Button_Restart", () => Find<GameManager>().Restart()); break;
            case "leave": Click("Button_Leave", () => Find<GameManager>().LeaveRoom()); break;
            // Case is ignored; the key reads as pressed during the next frame only, since Frame
            // moves it into GetKeyDown's slot and clears it.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            case "mouse": Engine.MoveMouse(float.Parse(words[1]), float.Parse(words[2])); break;
            case "wait": Frames(float.Parse(words[1])); break;
            case "other-opens": OtherDevice.OpensRoom(words[1]); break;
            case "other-enters": OtherDevice.EntersRoom(); break;
            case "other-loads": OtherDevice.LoadsLevel(words[1]); break;
            case "other-rpc":
                // Argument types come from the GameManager method of that name: an int[] parameter
                // takes a comma list, any other one int, so for (int[], int) the words 1,2,3 4
                // give {1,2,3} and 4; an unknown name throws and Run prints an error.
                ParameterInfo[] parameters = typeof(GameManager).GetMethod(words[1]).GetParameters();
                OtherDevice.SendsRpc(words[1], parameters.Select((p, i) => p.ParameterType == typeof(int[])
                    ? words[i + 2].Split(',').Select(int.Parse).ToArray() : (object)int.Parse(words[i + 2])).ToArray());
                break;
            case "drop": OtherDevice.DropsConnection(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>
    /// Zero or a negative time runs no frame, and wait 0.5 runs about ten.
    /// </summary>
    private static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    /// <summary>
    /// A control takes input only while it is on screen, shown (a popped-out card has no size) and interactable.
    /// </summary>
    private static void Click(string name, Action onInput)
    {
        GameObject control = GameObject.Find(name);
        // A missing Image or Button passes its check, so Input_Code, which has neither, is usable
        // whenever it is found; a hand card at scale zero is refused.
        if (control != null && control.transform.localScale.x > 0 && control.GetComponent<Image>()?.enabled != false
            && control.GetComponent<Button>()?.interactable != false)
            onInput();
        else
            Console.WriteLine(name + " can't be used now");
    }

    private string Screen()
    {
        GameManager manager = Find<GameManager>();
        string screen = $"[{SceneManager.GetActiveScene().name}] ";
        if (manager == null)
        {
            string[] panels = { "Panel_MainMenu", "Panel_Host", "Panel_Join" };
            return screen + $"panels: {string.Join(", ", panels.Where(p => GameObject.Find(p) != null))} | code {Find<TMP_Text>()?.text}"
                + $" | field \"{Find<TMP_InputField>()?.text}\" | Join {OnOff("Button_Join")} | volume {Find<Slider>()?.value}\n";
        }
        Transform camera = Find<OrbitCamera>().transform;
        UI_Hand hand = Find<UI_Hand>();
        // A tile shows by the name of its instantiated copy, the arrow by the first of Arrow0 to
        // Arrow3 that is found, and the camera by its angles and its distance to CameraTarget with
        // two decimals.
        return screen + $"{manager.CurrentState}, {Progress.MyRole}, {Find<UI_JourneyLabel>().GetComponent<TMP_Text>().text}"
            + $", tile {Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name.EndsWith("(Clone)"))?.name ?? "-"}"
            + $", arrow {Enumerable.Range(0, 4).Select(d => d.ToString()).FirstOrDefault(d => GameObject.Find("Arrow" + d) != null) ?? "-"}"
            + $", win panel {(GameObject.Find("Panel_Win") != null ? "open" : "closed")}\n"
            + (hand.Show ? $"hand: {Faces(hand)}; Send {OnOff("Button_Send")}\n" : "hand hidden\n")
            + $"side: {Faces(Find<UI_SideCards>())}\n"
            + $"camera {camera.eulerAngles} at {(camera.position - GameObject.Find("CameraTarget").transform.position).magnitude:F2}\n";
    }

    private static string Faces(Component cards)
    {
        // A card not fully shown prints -, and a toggled one gets a trailing *, as in Circle+Dots*
        // | - | Square+Red.
        return string.Join(" | ", cards.GetComponentsInChildren<Card>().Select(card => (card.IsFullShow ? Face(card.ID) : "-")
            + (card.GetComponent<UI_ToggleCard>().Toggle ? "*" : "")));
    }

    public static string Face(int cardID)
    {
        CardData card = CardPool.Instance._cards[cardID];
        // Colour cards have no motif, so the colour is used; since the deck goes form by form,
        // three motifs then three colours each, ID 0 is Circle+Dots, ID 3 Circle+Red and ID 6
        // Square+Dots.
        return card.GetForm.name + "+" + (card.GetMotif ?? card.GetColor).name;
    }

    private static string OnOff(string buttonName) => GameObject.Find(buttonName)?.GetComponent<Button>().interactable == true ? "on" : "off";

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    #region Scenes

    /// <summary>
    /// Runs inside SceneManager.LoadScene before any Awake, so the fields Add sets are ready when,
    /// for example, CardPool builds its deck in Awake.
    /// </summary>
    private void BuildMenu()
    {
        GameObject main = Make("Panel_MainMenu");
        AddButton(Make("Button_Host", main));
        AddButton(Make("Button_OpenJoin", main));
        GameObject volume = Make("Slider_Volume", main);
        volume.AddComponent<Slider>();
        volume.AddComponent<AudioSettings>();
        GameObject host = Make("Panel_Host", null, false);
        GameObject code = Make("Text_Code", host);
        Add<UI_MainMenu_DisplayRoomCode>(code, ("_gameProgress", Progress), ("_text", code.AddComponent<TMP_Text>()));
        _panelJoin = Make("Panel_Join", null, false);
        TMP_InputField input = Make("Input_Code", _panelJoin).AddComponent<TMP_InputField>();
        Add<UI_MainMenu_ResetInput>(input.gameObject, ("_text", input));
        Add<UI_MainMenu_ValidateJoinButton>(_panelJoin, ("_joinButton", AddButton(Make("Button_Join", _panelJoin))), ("_inputField", input));
        Add<Launcher>(Make("Launcher"), ("_gameProgress", Progress), ("_gameSettings", Settings), ("_inputNameRoom", input),
            ("_panelMainMenu", main), ("_panelHost", host), ("_panelJoin", _panelJoin));
        GameObject audio = Make("AudioManager");
        Add<AudioManager>(audio, ("_musicSource", Make("Music", audio).AddComponent<AudioSource>()),
            ("_soundSource", Make("Sounds", audio).AddComponent<AudioSource>()),
            ("_levelMusics", Blank<AudioClip>(Numbered("Music"))), ("_levelWinSounds", Blank<AudioClip>(Numbered("Win"))),
            ("_startGameSound", Blank<AudioClip>("StartGame")[0]), ("_looseSound", Blank<AudioClip>("Loose")[0]),
            ("_winGameSound", Blank<AudioClip>("WinGame")[0]));
        Add<TilePool>(Make("TilePool"), ("m_tiles", _tiles), ("_gameSettings", Settings));
        // Three forms, each with three motifs and three colours, make an 18-card deck.
        Add<CardPool>(Make("CardPool"), ("_forms", _forms), ("_formMasks", _formMasks), ("_motifs", _motifs), ("_colors", _colors));
    }

    private void BuildRoom()
    {
        GameObject manager = Make("GameManager");
        // PhotonView.Run looks for [PunRPC] methods on this object and its children, and this is
        // the only PhotonView the room adds, so other-rpc reaches GameManager.
        manager.AddComponent<PhotonView>();
        Add<GameManager>(manager, ("_gameProgress", Progress), ("_gameSettings", Settings));
        Make("TileOffsetTransition").transform.position = new Vector3(10, 0, 0);
        GameObject board = Make("TileManager");
        GameObject tiles = Make("Tiles", board);
        // A 1 s tile slide plus a 0.25 s card pop makes 1.25 s, inside the 2 s that Run waits
        // after each command.
        Add<TileManager>(board, ("m_transitionTime", 1f), ("m_transitionCurve", Linear()), ("_gameProgress", Progress),
            ("_gameSettings", Settings), ("_parent", tiles.transform), ("_currentTile", Make("Tile_Preview", tiles)));
        // Button_Restart is a child of Panel_Win, so it goes with that panel.
        AddButton(Make("Button_Restart", Make("Panel_Win")));
        AddButton(Make("Button_Leave"));
        GameObject hand = Make("Hand");
        Card[] cards = Enumerable.Range(0, 5).Select(i => MakeCard("HandCard" + i, hand)).ToArray();
        Add<UI_Hand>(hand, ("_hands", cards), ("_toggles", cards.Select(c => c.GetComponent<UI_ToggleCard>()).ToArray()),
            ("_buttonSend", AddButton(Make("Button_Send", hand))), ("_enabler", hand.AddComponent<UI_Enabler>()));
        GameObject side = Make("SideCards");
        Add<UI_SideCards>(side, ("_cards", Enumerable.Range(0, 3).Select(i => MakeCard("SideCard" + i, side)).ToArray()));
        GameObject label = Make("Label_Journey");
        label.AddComponent<TMP_Text>().text = "Day 0/6";
        Add<UI_JourneyLabel>(label, ("_progress", Progress));
        GameObject arrows = Make("ArrowManager");
        // The arrows start hidden and are apart from the four Button_Arrow buttons; ArrowManager
        // itself takes a click only after an unlock.
        Add<ArrowManager>(arrows, ("_arrows", Enumerable.Range(0, 4).Select(d => Make("Arrow" + d, arrows, false)).ToArray()));
        for (int d = 0; d < 4; d++)
            AddButton(Make("Button_Arrow" + d, arrows));
        GameObject camera = Make("Camera");
        camera.transform.eulerAngles = new Vector3(30, 45, 0);
        camera.AddComponent<OrbitCamera>().target = Make("CameraTarget");
    }

    private Card MakeCard(string name, GameObject parent)
    {
        GameObject card = Make(name, parent);
        AddButton(card);
        // Cards start at scale zero, popped out, so Click refuses them until they pop in.
        card.transform.localScale = Vector3.zero;
        Add<UI_ToggleCard>(card, ("_background", Make("Selected", card, false)));
        GameObject mask = Make("Mask", card);
        // The motif renderer is a child of Mask, so a motif is drawn inside the form's mask.
        return Add<Card>(card, ("_rendererColor", Make("Color", card).AddComponent<Image>()),
            ("_rendererForm", Make("Form", card).AddComponent<Image>()), ("_maskMotif", mask.AddComponent<Image>()),
            ("_rendererMotif", Make("Motif", mask).AddComponent<Image>()), ("_maskObject", mask),
            ("m_popTime", 0.25f), ("m_popIn", Linear()), ("m_popOut", Linear()));
    }

    private static Button AddButton(GameObject g)
    {
        g.AddComponent<Image>();
        return g.AddComponent<Button>();
    }

    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new(name);
        // Objects without a parent are scene roots, which the next LoadScene destroys with their
        // children unless they are kept.
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Sets serialized fields, private ones too, as Unity's loader does.
    /// </summary>
    private static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = g.AddComponent<T>();
        // The field is looked up on T alone, so a private field declared in a base class, or a
        // misspelt name, gives a null FieldInfo and an exception.
        foreach ((string field, object value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    private static AnimationCurve Linear() => new(new Keyframe(0, 0), new Keyframe(1, 1));

    // One clip a level, from level 0 up to MaxLevel.
    private static string[] Numbered(string prefix) => Enumerable.Range(0, 7).Select(i => prefix + i).ToArray();

    private static T[] Blank<T>(params string[] names) where T : Object, new() => names.Select(n => new T { name = n }).ToArray();

    #endregion
}
