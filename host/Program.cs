/*
 * Host: plays the part of the Unity player for the game's scripts. It builds the scene they expect
 * (blank placeholders with a Text and an Image stand in for every piece of art), runs frames at a
 * fixed 60 per second and turns typed commands into clicks, keys and button presses.
 * Usage: dotnet run --project Game.csproj -- [dataPath]   (default: data)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Program
{
    /// <summary>
    /// Each frame is passed 1/60 s as its delta time, so "frames 60" advances the game clock by one
    /// second.
    /// </summary>
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// These are the only objects that Press searches for methods. They are the top-level objects
    /// made by Add plus endingList, but not their placeholder children.
    /// </summary>
    static readonly List<GameObject> scene = new List<GameObject>();
    static Transform canvas;
    /// <summary>
    /// Show reads the bag cell icons from here.
    /// </summary>
    static COPanelList panelList;

    /// <summary>
    /// Keys are "Type.field". A serialized field listed here gets a detached prefab carrying these
    /// components, each of which is filled in turn. An empty array gives a bare prefab. A field
    /// that is not listed gets a plain placeholder child of the component's object.
    /// </summary>
    static readonly Dictionary<string, Type[]> prefabParts = new Dictionary<string, Type[]>
    {
        ["COPanelList.itemPrefab"] = new[] { typeof(ItemIconUnit) },
        ["COPanelList.storyParaBackPrefab"] = new Type[0],
        ["COPanelList.leaf"] = new[] { typeof(TurningLeafUnit) },
        ["COEndingList.fishPrefab"] = new Type[0],
        ["COEndingList.bubblePrefab"] = new Type[0],
        ["COItemPanelEffects.effectPrefab"] = new[] { typeof(ItemPanelEffectUnit) },
        ["COEconomyFlowEffect.eFlowPrefab"] = new[] { typeof(EconomyFlowUnit) },
        ["COSpeakBubbles.bubblePrefab"] = new[] { typeof(SpeakBubbleUnit) },
        ["COSuperTextBullets.bulletPrefab"] = new[] { typeof(SuperTextBulletUnit) },
        ["SoundManager.soundList_forge"] = new[] { typeof(AudioSource), typeof(SoundClipUnit) },
        ["SoundManager.soundList_system"] = new[] { typeof(AudioSource), typeof(SoundClipUnit) },
        ["SoundManager.soundList_story"] = new[] { typeof(AudioSource), typeof(SoundClipUnit) },
    };

    static void Main(string[] args)
    {
        // The first argument, if given, is the data folder, and the saved preferences file lives
        // inside it.
        Application.dataPath = args.Length > 0 ? args[0] : "data";
        PlayerPrefs.filePath = Path.Combine(Application.dataPath, "PlayerPrefs.json");
        BuildScene();
        string line;
        // The loop stops at the end of input, or right after a command or frame asks to quit,
        // without reading another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty input gives no words, and Run ignores it. An exception from a reflected call
            // arrives wrapped, so its inner message is printed, and the loop goes on to the next
            // command.
            try { Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        if (Application.quitRequested) Console.WriteLine("quit");
    }

    /// <summary>
    /// Every placeholder gets both a Text and an Image, so scripts that look up either on any
    /// serialized object find one.
    /// </summary>
    static GameObject Blank(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<Text>();
        go.AddComponent<Image>();
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// The component is filled right after it is added and before any of its Awake calls, which
    /// only happen when frames run. So Awake already sees placeholders in every empty serialized
    /// field.
    /// </summary>
    static T Add<T>(string name) where T : MonoBehaviour
    {
        GameObject go = Blank(name, canvas);
        scene.Add(go);
        T c = go.AddComponent<T>();
        Fill(c);
        return c;
    }

    /// <summary>Gives every empty serialized GameObject (or array entry) of c a placeholder.</summary>
    static void Fill(Component c)
    {
        // Because of DeclaredOnly, fields inherited from a base class are left as they are.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // Only fields Unity would serialize are filled: public ones and those marked
            // SerializeField.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
            // When the key is not in the table, parts stays null and Make returns a plain child.
            prefabParts.TryGetValue(c.GetType().Name + "." + f.Name, out Type[] parts);
            // A field that already holds an object is kept. An array keeps its length and only its
            // null entries get placeholders, named with a 1-based index: a two-entry bubblePrefab
            // gives bubblePrefab1 and bubblePrefab2. A null array field is not filled.
            if (f.FieldType == typeof(GameObject) && f.GetValue(c) == null)
                f.SetValue(c, Make(f.Name, c.transform, parts));
            else if (f.GetValue(c) is GameObject[] array)
                for (int i = 0; i < array.Length; i++) array[i] ??= Make(f.Name + (i + 1), c.transform, parts);
            else if (f.GetValue(c) is Texture2D[] textures)
                for (int i = 0; i < textures.Length; i++) textures[i] ??= new Texture2D();
        }
    }

    static GameObject Make(string name, Transform parent, Type[] prefabParts)
    {
        GameObject go = Blank(name, parent);
        if (prefabParts == null) return go;
        // Detaching the prefab keeps it out of the canvas, so Show never lists it. The
        // isPrefabAsset flag stops the engine from running its scripts; only its copies made by
        // Instantiate run.
        go.transform.parent = null;
        go.isPrefabAsset = true;
        foreach (Type t in prefabParts) Fill(go.AddComponent(t));
        return go;
    }

    /// <summary>
    /// Scripts are added in this order, and that order is kept by the engine's behaviour list. So
    /// it is also the order in which Awake, Start and Update run each frame.
    /// </summary>
    static void BuildScene()
    {
        var root = new GameObject("Canvas");
        canvas = root.transform;
        // Placing the canvas at the centre of a 540 by 960 screen puts a child at local (0, 0) at
        // the screen centre. Visible tests screen positions built from this offset.
        canvas.localPosition = new Vector3(270, 480, 0);
        Add<LoadManager>("LoadManager");
        Add<MainGame>("MainGame");
        SoundManager sound = Add<SoundManager>("SoundManager");
        Add<CODayNight>("DayNight");
        COPanelList panels = panelList = Add<COPanelList>("PanelList");
        // The ending list is the COPanelList's placeholder object. It gets two more scripts, and
        // each is filled after it is added.
        GameObject endingList = Get<GameObject>(panels, "endingList");
        Fill(endingList.AddComponent<COEndingList>());
        Fill(endingList.AddComponent<COEndingTree>());
        // Each music placeholder gets an AudioSource, so its Play and Stop calls show up in the
        // sound log.
        foreach (GameObject music in sound.musicList) music.AddComponent<AudioSource>();
        // The info panel's forge button sends order 11, as MyPolygonBtn does in the scene.
        GameObject forgeBtn = Get<GameObject>(panels, "btnForgePanel");
        // The button sits under PanelList, so its screen position is (270 - 120, 480 - 300) =
        // (150, 180). Its collider spans 60 to each side and 40 up and down from there.
        forgeBtn.transform.localPosition = new Vector3(-120, -300, 0);
        forgeBtn.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-60, -40), new Vector2(60, 40) };
        forgeBtn.AddComponent<MyPolygonBtn>().systemOrderId = 11;
        // Scene layout the code reads: texts inside their panels, hidden panels off screen.
        void Inside(string panel, params string[] parts)
        {
            // Once moved under its panel, a part is hidden with the panel by Visible, and its
            // position becomes relative to the panel.
            foreach (string part in parts) Get<GameObject>(panels, part).transform.parent = Get<GameObject>(panels, panel).transform;
        }
        Inside("infoPanel", "itemName", "itemLevel", "itemDesc", "itemEnergy", "itemProgressBar", "itemProgressValue");
        Inside("storyAccHint", "readRushHint");
        Inside("playing", "storyAccHint", "bagEnergyValue", "bagExpValue", "bagLv", "bagCellBoardIconLayer", "playingPanelMission");
        foreach (GameObject label in Get<GameObject[]>(panels, "autoForgeTitle")) label.transform.parent = Get<GameObject>(panels, "playing").transform;
        Inside("pauseBack", "defaultReadSpeedStr");
        Inside("saveLoadTitle", "saveLoadTitleStr");
        // Local y 500 puts the title at screen y 980, above the 960 limit, so it stays hidden
        // until a script moves it.
        Get<GameObject>(panels, "saveLoadTitle").transform.localPosition = new Vector3(0, 500, 0);
        GameObject[] slots = Get<GameObject[]>(panels, "btnSaveLoadSlot"), briefs = Get<GameObject[]>(panels, "btnSaveLoadSlotBrief");
        // The eight slots sit at local x 900, which is screen x 1170, off to the side. Their rows
        // run 80 apart, from local y 300 down to -260. Each brief moves with its slot.
        for (int i = 0; i < 8; i++)
        {
            slots[i].transform.localPosition = new Vector3(900, 300 - 80 * i, 0);
            briefs[i].transform.parent = slots[i].transform;
        }
        Inside("storyParagraphBackLayer", "storyParagraphStr");
        Inside("storyParagraphBackBack", "storyParagraphBackLayer");
        Inside("historySentenceLayer", "historySentencePara", "appVersionInHistoryLayer");
        // Screen y becomes 480 - 960 = -480, below the screen, until a script moves the list.
        endingList.transform.localPosition = new Vector3(0, -960, 0);
        GameObject moreInfo = Get<GameObject>(panels, "endingListMoreInfo");
        // A zero scale makes Visible skip this object and everything moved under it.
        moreInfo.transform.localScale = Vector3.zero;
        foreach (string part in new[] { "moreCompletePct", "moreNormalEndingCount", "moreEggEndingCount", "moreBigEndingCount", "moreDreamPoint", "morePlayingTime", "moreRoundPlayingTime" })
            Get<GameObject>(endingList.GetComponent<COEndingList>(), part).transform.parent = moreInfo.transform;
        Add<COItemPanelEffects>("ItemPanelEffects");
        Add<COEconomyFlowEffect>("EconomyFlowEffect");
        Add<COSpeakBubbles>("SpeakBubbles");
        Add<COSuperTextBullets>("SuperTextBullets");
        COMissionList missions = Add<COMissionList>("MissionList");
        // The mission text is shown only while the playing panel is.
        Get<GameObject>(missions, "missionListText").transform.parent = Get<GameObject>(panels, "playingPanelMission").transform;
        MsgBoxUnit msgBox = Add<MsgBoxUnit>("MsgBox");
        // The title, content and buttons are moved into the box, so they follow the box's position
        // and visibility.
        Transform box = Get<GameObject>(msgBox, "box").transform;
        Get<GameObject>(msgBox, "title").transform.parent = box;
        Get<GameObject>(msgBox, "content").transform.parent = box;
        foreach (GameObject button in Get<GameObject[]>(msgBox, "buttons")) button.transform.parent = box;
        // The ending list is not made by Add, so it is registered here to let Press reach
        // COEndingList and COEndingTree.
        scene.Add(endingList);
    }

    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

    static void Frames(int n)
    {
        // The run stops early once a script asks to quit.
        for (int i = 0; i < n && !Application.quitRequested; i++) Engine.RunFrame(FrameTime);
    }

    /// <summary>
    /// Commands are: frames n, press Method args, click x y, drag x1 y1 x2 y2, rclick x y, mclick x
    /// y, key Name, show and quit. A malformed number throws, and Main reports it.
    /// </summary>
    static void Run(string[] w)
    {
        if (w.Length == 0) return;
        int Arg(int i) => int.Parse(w[i]);
        switch (w[0])
        {
            case "frames": Frames(Arg(1)); break;
            // Arguments are parsed as ints, so only int parameters can be given from the command
            // line. One frame then runs, so the press takes effect before the next command.
            case "press": Press(w[1], w.Skip(2).Select(int.Parse).Cast<object>().ToArray()); Frames(1); break;
            // A click is a drag that starts and ends on the same point, using mouse button 0.
            // rclick and mclick use buttons 1 and 2.
            case "click": Mouse(0, Arg(1), Arg(2), Arg(1), Arg(2)); break;
            case "drag": Mouse(0, Arg(1), Arg(2), Arg(3), Arg(4)); break;
            case "rclick": Mouse(1, Arg(1), Arg(2), Arg(1), Arg(2)); break;
            case "mclick": Mouse(2, Arg(1), Arg(2), Arg(1), Arg(2)); break;
            // Only the key's release is simulated, and scripts see it during the single frame that
            // follows.
            case "key": Input.ReleaseKey(Enum.Parse<KeyCode>(w[1])); Frames(1); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>Press at (x1, y1), release at (x2, y2) a frame later; Unity screen pixels, y up.</summary>
    static void Mouse(int button, int x1, int y1, int x2, int y2)
    {
        // The press is seen during the first frame and the release during the second. Each is
        // reported by the input stub for exactly one frame.
        Input.mousePosition = new Vector3(x1, y1, 0);
        Input.PressMouse(button);
        Frames(1);
        Input.mousePosition = new Vector3(x2, y2, 0);
        Input.ReleaseMouse(button);
        Frames(1);
    }

    /// <summary>Calls a public method, as a UI button would: "Method" or "Type.Method".</summary>
    static void Press(string name, object[] args)
    {
        string[] parts = name.Split('.');
        foreach (MonoBehaviour b in scene.SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            // With "Type.Method", only scripts of that exact type name are tried. A bare "Method"
            // takes the first script, in scene order, that declares it.
            if (parts.Length == 2 && b.GetType().Name != parts[0]) continue;
            // The method must be public and declared on the script's own type. Inherited methods
            // are not found, and among overloads the first one listed is used.
            MethodInfo m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == parts[parts.Length - 1] && x.DeclaringType == b.GetType());
            if (m == null) continue;
            ParameterInfo[] ps = m.GetParameters();
            // Parameters left out take their declared default values, and extra arguments are
            // ignored. Invoke wraps any exception the method throws, and Main unwraps it.
            m.Invoke(b, ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray());
            return;
        }
        Console.WriteLine("no such button: " + name);
    }

    static void Show()
    {
        Console.WriteLine("state: " + GameStatus.CurrentSceneState);
        // The visible set is computed once and used both for the texts and for the bag cells.
        List<GameObject> visible = Visible(canvas.gameObject).ToList();
        foreach (GameObject go in visible)
        {
            string text = go.GetComponent<Text>()?.text;
            // Objects with empty text are skipped, and newlines are printed as " / " to keep each
            // object on one line.
            if (!string.IsNullOrEmpty(text)) Console.WriteLine(go.name + ": " + text.Replace("\n", " / "));
        }
        // These are the labels drawn by OnGUI in the last frame run.
        foreach (var label in GUI.labels) Console.WriteLine("bullet: " + label.text);
        ItemIconUnit[] icons = Get<ItemIconUnit[]>(panelList, "itemIconUnitList");
        // Cells 1 to 16 map to icons 0 to 15. An order id above 0 means the cell holds an item,
        // and that item's level sits at index order id - 1. The bar value is the progress bar's x
        // scale, printed with at most two decimals, for example 0.5.
        if (GameSlot.dataBag != null)
            for (int i = 1; i <= 16; i++)
            {
                ItemIconUnit icon = icons[i - 1];
                if (GameSlot.dataBag.GetItemOrderId(i) > 0 && visible.Contains(icon.gameObject))
                    Console.WriteLine("cell " + i + ": item " + GameSlot.dataBag.GetItemId(i) + " lv " + GameSlot.dataBag.itemLv[GameSlot.dataBag.GetItemOrderId(i) - 1]
                        + " bar " + Get<GameObject>(icon, "progressBar").transform.localScale.x.ToString("0.##"));
            }
        // Only the sounds played or stopped since the previous show are printed.
        foreach (string s in AudioSource.log) Console.WriteLine("sound: " + s);
        AudioSource.log.Clear();
    }

    /// <summary>Active objects whose scale is not zero along the way, centred on the screen or, as texts
    /// are laid out from their anchors, less than half a screen to its side.</summary>
    static IEnumerable<GameObject> Visible(GameObject go)
    {
        Vector3 p = go.transform.position;
        // Depth first, with each parent before its children. A hidden object cuts off its whole
        // subtree, even children placed back on screen. The bounds allow x from -270 to 810 and y
        // from 0 to 960, so a canvas child at local y 500 (screen y 980) is left out.
        if (!go.activeSelf || go.transform.localScale.x == 0 || go.transform.localScale.y == 0 || p.x < -270 || p.x > 810 || p.y < 0 || p.y > 960) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject c in Visible(go.transform.GetChild(i).gameObject)) yield return c;
    }
}
