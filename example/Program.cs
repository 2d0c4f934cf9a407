// The start: does Unity's part for src/Main.cs. It builds the scene, calls Start once and Update
// every frame, and turns typed lines into the presses of the buttons shown.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Drives the game from the console: Scene.Build wires a Main with every field it reads and runs
// its Start, then each typed line is split into words and offered to Scene.Press. A line that fits
// no button on the current screen only prints the accepted words and advances no frame. An
// accepted press is followed by Scene.Run, which steps frames while the game moves on by itself
// and prints the description whenever it changes, so a countdown or a colour sequence appears as a
// few lines rather than one per frame.
var main = Scene.Build();
Console.WriteLine("Type a button's word, then Enter: " + Scene.Words(main));
Console.WriteLine(Scene.Describe(main));
for (string line; (line = Console.ReadLine()) != null;)
{
    if (!Scene.Press(main, line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
    {
        Console.WriteLine("Type one of: " + Scene.Words(main));
        continue;
    }
    // Reset for each press, so the first frame after it always prints, even when the screen looks
    // as it did before.
    string shown = null;
    Scene.Run(main, m =>
    {
        var now = Scene.Describe(m);
        if (now != shown)
            Console.WriteLine(shown = now);
    });
}

public static class Scene
{
    // In BuCheck's order
    public static readonly string[] Colors = { "white", "red", "green", "blue", "cyan", "magenta", "yellow", "black" };
    /// <summary>
    /// Values[i] is the colour of Colors[i]; Answers maps a swatch back to its name by exact
    /// equality with these, so the two arrays must stay in step.
    /// </summary>
    public static readonly Color[] Values = { Color.white, Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow, Color.black };

    public static Main Build()
    {
        var main = new GameObject("Main").AddComponent<Main>();
        main.TitlePanel = new GameObject("Title");
        // The title panel alone is left active; Describe shows the first active panel it finds.
        main.ExplainPanel = Hidden("Countdown");
        main.RememberPanel = Hidden("Remember");
        main.CheckPanel = Hidden("Check");
        main.CollectPanel = Hidden("Correct");
        main.TimerPanel = Hidden("Timer");
        main.IncollectPanel = Hidden("Result");
        main.SettingsPanel = Hidden("Settings");
        main.ContentTF = new GameObject("Buttons").transform;
        // One child per colour, added in Colors order, so ButtonShown finds colour i's button as
        // child i.
        foreach (var color in Colors)
            new GameObject(color).transform.SetParent(main.ContentTF);
        main.CPContect2 = new GameObject("Answers");
        Add<Image>("Answer").transform.SetParent(main.CPContect2.transform);
        main.CPQuestion = new GameObject("Question");
        main.CPITEM = Add<Image>("Answer").gameObject;
        main.TimerImage = Add<Image>("TimerImage");
        main.SubTimerImage = Add<Image>("SubTimerImage");
        main.RPImage = Add<Image>("RPImage");
        main.TimeTMPUGUI = Add<TextMeshProUGUI>("TimeTMPUGUI");
        main.ENum = Add<TextMeshProUGUI>("ENum");
        main.ECNum = Add<TextMeshProUGUI>("ECNum");
        main.IPResult = Add<TextMeshProUGUI>("IPResult");
        main.SPText = Add<Text>("SPText");
        main.SPSlider = Add<Slider>("SPSlider");
        // Divided by 2.5 into the slider's 0-to-1 range; the settings test reads a value of 0.4 as
        // 1.00 s.
        main.SPSlider.value = main.TC / 2.5f;
        main.Ts = Colors.Select((color, i) =>
        {
            var toggle = Add<Toggle>(color);
            toggle.isOn = main.colorable[i];
            return toggle;
        }).ToArray();
        // Blank placeholder sprites, named after their colour
        main.colorimages = Colors.Select(color => new Sprite { name = color }).ToArray();
        // The horror sprites are separate objects, so RPImage's sprite can be matched by reference
        // to one set or the other.
        main.colorimagesH = Colors.Select(color => new Sprite { name = color + " (horror)" }).ToArray();
        main.horr = Hidden("horr");
        main.ASAS = Add<AudioSource>("ASAS");
        main.ASAS.mute = true;
        Camera.main = Add<Camera>("Main Camera");
        Call(main, "Start");
        return main;
    }

    // One frame: time goes on by 1/60 s, then Update.
    public static void Frame(Main main)
    {
        Time.time += 1f / 60f;
        Call(main, "Update");
    }

    // One frame, then more while the game goes on by itself; after each, the given action.
    public static void Run(Main main, Action<Main> after)
    {
        // A press always gets at least one frame, even when it leads straight to a screen that
        // waits. Scenes 1, 2 and 4 move on with time alone, so Run keeps stepping there and
        // returns only in a scene that waits for input.
        do
        {
            Frame(main);
            after(main);
        } while (main.scenenum is 1 or 2 or 4);
    }

    // A press counts only while its button is shown.
    public static bool Press(Main main, string[] words)
    {
        // Index of the last word in Colors, or -1 when it names no colour or the line is blank.
        // The switch keys on scene, first word and word count: "toggle red" in scene 6 matches (6,
        // "toggle", 2) with color 1 and flips Ts[1], while a bare "red" in scene 3 calls
        // BuCheck(1) only if red's button is shown.
        int color = Array.IndexOf(Colors, words.LastOrDefault());
        switch (main.scenenum, words.FirstOrDefault(), words.Length)
        {
            case (0, "start", 1): main.BuStart(); break;
            case (0, "horror", 1): main.BuHorStart(); break;
            case (0, "settings", 1): main.BuSettings(); break;
            case (5, "back", 1): main.BuBack(); break;
            case (6, "ok", 1): main.BuOK(); break;
            // The invariant culture makes "0.4" parse the same whatever the machine's locale.
            case (6, "slider", 2) when float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value):
                main.SPSlider.value = value;
                break;
            case (6, "toggle", 2) when color >= 0:
                main.Ts[color].isOn = !main.Ts[color].isOn;
                break;
            case (3, _, 1) when color >= 0 && ButtonShown(main, color):
                main.BuCheck(color);
                break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// The default arm gives the settings words for scene 6 and for any scene not listed.
    /// </summary>
    public static string Words(Main main) => main.scenenum switch
    {
        0 => "start, horror, settings",
        3 => string.Join(", ", Colors.Where((color, i) => ButtonShown(main, i))),
        5 => "back",
        _ => "slider V (0 to 1), toggle " + string.Join("|", Colors) + ", ok",
    };

    // The panel shown, with its texts, as a player sees it.
    public static string Describe(Main main)
    {
        // Earlier panels in this list win if several are active; TimerPanel is not in it, and
        // First throws if none of these is active.
        var panel = new[] { main.TitlePanel, main.ExplainPanel, main.RememberPanel, main.CheckPanel, main.CollectPanel, main.IncollectPanel, main.SettingsPanel }.First(p => p.activeSelf);
        string texts = main.scenenum switch
        {
            1 => main.ENum.text + " / " + main.ECNum.text,
            2 => main.colornums.Count + ": " + main.RPImage.sprite.name,
            3 => main.CPContect2.activeSelf ? "pressed: " + string.Join(" ", Answers(main)) : "pressed: none",
            5 => main.IPResult.text,
            6 => main.SPText.text + ", on: " + string.Join(" ", Colors.Where((color, i) => main.Ts[i].isOn)),
            _ => "",
        };
        return "[" + panel.name + "] " + texts + (main.horr.activeSelf ? " (horror shown)" : "");
    }

    /// <summary>
    /// A swatch whose colour matches no entry of Values exactly gives index -1, and Colors[-1]
    /// throws.
    /// </summary>
    private static string[] Answers(Main main) => Enumerable.Range(0, main.CPContect2.transform.childCount)
        .Select(i => Colors[Array.IndexOf(Values, main.CPContect2.transform.GetChild(i).GetComponent<Image>().color)]).ToArray();

    private static bool ButtonShown(Main main, int color) => main.ContentTF.GetChild(color).gameObject.activeSelf;

    private static GameObject Hidden(string name)
    {
        var obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }

    private static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // Unity finds Start and Update by name.
    private static void Call(Main main, string method) =>
        typeof(Main).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
}
