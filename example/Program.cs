/*
 * Main prepares the engine host and loads the main scene, then turns each line of standard input
 * into one call to Command, which simulates input and steps frames, or to Look, which prints a
 * text picture of what is on screen. Command finds targets through Point and Plain, and Look
 * places them with ScreenOf, so the coordinates that look prints can be typed back into tap or
 * drag. A failing command prints "! " and its message, and the loop goes on with the next line.
 * Every frame lasts the same fixed time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part and no more. It builds the main scene, runs the frame loop
/// and reads the player's input from standard input, one command a line (see README.md,
/// "Starting the game"). The save folder is the first argument, default ./save.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed time step for every EngineHost.Step call, giving 30 simulated frames a second.
    /// </summary>
    const float Frame = 1f / 30f;

    public static void Main(string[] args)
    {
        // A relative folder is resolved against the current directory, and CreateDirectory leaves
        // an existing folder as it is.
        string save = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(save);
        // All host settings and registrations come before LoadScene, so the scene is built with
        // them already in place.
        EngineHost.Reset();
        EngineHost.NameLayer(Make.UIBlock, "UI_block");
        EngineHost.SetScreen(1920, 1080);
        EngineHost.SetResourcesPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"));
        EngineHost.SetDataPath(save);
        Prefabs.Register();
        MainScene.Register();
        EngineHost.LoadScene(MainScene.Name);
        // One frame is stepped before any input is read, so the first command finds the loaded
        // scene already stepped once.
        EngineHost.Step(Frame);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Everything from '#' onwards is dropped, so "tap 10 20 # door" becomes "tap 10 20"
            // and a line holding only a comment is skipped.
            if (line.Contains("#")) line = line.Substring(0, line.IndexOf('#'));
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // Echoing only redirected input makes a transcript read from a file show each command
            // above its output.
            if (Console.IsInputRedirected) Console.WriteLine("> " + string.Join(" ", w));
            // "end" is checked before Command, so it stops the loop and is never run as a command.
            if (w[0] == "end") break;
            // The instance is kept so that a different GameManager after the command shows the
            // scene was rebuilt.
            GameManager before = GameManager.Get();
            try { Command(w); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
            // A reload (F12, a new game) builds the scene at the end of a frame and its Starts run
            // on the next, before anything of it is drawn.
            if (GameManager.Get() != before) EngineHost.Step(Frame);
        }
    }

    static void Command(string[] w)
    {
        // Index of the next unread word; each Point call moves it past the words it used.
        int at = 1;
        switch (w[0])
        {
            case "tap":
                EngineHost.Tap(Point(w, ref at));
                break;
            case "drag":
                // Either point may be a number pair or an object name, so "drag Player 100 200"
                // reads one name and then two numbers.
                Vector2 from = Point(w, ref at), to = Point(w, ref at);
                EngineHost.MouseDown(from);
                EngineHost.Touches(new Touch { position = from, phase = TouchPhase.Began });
                EngineHost.Step(Frame);
                // Ten moved frames, each a tenth of the way: a drag from (0, 0) to (100, 0) passes
                // 10, 20 … 100, with a delta of 10 each time.
                for (int i = 1; i <= 10; i++)
                {
                    Vector2 p = from + (to - from) * (i / 10f);
                    EngineHost.MouseMove(p);
                    EngineHost.Touches(new Touch { position = p, deltaPosition = (to - from) * 0.1f, phase = TouchPhase.Moved });
                    EngineHost.Step(Frame);
                }
                EngineHost.MouseUp(to);
                EngineHost.Touches(new Touch { position = to, phase = TouchPhase.Ended });
                EngineHost.Step(Frame);
                // With no touches passed, the list is cleared, and one more frame is stepped with
                // no finger down.
                EngineHost.Touches();
                EngineHost.Step(Frame);
                break;
            case "pinch":
                // Two fingers either side of the screen's centre, moving apart by PIXELS in all
                // (together if negative) over 10 frames, then lifted.
                float spread = Num(w[1]);
                // Each finger moves spread/20 a frame for 10 frames, so the gap between them
                // changes by spread in all: "pinch 200" gives a step of 10, and each finger goes
                // from 300 to 400 pixels from the centre.
                Vector2 mid = new Vector2(Screen.width / 2f, Screen.height / 2f), step = new Vector2(spread / 20f, 0);
                for (int i = 0; i <= 10; i++)
                {
                    // Frame 0 only puts the fingers down (Began, zero delta); the frames after it
                    // move them.
                    Vector2 d = new Vector2(300, 0) + step * i, move = i == 0 ? Vector2.zero : step;
                    TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                    EngineHost.Touches(new Touch { fingerId = 0, position = mid - d, deltaPosition = Vector2.zero - move, phase = phase },
                        new Touch { fingerId = 1, position = mid + d, deltaPosition = move, phase = phase });
                    EngineHost.Step(Frame);
                }
                EngineHost.Touches();
                EngineHost.Step(Frame);
                break;
            case "press":
                // N counts from 1 among the enabled buttons of that name, in the order
                // FindObjectsOfType returns them; Skip ignores a count of zero or below, so those
                // pick the first.
                int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                Button b = UnityEngine.Object.FindObjectsOfType<Button>().Where(x => x.enabled && Plain(x.name) == w[1]).Skip(n - 1).FirstOrDefault();
                // A missing button prints a message instead of throwing, and no frame is stepped.
                if (b == null) { Console.WriteLine("! no active button " + w[1]); return; }
                b.onClick.Invoke();
                EngineHost.Step(Frame);
                break;
            case "key":
                // The key name is read without regard to case, so "escape" gives Escape; an
                // unknown name throws, and Main prints it.
                EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                EngineHost.Step(Frame);
                break;
            case "wait":
                EngineHost.Run(Num(w[1]), Frame);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("! commands: tap X Y | tap NAME | drag X1 Y1 X2 Y2 | pinch PIXELS | press BUTTON [N] | key KEY | wait SECONDS | look | end");
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses as one half whatever the machine's locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// 7 is the length of "(Clone)": "Banana(Clone)" becomes "Banana", so instantiated prefabs are
    /// matched by their prefab name.
    /// </summary>
    static string Plain(string name) { return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name; }

    /// <summary>Two numbers (screen pixels, origin bottom-left), or the name of an active object:
    /// the screen point of its collider's centre, or of the object.</summary>
    static Vector2 Point(string[] w, ref int at)
    {
        float x;
        // A number in the first word means the next word is y, and at moves past both; anything
        // else is taken as a name, matched to the first Transform with that plain name.
        if (float.TryParse(w[at], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            at += 2;
            return new Vector2(x, Num(w[at - 1]));
        }
        string name = w[at++];
        Transform t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(o => Plain(o.name) == name);
        if (t == null) throw new ArgumentException("no active object " + name);
        return ScreenOf(t);
    }

    static Vector2 ScreenOf(Transform t)
    {
        // UI transforms are returned as they are, their position taken as screen pixels.
        if (t is RectTransform) return t.position;
        Vector3 p = t.position;
        var box = t.GetComponent<BoxCollider>();
        // The box centre is turned by the object's rotation, while the 2D offset is added without
        // turning.
        if (box != null) p += t.rotation * box.center;
        var col = t.GetComponent<Collider2D>();
        if (col != null) p += (Vector3)col.offset;
        Camera cam = Camera.main;
        // With no main camera the point is (0, 0).
        return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(p);
    }

    static string At(Transform t)
    {
        return t.name + " " + Px(ScreenOf(t));
    }

    static string On(bool b) { return b ? "on" : "off"; }

    /// <summary>
    /// Rounded to whole pixels: (959.6, 540.2) prints as "(960, 540)".
    /// </summary>
    static string Px(Vector3 p) { return "(" + Math.Round(p.x) + ", " + Math.Round(p.y) + ")"; }

    /// <summary>Prints the game state, the UI panels shown with their texts and buttons, and the
    /// screen points of what can be tapped (characters, marks, entrances, minigame pieces).</summary>
    static void Look()
    {
        GameManager gm = GameManager.Get();
        GameStateData st = gm.gameStateData;
        Console.WriteLine("state " + st.gameState + " '" + st.name + "', location " + (gm.currentLocation ? gm.currentLocation.locationName : "-")
            + ", paused " + gm.isPaused + ", fade " + gm.fadeState + ", dialog " + st.isDialogueOn + ", time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture)
            + ", save " + File.Exists(Application.persistentDataPath + "/TalesOfNeto.gd"));
        Settings set = gm.settings;
        Console.WriteLine("settings " + set.language + ", music " + On(set.musicOn) + ", sound " + On(set.soundOn) + ", high quality " + On(set.highQuality));
        QuestList q = gm.playerData == null ? null : gm.playerData.questList;
        if (q != null && q.checklist != null && q.checklist.Count > 0)
            Console.WriteLine("quests " + string.Join(", ", q.checklist.Select(kv => kv.Key + (kv.Value ? " ticked" : ""))));
        if (gm.diaryNotification && gm.diaryNotification.GetComponent<Image>().enabled)
            Console.WriteLine("diary alert on");

        // The direct children of each canvas count as panels, and a panel whose own active flag is
        // off is skipped.
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                Transform panel = canvas.transform.GetChild(i);
                if (!panel.gameObject.activeSelf) continue;
                var shown = new List<string>();
                // The shown splash's picture: {Splash_0_Arm}.
                Sprite picture = panel == gm.splashUI.parent ? gm.splashUI.GetComponent<Image>().sprite : null;
                if (picture) shown.Add("{" + picture.name + "}");
                foreach (Text t in panel.GetComponentsInChildren<Text>())
                    if (!t.transform.parent.GetComponent<Button>() && t.text != "") shown.Add("\"" + t.text + "\"");
                foreach (Button b in panel.GetComponentsInChildren<Button>())
                {
                    // The label is the Text on the button's first child, if it has one.
                    Text label = b.transform.childCount > 0 ? b.transform.GetChild(0).GetComponent<Text>() : null;
                    // A translated or switched button's sprite: {Btn_Continue_Arm}, {Btn_MM_Music_Off}.
                    Sprite art = b.GetComponent<TranslatableIcon>() || b.GetComponent<SpriteSwitcher>() ? b.GetComponent<Image>().sprite : null;
                    // An entry reads like "Ok[Yes]", with "(disabled)" added for a button whose
                    // component is off.
                    shown.Add(Plain(b.name) + (label && label.text != "" ? "[" + label.text + "]" : "") + (art ? "{" + art.name + "}" : "") + (b.enabled ? "" : "(disabled)"));
                }
                if (shown.Count > 0) Console.WriteLine("ui " + Plain(panel.name) + ": " + string.Join(" ", shown));
            }

        string[] gui = EngineHost.GuiLabels().Where(l => l != "").ToArray();
        if (gui.Length > 0) Console.WriteLine("gui " + string.Join(" | ", gui));

        if (gm.currentMiniGame)
        {
            // Distinct keeps one entry per object when several enabled colliders sit on the same
            // one.
            var pieces = gm.currentMiniGame.GetComponentsInChildren<Collider2D>().Where(c => c.enabled).Select(c => At(c.transform)).Distinct();
            var pages = gm.currentMiniGame.GetComponent<ZENLALIO.MiniGames.EndingManager>();
            // currentPage counts from 0, so the first page prints as "page 1 of N".
            string page = pages ? "page " + (pages.currentPage + 1) + " of " + pages.pages.Length : "";
            Console.WriteLine("minigame " + Plain(gm.currentMiniGame.name) + ": " + page + string.Join(", ", pieces));
            // While a minigame is open, the world's characters and places are not listed.
            return;
        }
        // Without an active game camera, the world is not listed either.
        if (!gm.Cam.activeInHierarchy) return;
        foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>())
            Console.WriteLine((c.GetComponent<Player>() ? "player " : "character ") + At(c.transform));
        var places = new List<string>();
        foreach (Mark m in UnityEngine.Object.FindObjectsOfType<Mark>()) places.Add("mark " + At(m.transform));
        foreach (LocationEnterance e in UnityEngine.Object.FindObjectsOfType<LocationEnterance>()) places.Add("entrance " + At(e.transform));
        foreach (Interactable i in UnityEngine.Object.FindObjectsOfType<Interactable>()) places.Add("interactable " + At(i.transform));
        foreach (Trigger t in UnityEngine.Object.FindObjectsOfType<Trigger>()) places.Add("trigger " + t.data.ID + " " + At(t.transform));
        Console.WriteLine(string.Join(", ", places));
        Camera cam = gm.Cam.GetComponent<Camera>();
        // TargetMarksUI keeps one cursor per mark of this location, in order; a shown one sits at the screen's edge.
        var marksUi = UnityEngine.Object.FindObjectOfType(typeof(TargetMarksUI)) as TargetMarksUI;
        // Counts the marks of the current location seen so far, so the n-th such mark takes the
        // n-th cursor; marks of other locations take none.
        int here = 0;
        // A null marks list is treated as empty.
        foreach (TargetMark m in st.marks ?? new List<TargetMark>())
        {
            GameObject cursor = null;
            if (marksUi && m.locationName == gm.currentLocation.locationName && here < marksUi.cursors.Count) cursor = marksUi.cursors[here++];
            Console.WriteLine("target " + m.name + " in " + m.locationName + " " + Px(cam.WorldToScreenPoint(m.position.GetVector3()))
                + (cursor && cursor.activeSelf ? ", cursor " + Px(cursor.transform.position) : ""));
        }
    }
}
