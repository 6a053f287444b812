// The start: plays Unity's part for one player. It loads the scene (the objects that a scene would hold),
// builds the window prefabs, sets what the missing login and lobby would set, then reads commands, one a
// line, and after each runs frames until the web and socket answers have arrived.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Printed at start and after any unknown command; TEXT may hold spaces because Execute splits
    /// a line into at most three words.
    /// </summary>
    const string Usage = "commands: open NAME | close NAME | click PATH | type PATH [TEXT] | set PATH N | toggle PATH on|off | wait SECONDS | show | quit";

    // arrays sized as the scripts need them
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int> { { "ui", 4 }, { "btnClose", 1 }, { "btn_template_chats", 8 }, { "player_views", 4 } };
    /// <summary>
    /// Build gives a prefab to any public field with the same name as its key, so both item prefabs
    /// must be in this map before the windows that use them are built.
    /// </summary>
    readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static void Main(string[] args)
    {
        Host host = new Host();
        try
        {
            // A missing NAME, a failed login or a bad number in an option stops the program with
            // exit code 1 before any command is read.
            host.Load(args);
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot start: " + e.Message + "\nusage: host NAME [--web URL] [--socket-host HOST] [--socket-port N] [--prefs FILE] [--game N] [--bets A,B,..] [--max-users N] [--invite A,B,..]");
            Environment.Exit(1);
        }
        Console.WriteLine(Usage);
        string line;
        // Reads until end of input or a line that trims to quit; a blank line reaches Execute and
        // just prints the usage.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            host.Execute(line);
        }
    }

    public void Load(string[] args)
    {
        string name = args[0];
        var options = new Dictionary<string, string>
        {
            { "--web", "http://localhost:8080/" }, { "--socket-host", "localhost" }, { "--socket-port", "9933" },
            { "--prefs", Path.Combine(Path.GetTempPath(), "playerprefs-" + name + ".json") },
            { "--game", "5" }, { "--bets", "1000,5000,10000,50000,100000" }, { "--max-users", "4" }, { "--invite", "alice,bob,carol" },
            { "--fanpage", "https://www.facebook.com/examplegamepage" }, { "--phone", "1900 6868" }
        };
        // Options are read as flag and value pairs after NAME; a last flag with no value is
        // dropped by the loop condition.
        for (int i = 1; i + 1 < args.Length; i += 2) options[args[i]] = args[i + 1];
        string web = options["--web"];

        // Destroys the roots already listed by FrameDriver so that Load can build the scene again;
        // their children go with them. The loop runs over a copy, so it stays valid if destroying
        // changes the list.
        foreach (GameObject old in FrameDriver.objects.ToArray())
        {
            if (old.transform.parent == null) UnityEngine.Object.Destroy(old);
        }
        // The default file name includes the player name, so players run side by side on one
        // machine get separate files.
        PlayerPrefs.path = options["--prefs"];
        ServerWeb.BASE_URL = web;

        // what the login and the lobby would set
        GameManager game = Singleton<GameManager>.Instance;
        // Money arrives as a JSON double, and Convert.ToInt64 turns 1500.0 into 1500.
        Hashtable me = Login(web, name);
        game.userInfo = new GameManager.UserInfo { username = name, money = Convert.ToInt64(me["money"]), accessToken = me["accesstoken"].ToString() };
        game.contact.fb_page = options["--fanpage"];
        game.contact.mobile = options["--phone"];
        game.hallScenceSelect.gameId = byte.Parse(options["--game"]);
        LobbyCreateMangager.Instance.SetData(options["--bets"].Split(',').Select(long.Parse).ToArray(), int.Parse(options["--max-users"]), game.hallScenceSelect.gameId);
        // Every invited name except the player's own is logged in as well, to read its money; with
        // the defaults and NAME alice, the list holds bob and carol.
        InviteManager.Instance.SetData(options["--invite"].Split(',').Where(n => n != name).Select(n => new PlayerModel { userName = n, money = Convert.ToInt64(Login(web, n)["money"]), avatar = web + "avatar/" + n + ".png" }).ToArray());

        // the prefabs, kept under an inactive holder so that they do not wake
        GameObject holder = new GameObject("prefabs");
        // Build activates each object, but anything under this inactive holder stays inactive in
        // the hierarchy, so no script here wakes until UIManager instantiates a copy.
        holder.SetActive(false);
        prefabs["messageItemPrefab"] = Item(typeof(MessageItem), holder);
        prefabs["itemInvite"] = Item(typeof(InviteItem), holder);
        GameObject exchange = new GameObject("ui_exchange_ip_to_xu");
        exchange.transform.SetParent(holder.transform);
        Build(typeof(ExchangeIpToUser), "ExchangeIpToUser", exchange.transform);
        Build(typeof(ExchangeIpToXu), "ExchangeIpToXu", exchange.transform);
        LobbyCreateView room = (LobbyCreateView)Build(typeof(LobbyCreateView), "ui_create_room", holder.transform);
        room.TgChuong.transform.SetParent(room.kieuChoi.transform);

        // the scene
        UIManager ui = (UIManager)Build(typeof(UIManager), "UIManager", null);
        // openWindow looks prefabs up by object name, so these names are the ones that open and
        // close take.
        ui.windows = new[] { Build(typeof(MessageView), "ui_mail", holder.transform).gameObject, room.gameObject, Build(typeof(InviteView), "ui_invite", holder.transform).gameObject, Build(typeof(InviteFriendView), "ui_invite_friend", holder.transform).gameObject, exchange };
        new GameObject("ServerWeb").AddComponent<ServerWeb>();
        // Its host and port are set after AddComponent but before Start, which runs on the next
        // frame, connects and sends a login that needs userInfo from above.
        NetworkEngine network = new GameObject("NetworkEngine").AddComponent<NetworkEngine>();
        network.host = options["--socket-host"];
        network.port = int.Parse(options["--socket-port"]);
        ChatView chat = (ChatView)Build(typeof(ChatView), "ui_chat", null);
        // Registered as already open, so open ui_chat reuses this object and close ui_chat
        // destroys it.
        ui.openWindows["ui_chat"] = chat.gameObject;
        // Labels each of the eight template buttons with its entry from the private template_chats
        // array, written to the Text child that Part gave each Button.
        string[] templates = (string[])typeof(ChatView).GetField("template_chats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chat);
        for (int i = 0; i < chat.btn_template_chats.Length; i++)
        {
            Button button = chat.btn_template_chats[i];
            button.GetComponentInChildren<Text>().text = templates[i];
            // button is declared inside the loop, so each listener captures its own button and not
            // the last one.
            button.onClick.AddListener(() => chat.OnSendTemplateChat(button));
        }
        foreach (PlayerViewBase seat in chat.player_views)
        {
            // Build leaves a single field of a project script unset, so each seat's PlayerChatView
            // is built here.
            seat.playerChat = (PlayerChatView)Build(typeof(PlayerChatView), "playerChat", seat.transform);
        }
        chat.player_views[0].player = new PlayerViewBase.Player { playerInfo = game.userInfo };
        // Runs frames so that the Start methods run and the first answers are handled before any
        // command is read.
        Settle();
    }

    static Hashtable Login(string web, string name)
    {
        using (HttpClient client = new HttpClient())
        {
            Hashtable answer = (Hashtable)JSON.JsonDecode(client.GetStringAsync(web + "login?username=" + Uri.EscapeDataString(name)).Result);
            // The status is compared as text, which matches both the string "1" and the number 1,
            // decoded as 1.0; any other status throws with the server's msg.
            if (answer[ServerWeb.STATUS].ToString() != "1") throw new ArgumentException(name + ": " + answer[ServerWeb.MSG]);
            return (Hashtable)answer[ServerWeb.DATA];
        }
    }

    // a list item: its Button, and the Image that marks it
    GameObject Item(Type type, GameObject holder)
    {
        GameObject item = Build(type, type.Name, holder.transform).gameObject;
        item.AddComponent<Button>();
        item.AddComponent<Image>().enabled = type != typeof(InviteItem);
        return item;
    }

    // an object with the script, every public field wired to a child of the right kind named after the field
    public Component Build(Type type, string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // The object starts inactive, so the script wakes only at SetActive(true) below, after
        // every field is wired.
        go.SetActive(false);
        go.transform.SetParent(parent);
        Component script = go.AddComponent(type);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Fields that the engine's own classes declare are skipped, so only the project
            // script's fields are wired.
            if (f.DeclaringType.Assembly == typeof(GameObject).Assembly) continue;
            else if (prefabs.ContainsKey(f.Name))
            {
                f.SetValue(script, prefabs[f.Name]);
            }
            else if (t.IsArray && IsPart(t.GetElementType(), true))
            {
                // The length comes from sizes by field name and is 0 for a name not listed there.
                // player_views, for example, gives four seats, player_views0 to player_views3,
                // each built with its own script.
                Array parts = Array.CreateInstance(t.GetElementType(), sizes.GetValueOrDefault(f.Name));
                for (int i = 0; i < parts.Length; i++) parts.SetValue(Part(t.GetElementType(), f.Name + i, go.transform), i);
                f.SetValue(script, parts);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                f.SetValue(script, Activator.CreateInstance(t));
            }
            else if (IsPart(t, false))
            {
                // Any other field type, project scripts included, keeps its default.
                f.SetValue(script, Part(t, f.Name, go.transform));
            }
        }
        go.SetActive(true);
        return script;
    }

    // the engine's parts; the project's own scripts only in arrays (the seats)
    static bool IsPart(Type t, bool inArray)
    {
        // True for GameObject and engine components; project scripts count only inside arrays.
        return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && (inArray || t.Assembly == typeof(GameObject).Assembly);
    }

    object Part(Type t, string name, Transform parent)
    {
        if (t.Assembly != typeof(GameObject).Assembly) return Build(t, name, parent);
        GameObject go = Child(parent, name);
        // For these two types the named child is a holder, and the component sits on a grandchild
        // named after the type: a Slider field x becomes x with a Text, holding x/Slider.
        if (t == typeof(Slider) || t == typeof(RawImage))
        {
            // a slider inside a holder with a Text, an avatar inside a holder with a Mask
            go.AddComponent(t == typeof(Slider) ? typeof(Text) : typeof(Mask));
            go = Child(go.transform, t.Name);
        }
        Component part = t == typeof(GameObject) ? null : go.AddComponent(t);
        // A button's label is its field name, so show lists it; an input field starts empty.
        if (t == typeof(Button) || t == typeof(InputField) || name.Contains("Button"))
        {
            Child(go.transform, "Text").AddComponent<Text>().text = t == typeof(InputField) ? string.Empty : name;
        }
        return (object)part ?? go;
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    public GameObject Find(string path)
    {
        // The first name must be a root. Each later name counts as a child index when it parses as
        // an integer, and otherwise as the name of a direct child. An index out of range or a
        // missing name gives null, so the command fails with an error naming the path.
        string[] names = path.Split('/');
        Transform t = FrameDriver.objects.Find(o => o.transform.parent == null && o.name == names[0])?.transform;
        for (int i = 1; t != null && i < names.Length; i++)
        {
            t = int.TryParse(names[i], out int index) ? (index < t.childCount ? t.GetChild(index) : null) : t.Find(names[i]);
        }
        return t?.gameObject;
    }

    static T Get<T>(GameObject target, string path)
    {
        // GetComponentInChildren also searches descendants, so a path may name a holder and not
        // the part itself.
        T part = target == null ? default(T) : target.GetComponentInChildren<T>();
        if (part == null) throw new ArgumentException("no " + typeof(T).Name + " at " + path);
        return part;
    }

    public void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        string arg = words.Length > 2 ? words[2] : string.Empty;
        try
        {
            GameObject target = words.Length > 1 ? Find(words[1]) : null;
            switch (words[0])
            {
                case "open":
                    UIManager.Instance.openWindow(words[1]);
                    break;
                case "close":
                    UIManager.Instance.closeWindow(words[1]);
                    break;
                case "click":
                    Button button = Get<Button>(target, words[1]);
                    if (!button.isActiveAndEnabled) throw new ArgumentException(words[1] + " is hidden");
                    button.onClick.Invoke();
                    break;
                case "type":
                    Get<InputField>(target, words[1]).text = arg;
                    break;
                case "set":
                    // Sets a slider if the target holds one; otherwise it sets a dropdown by
                    // option index, so set PATH 2 picks the third option.
                    if (target?.GetComponentInChildren<Slider>() != null) target.GetComponentInChildren<Slider>().value = float.Parse(arg);
                    else Get<Dropdown>(target, words[1]).value = int.Parse(arg);
                    break;
                case "toggle":
                    // Only the word on turns it on; anything else, or nothing, turns it off.
                    Get<Toggle>(target, words[1]).isOn = arg == "on";
                    break;
                case "wait":
                    // Runs frames of 0.1 s of game time without sleeping, so wait 1 advances about
                    // one second at once.
                    for (float left = float.Parse(words[1]); left > 0; left -= 0.1f) FrameDriver.Frame(0.1f);
                    break;
                case "show":
                    foreach (GameObject root in FrameDriver.objects.Where(o => o.transform.parent == null).ToArray()) Show(root.transform, root.name);
                    break;
                default:
                    Console.WriteLine(Usage);
                    // An unknown command returns without running frames.
                    return;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.Message);
        }
        // Runs after every known command, failed ones included, so the answers a command started
        // arrive before the next line is read.
        Settle();
    }

    // each active Text, InputField, Slider, Dropdown and Toggle with its path; a list item by its index
    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeSelf) return;
        GameObject go = t.gameObject;
        // Later checks override earlier ones, so an object with both a Text and a Toggle prints on
        // or off; an object with none of these prints nothing but its children are still visited.
        string value = go.GetComponent<Text>()?.text;
        if (go.GetComponent<InputField>() != null) value = "[" + go.GetComponent<InputField>().text + "]";
        if (go.GetComponent<Slider>() != null) value = "slider " + go.GetComponent<Slider>().value + " of " + go.GetComponent<Slider>().minValue + ".." + go.GetComponent<Slider>().maxValue;
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null) value = "dropdown " + (dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : string.Empty) + " of " + string.Join(",", dropdown.options.Select(o => o.text));
        if (go.GetComponent<Toggle>() != null) value = go.GetComponent<Toggle>().isOn ? "on" : "off";
        if (value != null) Console.WriteLine(path + " = " + value);
        for (int i = 0; i < t.childCount; i++)
        {
            string childName = t.GetChild(i).gameObject.name;
            // Instantiated children end in (Clone) and are shown by index, which Find accepts as a
            // path step.
            Show(t.GetChild(i), path + "/" + (childName.EndsWith("(Clone)") ? i.ToString() : childName));
        }
    }

    // frames on the real clock, until the web answers are in and the socket has had time to answer
    public void Settle()
    {
        // Each frame gets the real time since the one before, about 0.01 s after the sleep; the
        // loop runs at least 250 ms and then continues while FrameDriver reports busy.
        Stopwatch clock = Stopwatch.StartNew();
        long last = 0;
        do
        {
            Thread.Sleep(10);
            FrameDriver.Frame((clock.ElapsedMilliseconds - last) / 1000f);
            last = clock.ElapsedMilliseconds;
        }
        while (clock.ElapsedMilliseconds < 250 || FrameDriver.busy);
    }
}
