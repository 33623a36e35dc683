// The start: plays Unity's and the scenes' part for the scripts in src/. It builds each scene's
// objects in code, fills the scripts' fields as a scene would, runs Awake, Start, FixedUpdate and
// Update in frames of 0.02 s, fires the animation events and switches scenes. Commands come one a
// line on standard input (see README); an optional first argument seeds Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Lets reflection reach the scripts' instance methods whether public or private, since scripts
    /// often declare Update or Awake private; static methods are not matched.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Arrays whose length the scripts don't declare, as the scenes size them.
    static Dictionary<string, int> lengths = new Dictionary<string, int> { ["dis"] = 3, ["imageChange"] = 5, ["btn"] = 4, ["mapLocations"] = 5 };
    // Prefabs that the scripts instantiate, kept out of play; the map's show their room.
    static Dictionary<string, string> prefabs = new Dictionary<string, string>
    {
        ["toSpawn"] = "", ["toSpawnRelic"] = "", ["dmgAnime"] = "", ["mapPlayer"] = "Player",
        ["mapLocations[0]"] = "Monster", ["mapLocations[1]"] = "Shop", ["mapLocations[2]"] = "Event",
        ["mapLocations[3]"] = "MonsterS", ["mapLocations[4]"] = "Boss",
    };
    // The panel that holds each script's UI objects; the popup's own objects sit in the popup.
    static Dictionary<string, string> panelOf = new Dictionary<string, string>
    {
        ["MapManager"] = "MapUI", ["FightManager"] = "FightUI", ["EventManager"] = "EventUI", ["ShopManager"] = "ShopUI",
    };
    // Each event option's text and button sit inside its dis[i], which shows and hides the option.
    static string[] inOption = { "eventOptions", "btn" };
    // Objects that a scene holds hidden until the scripts show them.
    static string[] hidden = { "warning", "alphaBlack", "flip[1]", "flip[3]", "skillPopUp" };

    /// <summary>
    /// Field values read from each component's JSON file, keyed by component type name. It is
    /// filled on first use and never cleared, so a scene built twice hands the same deserialized
    /// objects to its scripts again.
    /// </summary>
    static Dictionary<string, Dictionary<string, object>> assets = new Dictionary<string, Dictionary<string, object>>();
    /// <summary>
    /// The current scene's objects by name, compared without case; Build replaces it for each
    /// scene, so Object and Ui reuse objects of that scene only. A second object with the same name
    /// is keyed "Panel.name".
    /// </summary>
    static Dictionary<string, GameObject> objects;
    /// <summary>
    /// GameObject fields and arrays that Fill treats as panels, kept in order for the panels line
    /// that Show prints; rebuilt for each scene.
    /// </summary>
    static List<GameObject> panels;
    /// <summary>
    /// Scripts whose Start has run. It is never cleared, so a kept script, such as the AudioManager
    /// after DontDestroyOnLoad, does not start again after a scene switch.
    /// </summary>
    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    /// <summary>
    /// Raised by Error for each caught exception; play carries on after an error.
    /// </summary>
    public static int errors;

    public static void Main(string[] args)
    {
        // Without a seed, Random is seeded by System.Random's default, so runs differ; a
        // non-numeric argument makes int.Parse throw before anything starts.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Start();
        string line;
        // The quit check runs before each read, so a quit asked for during a command ends the loop
        // only after that command's frames.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>Loads the Menu scene, as the game starts.</summary>
    public static void Start()
    {
        // Keys are the state, trigger or bool names that scripts give the Animator. Values are the
        // methods that it sends to the object by SendMessage a frame later, as the clips'
        // animation events would.
        Animator.events = new Dictionary<string, string>
        {
            ["FadeOut"] = "LoadLevel", ["StartFight"] = "SetFightTrue", ["Attack"] = "EnemyAttack", ["Dead"] = "EnemyDied",
            ["Death"] = "GoToGameOver", ["FadeOutOfGame"] = "GoToGameOver", ["MonkLight"] = "Monk", ["TimeTravel"] = "TimeTravel",
        };
        // Playing one of these states turns on its object's Text, so the label appears only once
        // its animation starts.
        Animator.showText = new HashSet<string> { "moreMoney", "ErrText" };
        SceneManager.LoadScene("Menu");
        // Builds the requested scene at once, not at the end of a frame, so the first command
        // already finds the menu's objects.
        Switch();
    }

    /// <summary>Runs one command, then one frame (a swipe or a wait runs its own frames).</summary>
    public static void Do(string line)
    {
        // Splits into at most three words: the command, its target, and the rest kept whole, so
        // "call T.M some text" passes "some text" as one argument. A blank line does nothing and
        // runs no frame.
        var w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "call":
                    var names = w[1].Split('.');
                    var script = Script(names[0]);
                    var method = script.GetType().GetMethod(names[1], Members);
                    // Only the first parameter gets an argument, converted from the text: "call
                    // T.M 3" passes the int 3 when that parameter is an int. Without a third word
                    // the method is invoked with no arguments.
                    var args = w.Length > 2 ? new[] { Convert.ChangeType(w[2], method.GetParameters()[0].ParameterType) } : null;
                    method.Invoke(script, args);
                    break;
                case "click":
                    // Find sees only active live objects, so a hidden button cannot be clicked; a
                    // name with no active object throws, and the catch below reports it.
                    GameObject.Find(w[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "slide":
                    GameObject.Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2]);
                    break;
                case "key":
                    // The key name is matched without case. keysDown is cleared at the end of the
                    // frame that follows, so the press lasts exactly one frame.
                    Input.keysDown.Add(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "swipe":
                    Swipe(w[1], w.Length > 2 ? float.Parse(w[2]) : 200f);
                    // Swipe and wait run their own frames, so they skip the frame at the end of
                    // Do.
                    return;
                case "wait":
                    // At 0.02 s a frame, "wait 0.1" runs about five frames (t = 0, 0.02 … 0.08),
                    // give or take one through float rounding; "wait 0" runs none.
                    for (float t = 0; t < float.Parse(w[1]); t += Time.deltaTime) Frame();
                    return;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
        }
        catch (Exception e)
        {
            Error(line, e);
        }
        // Each command except swipe, wait and an unknown word is followed by one frame, even after
        // a failure, so scripts react to the click, slide or key in that frame.
        Frame();
    }

    /// <summary>A mouse drag of that length over four frames, the release, and a frame for the scripts to answer.</summary>
    static void Swipe(string direction, float length)
    {
        // Any word other than left, right or up swipes down.
        var d = direction == "left" ? Vector2.left : direction == "right" ? Vector2.right : direction == "up" ? Vector2.up : new Vector2(0, -1);
        Input.mousePosition = new Vector3(0, 0, 0);
        Input.mouseDown = Input.mouseHeld = true;
        Frame();
        for (int i = 1; i <= 4; i++)
        {
            // The pointer moves in quarters: for length 200 it sits at 50, 100, 150 and 200 along
            // d over four held frames, after the press frame at the origin.
            Input.mousePosition = d * (length * i / 4);
            Frame();
        }
        Input.mouseHeld = false;
        Input.mouseUp = true;
        Frame();
        // The release frame sets mouseUp, and one more frame lets scripts answer what they did on
        // release; seven frames in all.
        Frame();
    }

    public static void Frame()
    {
        Time.frameCount++;
        // The list is taken before any script runs. Objects made or activated during this frame
        // first update in the next frame, and one deactivated mid-frame still gets its calls; only
        // Call's destroyed check skips a script.
        var scripts = GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        // Start runs just before the first FixedUpdate of any script that became active after its
        // scene was built.
        StartNew(scripts);
        foreach (var b in scripts) Call(b, "FixedUpdate");
        foreach (var b in scripts) Call(b, "Update");
        try
        {
            Animator.FireDue();
        }
        catch (Exception e)
        {
            Error("animation event", e);
        }
        // Inputs last one frame: they are cleared only after every script and animation event of
        // the frame has seen them, while mouseHeld persists.
        Input.keysDown.Clear();
        Input.mouseDown = Input.mouseUp = false;
        // Destroyed objects stay in live until here; Find already misses them because
        // activeInHierarchy is false.
        GameObject.live.RemoveAll(g => g.destroyed);
        // A LoadScene asked for during this frame takes effect only after the whole frame has run.
        Switch();
    }

    static void Call(MonoBehaviour b, string method)
    {
        // Scripts on an object destroyed earlier in the same frame get no further calls.
        if (b.gameObject.destroyed) return;
        try
        {
            // Only a parameterless method of that exact name is called; a script without one is
            // skipped silently.
            b.GetType().GetMethod(method, Members, Type.EmptyTypes)?.Invoke(b, null);
        }
        catch (Exception e)
        {
            Error(b.GetType().Name + "." + method, e);
        }
    }

    static void Error(string where, Exception e)
    {
        errors++;
        // Reflection wraps a script's exception in a TargetInvocationException, so the inner
        // exception is printed when there is one.
        Console.WriteLine("error in " + where + ": " + (e.InnerException ?? e));
    }

    /// <summary>The live script of that type name.</summary>
    public static MonoBehaviour Script(string typeName) =>
        GameObject.live.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).First(b => b.GetType().Name == typeName);

    /// <summary>
    /// Matches by simple type name through the string overload, whose First throws when no
    /// undestroyed live script has that name.
    /// </summary>
    public static T Script<T>() where T : MonoBehaviour => (T)Script(typeof(T).Name);

    /// <summary>Makes a scene switch that was asked for: all but the kept objects are destroyed.</summary>
    static void Switch()
    {
        var scene = SceneManager.requested;
        if (scene == null) return;
        SceneManager.requested = null;
        // Kept objects and their scripts survive. All others are marked destroyed and removed on
        // the next line, so the new scene never finds old objects.
        foreach (var g in GameObject.live.Where(g => !g.kept)) UnityEngine.Object.Destroy(g);
        GameObject.live.RemoveAll(g => g.destroyed);
        Console.WriteLine("[scene] " + scene);
        Build(scene);
    }

    static void Build(string scene)
    {
        // Case-insensitive, so fields in different scripts whose names differ only in case share
        // one object.
        objects = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        panels = new List<GameObject>();
        var scripts = new List<MonoBehaviour>();
        void Add(string objectName, params Type[] types)
        {
            // Each script goes on the named object, which is made on first use, so several types
            // given one name share one GameObject, as the Game scene's managers do.
            foreach (var t in types) scripts.Add((MonoBehaviour)Object(objectName).AddComponent(t));
        }
        switch (scene)
        {
            case "Menu":
                Add("Canvas", typeof(MenuManager));
                Add("GooglePlayManager", typeof(GooglePlayManager));
                Add("AudioManager", typeof(AudioManager));
                break;
            case "PreGame":
                Add("PreGameManager", typeof(PreGameManager));
                Object("LoadUnderText");
                Object("Skills");
                Object("Heroes");
                break;
            case "Options":
                Add("OptionsManager", typeof(OptionsManager));
                break;
            case "Help":
                Add("HelpManager", typeof(HelpManager));
                break;
            case "Game":
                Add("GameManager", typeof(UIManager), typeof(MapManager), typeof(ShopManager), typeof(FightManager),
                    typeof(EventManager), typeof(RandomEnemy), typeof(SwipeManager));
                Add("Canvas", typeof(GoToGameOverCanvas));
                Object("Main Camera").AddComponent<Camera>();
                foreach (var n in new[] { "EnemyImage", "Ground", "Background", "DamageAnimated" }) Object(n);
                Object("Map").transform.SetParent(Object("MapUI").transform, false);
                Object("Relics").transform.SetParent(Object("MapUI").transform, false);
                Object("ShopUI").tag = "shopUI";
                Add("moreMoney", typeof(MoneyAnimation));
                Add("moreMoneyHeal", typeof(ShopHealAnimation));
                Add("anime", typeof(ChangeImage));
                Object("smoke").AddComponent<ParticleSystem>();
                break;
            case "GameOver":
                Add("GameOverManager", typeof(GameOverManager));
                break;
        }
        // Fill runs only after every script of the scene has been added, so a field typed as
        // another script can find it. The search covers all live objects, so it can also find a
        // kept script from an earlier scene.
        foreach (var b in scripts) Fill(b);
        // OptionsManager is the only script of the Options scene, so it comes first; its sliders
        // are wired here, as a scene's listeners would be.
        if (scripts[0] is OptionsManager o)
        {
            o.ResSlider.onValueChanged.AddListener(v => o.RefreshSwipeResistance());
            o.MusicSlider.onValueChanged.AddListener(v => o.RefreshMusic());
            o.SoundSlider.onValueChanged.AddListener(v => o.RefreshSound());
        }
        // Hiding comes after Fill, so the objects exist, and only names this scene actually made
        // are hidden. It comes before Awake, so scripts start with these objects off.
        foreach (var n in hidden)
        {
            if (objects.TryGetValue(n, out var g)) g.SetActive(false);
        }
        // Every Awake runs before any Start, each in the order the scripts were added.
        foreach (var b in scripts) Call(b, "Awake");
        StartNew(scripts);
    }

    /// <summary>Start, once, for each script that has not started yet.</summary>
    static void StartNew(List<MonoBehaviour> scripts)
    {
        foreach (var b in scripts)
        {
            if (started.Add(b)) Call(b, "Start");
        }
    }

    /// <summary>A scene's UI object: one a name, with a Text, an Image, a Button and an Animator.</summary>
    static GameObject Object(string name, string key = null)
    {
        // key lets one name map to two objects. Both keep the plain name, so Find returns the
        // first active live one.
        if (!objects.TryGetValue(key ?? name, out var g))
        {
            g = objects[key ?? name] = new GameObject(name);
            g.AddComponent<Text>();
            g.AddComponent<Image>();
            g.AddComponent<Button>();
            g.AddComponent<Animator>();
        }
        return g;
    }

    /// <summary>Fills a script's public fields as its scene would.</summary>
    static void Fill(MonoBehaviour b)
    {
        var data = Assets(b.GetType().Name);
        // A script with no listed panel leaves panel null, so its UI objects stay unparented.
        panelOf.TryGetValue(b.GetType().Name, out var panel);
        // Only public fields declared by the script's own class are filled; private and inherited
        // fields keep what the script sets.
        foreach (var f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            var t = f.FieldType;
            // JSON assets come first and override every rule below; after them, the first matching
            // branch in this order decides a field's value.
            if (data.TryGetValue(f.Name, out var asset)) f.SetValue(b, asset);
            else if (typeof(MonoBehaviour).IsAssignableFrom(t)) f.SetValue(b, GameObject.live.SelectMany(g => g.components).FirstOrDefault(c => c.GetType() == t));
            else if (t == typeof(Animator) && f.Name == "animator") f.SetValue(b, b.GetComponent<Animator>());
            else if (t == typeof(AudioSource)) f.SetValue(b, b.gameObject.AddComponent<AudioSource>());
            else if (t == typeof(AudioClip[])) f.SetValue(b, new[] { "menu", "dungeon", "playerHurt", "playerHeal" }.Select(n => new AudioClip { name = n }).ToArray());
            else if (t.IsArray && IsUi(t.GetElementType()))
            {
                // An array the script already made keeps its length; otherwise the length comes
                // from lengths, and a field missing there throws KeyNotFoundException.
                var array = (Array)f.GetValue(b) ?? Array.CreateInstance(t.GetElementType(), lengths[f.Name]);
                for (int i = 0; i < array.Length; i++)
                {
                    // Elements are named field[i]. An EventManager's eventOptions[i] and btn[i] go
                    // under dis[i], for example eventOptions[2] under dis[2]; all others go under
                    // the script's panel.
                    array.SetValue(Ui(f.Name + "[" + i + "]", t.GetElementType(), b is EventManager && inOption.Contains(f.Name) ? "dis[" + i + "]" : panel), i);
                }
                // Object arrays count as panels except mapLocations, whose elements are prefabs;
                // Except keeps each object listed once.
                if (t == typeof(GameObject[]) && f.Name != "mapLocations") panels.AddRange(array.Cast<GameObject>().Except(panels));
                f.SetValue(b, array);
            }
            else if (IsUi(t))
            {
                // popUpUI itself stays unparented, other fields starting with "pop" go inside
                // PopUpUI, and the rest go into the script's panel.
                f.SetValue(b, Ui(f.Name, t, f.Name.Equals("popUpUI", StringComparison.OrdinalIgnoreCase) ? null : f.Name.StartsWith("pop") ? "PopUpUI" : panel));
                // A single GameObject field that is not a prefab is listed as a panel, once.
                if (t == typeof(GameObject) && !prefabs.ContainsKey(f.Name) && !panels.Contains(objects[f.Name])) panels.Add(objects[f.Name]);
            }
        }
    }

    /// <summary>
    /// Sprite counts here even though it is no object; Ui answers it with a new named Sprite.
    /// </summary>
    static bool IsUi(Type t) => new[] { typeof(GameObject), typeof(Text), typeof(Image), typeof(Button), typeof(Slider), typeof(Animator), typeof(Sprite) }.Contains(t);

    static object Ui(string name, Type t, string panel)
    {
        // A new Sprite on each call, so no two fields share one.
        if (t == typeof(Sprite)) return new Sprite { name = name };
        // Prefabs are made fresh on each call and are never live, so Find misses them. Their Text
        // holds the room name; for example, clones of mapLocations[4] show Boss.
        if (prefabs.TryGetValue(name, out var room)) return Prefab(name, room);
        var g = Object(name);
        // One name in two panels (the map's and the shop's playerGold) is two objects.
        if (panel != null && g.transform.parent != null && g.transform.parent != Object(panel).transform) g = Object(name, panel + "." + name);
        // An object is parented only once and never to a panel of its own name, so an object named
        // like its panel stays at the top.
        if (panel != null && g.transform.parent == null && !panel.Equals(name, StringComparison.OrdinalIgnoreCase)) g.transform.SetParent(Object(panel).transform, false);
        if (t == typeof(GameObject)) return g;
        // Reuses the object's component of that exact type, adding one, such as a Slider, when it
        // is missing.
        return g.components.FirstOrDefault(c => c.GetType() == t) ?? g.AddComponent(t);
    }

    static GameObject Prefab(string name, string text)
    {
        var g = new GameObject(name, false);
        g.AddComponent<Text>().text = text;
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        // Only the damage prefab gets Die2s and a Rigidbody2D, so only its clones carry them.
        if (name == "dmgAnime")
        {
            g.AddComponent<Die2s>();
            g.AddComponent<Rigidbody2D>();
        }
        return g;
    }

    /// <summary>A component's assets from Data/ComponentName.json, loaded once and kept, as Unity keeps assets.</summary>
    static Dictionary<string, object> Assets(string component)
    {
        // A component without a JSON file caches an empty dictionary, so its file is looked for
        // once per run.
        if (assets.TryGetValue(component, out var found)) return found;
        var loaded = assets[component] = new Dictionary<string, object>();
        var path = Path.Combine(AppContext.BaseDirectory, "Data", component + ".json");
        if (!File.Exists(path)) return loaded;
        var options = new JsonSerializerOptions { IncludeFields = true };
        // Types are looked up in the assembly named Scripts, and each JSON key must name a public
        // field of the component.
        var type = Type.GetType(component + ", Scripts");
        foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
        {
            // Values are deserialized to the field's declared type; the IncludeFields option lets
            // nested classes with public fields fill as well.
            loaded[p.Name] = p.Value.Deserialize(type.GetField(p.Name).FieldType, options);
        }
        return loaded;
    }

    /// <summary>Prints the active texts, the map's rows, the active panels and the animators' states.</summary>
    static void Show()
    {
        var active = GameObject.live.Where(g => g.activeInHierarchy).ToList();
        // Map elements are left out of the text list and printed as rows below.
        foreach (var g in active.Where(g => g.tag != "mapElement"))
        {
            var text = g.GetComponent<Text>();
            // Disabled Text, such as an animation label not yet shown, and empty text are not
            // printed.
            if (text != null && text.enabled && text.text != "") Console.WriteLine(g.name + ": " + text.text);
        }
        // Map cells are grouped by height, top row first; within a row, cells follow the order of
        // live.
        foreach (var row in active.Where(g => g.tag == "mapElement").GroupBy(g => g.transform.position.y).OrderByDescending(r => r.Key))
        {
            Console.WriteLine("map: " + string.Join(" | ", row.Select(g => g.GetComponent<Text>().text)));
        }
        Console.WriteLine("panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // Objects with no Animator, or whose Animator has never played a state, are left out.
        Console.WriteLine("animators: " + string.Join(", ", active.Select(g => g.GetComponent<Animator>()).Where(a => a?.state != null).Select(a => a.gameObject.name + " " + a.state)));
    }
}
