using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code in its plainest working form: what GameManager, the dialog and
/// the first chapter (events 0, 1 and 4) refer to. Register the prefabs first (Prefabs.Register).
/// </summary>
public static class MainScene
{
    /// <summary>The scene's name: GameManager.RestartApp (F12) loads "s".</summary>
    public const string Name = "s";

    /// <summary>Quest name and the minigame its diary icon replays.</summary>
    static readonly string[,] Quests =
    {
        { "Fishing", "Fishing" }, { "ForestKeeper", "WoodKeeper" }, { "FindTheKeys", "FindTheKeys" },
        { "TrueStory", "TrueStory" }, { "CatchUran", "CatchUran" }, { "University", "University" },
        { "RoadToVillige", "RoadToVillage" }, { "RailWay", "RailWay" },
    };

    public static void Register()
    {
        EngineHost.RegisterScene(Name, Build);
    }

    public static void Build()
    {
        // First: GameManager's Awake already asks AudioManager.Get() for the listener.
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioListener>();
        var am = audio.AddComponent<AudioManager>();
        am.musicSource = Make.Go("Music", audio).AddComponent<AudioSource>();
        am.musicSource.loop = true;
        am.fxSource = Make.Go("Effects", audio).AddComponent<AudioSource>();

        var gmGo = new GameObject("GameManager");
        var gm = gmGo.AddComponent<GameManager>();
        gmGo.AddComponent<CharacterManager>();
        gmGo.AddComponent<TriggerManager>();
        gmGo.AddComponent<EventManager>();
        gmGo.AddComponent<DynamicObjectManager>();
        gm.version = "1.0";
        gm.AUTOSAVE = true;

        gm.Cam = GameCamera();
        gm.currentLocation = gm.currentMainLocation = Village();
        gm.locations = new[] { Resources.Load<GameObject>("Locations/House") };
        gm.targetMarkSample = Resources.Load<GameObject>("Prefabs/TargetMark");
        gm.playerTargetMark = Make.Inactive(Make.Sprite2D("Pointer", null, 0, 0)).AddComponent<Pointer>();
        gm.cutScene = new GameObject("CutScene").AddComponent<CutScene>().transform;
        gm.splashes = Splashes();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("FPS").AddComponent<FPS>().color = Color.white;
        Ui(gm);
    }

    /// <summary>The orthographic game camera looking down at 30° (the angle CharacterHUD and the
    /// target marks face), following its target from 30 units back.</summary>
    public static GameObject GameCamera()
    {
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(30, -45, 0);
        cam.AddComponent<Camera>().orthographicSize = 6;
        var follow = cam.AddComponent<CameraFollow>();
        follow.speed = 0.3f;
        follow.offset = cam.transform.rotation * new Vector3(0, 0, -30);
        cam.transform.position = follow.offset;
        var stage = new MobileZoom.ZoomStage { start = 3, end = 8 };
        var zoom = cam.AddComponent<MobileZoom>();
        zoom.zoomStages = new[] { stage };
        // A pinch across the screen (about 600 px) spans the stage.
        zoom.touchMotionScale = (stage.end - stage.start) / 600;
        // Smoothing from the first frame, so the size settles back after a focus (at speed 0 it
        // would keep the focus size until the first pinch).
        zoom.currentSpeed = zoom.inStageSpeed;
        cam.AddComponent<MouseZoom>().zoomStages = new[] { new MouseZoom.ZoomStage { start = 3, end = 8 } };
        return cam;
    }

    /// <summary>The village (main location): ground, the marks, an entrance to the House,
    /// trigger 7, SevanFishing, a well to interact with (event 125: dialogs MG_06 and MG_01x), and
    /// Grand's placeholder.</summary>
    public static Location Village()
    {
        var root = new GameObject("Village");
        var loc = Prefabs.Location(root, "Village", LocationType.Main, 40);
        loc.locationExits = new[] { Prefabs.Entrance(root, "Door_House", -6, 6, "House", 0) };

        Make.Go("SevanStartPosition", root, -3, 0, -3).AddComponent<Mark>().markName = "SevanStartPosition";

        var trigger = Make.Go("Trigger_7", root, 6, 0, 6);
        Make.Box(trigger, 0, 3, 2, 3, true);
        trigger.AddComponent<Trigger>().data = new Trigger.Data { ID = 7, eventIDIndexes = new int[0] };

        // Modification 0: Sevan fishing on the shore; 1: the shore without him.
        var fishing = Make.Go("SevanFishing", root, -5, 0, -6);
        var dyn = fishing.AddComponent<DynamicObject>();
        dyn.data = new DynamicObject.Data { name = "SevanFishing" };
        dyn.modifications = new[] { Make.Sprite2D("Fishing", fishing, 0, 1), Make.Inactive(Make.Go("Shore", fishing)) };

        var well = Make.Go("Well", root, 5, 0, -5);
        Make.Box(well, 15, 1.5f, 2, 1.5f);
        well.AddComponent<Interactable>().interactionEvents = new[] { 125 };

        Make.Go("Grand", root, -1, 0, -2).AddComponent<CharacterPlaceholder>().characterName = "Grand";
        return loc;
    }

    /// <summary>Entries 0, 1, 16 and 17 (the first chapter's) name a sprite per language under
    /// Resources/Splashes/ (no art: the image stays blank); the others are empty.</summary>
    public static Splash[] Splashes()
    {
        var s = new Splash[18];
        for (int i = 0; i < s.Length; i++)
        {
            s[i] = new Splash { localizedSplashes = new LocalizedSplash[0] };
            if (i <= 1 || i >= 16)
                s[i].localizedSplashes = new[]
                {
                    new LocalizedSplash { language = Language.English, spriteName = "Splash_" + i + "_Eng" },
                    new LocalizedSplash { language = Language.Armenian, spriteName = "Splash_" + i + "_Arm" },
                };
        }
        return s;
    }

    /// <summary>The canvas with every UI root GameManager and the dialog use; later roots draw on
    /// top. Buttons are named Btn_*, for the start's `press`.</summary>
    static void Ui(GameManager gm)
    {
        var canvas = Make.Ui("Canvas", null, 960, 540, 1920, 1080);
        canvas.layer = 0;
        canvas.AddComponent<Canvas>();
        gm.canvas = (RectTransform)canvas.transform;

        // In-game HUD: diary and settings buttons, the diary alert, off-screen target cursors.
        var ui = Make.Ui("GameUI", canvas, 960, 540, 1920, 1080);
        ui.layer = 0;
        gm.ui = ui.transform;
        var marksUi = ui.AddComponent<TargetMarksUI>();
        marksUi.targetCursorSample = Resources.Load<GameObject>("Prefabs/TargetCursor");
        Make.Btn("Btn_Diary", ui, 1820, 980, 120, 120, "DIARY",
            () => gm.ToggleDiary(true), gm.PauseGame, () => gm.diaryNotification.Calm());
        Make.Btn("Btn_Settings", ui, 1680, 980, 120, 120, "SETTINGS", () => gm.ToggleSettings(true), gm.PauseGame);
        var alert = Make.Img("DiaryNotification", ui, 1870, 1030, 40, 40);
        alert.enabled = false;
        gm.diaryNotification = alert.gameObject.AddComponent<DiaryNotification>();

        // The menus' title and buttons show a sprite per language (Menu.icons, refreshed by
        // GameManager.ChangeLanguage and when a menu opens).
        var fl = Make.Panel("MainMenuFL", canvas);
        gm.mainMenuFL = fl.transform;
        fl.AddComponent<Menu>().icons = new[]
        {
            Translatable(Make.Img("Title", fl, 960, 800, 800, 200)),
            Translatable(Make.Btn("Btn_StartFL", fl, 960, 500, 500, 120, "START", gm.StartGameFL)),
            Translatable(Make.Btn("Btn_FL_Language", fl, 960, 360, 500, 100, "LANGUAGE", () => gm.ToggleLangSelect(true))),
            Translatable(Make.Btn("Btn_FL_Settings", fl, 960, 240, 500, 100, "SETTINGS", () => gm.ToggleMainMenuSettings(true))),
        };

        var menu = Make.Panel("MainMenu", canvas);
        gm.mainMenu = menu.transform;
        menu.AddComponent<Menu>().icons = new[]
        {
            Translatable(Make.Img("Title", menu, 960, 800, 800, 200)),
            Translatable(Make.Btn("Btn_Continue", menu, 960, 500, 500, 120, "CONTINUE", gm.StartGame)),
            Translatable(Make.Btn("Btn_Language", menu, 960, 360, 500, 100, "LANGUAGE", () => gm.ToggleLangSelect(true))),
            Translatable(Make.Btn("Btn_MenuSettings", menu, 960, 240, 500, 100, "SETTINGS", () => gm.ToggleMainMenuSettings(true))),
        };

        gm.mainMenu_settings = SettingsPanel(gm, canvas, "MainMenuSettings", "Btn_MM_",
            () => gm.ToggleMainMenuSettings(false)).transform;
        Make.Btn("Btn_MM_Reset", gm.mainMenu_settings.gameObject, 960, 150, 500, 100, "NEW GAME", gm.ResetAndRestart);
        gm.settings_ui = SettingsPanel(gm, canvas, "Settings", "Btn_", () => gm.ToggleSettings(false), gm.ResumeGame).transform;

        var diary = Make.Panel("Diary", canvas);
        gm.diary = diary.transform;
        var icons = new DiaryIcon[Quests.GetLength(0)];
        for (int i = 0; i < icons.Length; i++)
        {
            var b = Make.Btn("Btn_Diary_" + Quests[i, 0], diary, 360 + 400 * (i % 4), 700 - 300 * (i / 4), 300, 250, Quests[i, 0]);
            icons[i] = b.gameObject.AddComponent<DiaryIcon>();
            icons[i].questName = Quests[i, 0];
            icons[i].mgName = Quests[i, 1];
            b.onClick.AddListener(icons[i].OnClick);
        }
        diary.AddComponent<Diary>().icons = icons;
        Make.Btn("Btn_DiaryClose", diary, 1820, 980, 120, 120, "X", () => gm.ToggleDiary(false), gm.ResumeGame);

        // Replay confirmation: GameManager wires Btn_MGConfirm when it opens the screen.
        var conf = Make.Panel("MGConfirm", canvas);
        gm.mgConfScr = conf.transform;
        conf.AddComponent<Menu>();
        gm.mgConfScr_cb = Make.Btn("Btn_MGConfirm", conf, 760, 400, 300, 120, "PLAY").transform;
        Make.Btn("Btn_MGCancel", conf, 1160, 400, 300, 120, "BACK", gm.CloseMiniGameConfirmationScreen);

        var comic = Make.Ui("Comic", canvas, 960, 540, 1920, 1080);
        gm.comic = comic.transform;
        var c = comic.AddComponent<Comic>();
        c.distanceBtwSprites = 1920;
        c.content = Make.Ui("ComicContent", comic, 960, 540, 1920, 1080);
        c.SocketInstance = Make.Img("Socket", c.content, 960, 540, 1920, 1080);
        c.closeButton = Make.Btn("Btn_ComicClose", c.content, 1820, 980, 120, 120, "X", c.CloseComic_Handler).gameObject;
        comic.SetActive(false);

        Dialog(gm, canvas);

        var splash = Make.Panel("Splash", canvas);
        gm.splashUI = Make.Img("SplashImage", splash, 960, 540, 1920, 1080).transform;
        Make.Btn("Btn_SplashClose", splash, 1820, 980, 120, 120, "X", gm.CloseSplash);

        var lang = Make.Panel("LangSelect", canvas);
        gm.lang_select = lang.transform;
        lang.AddComponent<Menu>();
        Make.Btn("Btn_English", lang, 960, 600, 500, 120, "ENGLISH", () => gm.ChangeLanguage((int)Language.English), () => gm.ToggleLangSelect(false));
        Make.Btn("Btn_Armenian", lang, 960, 440, 500, 120, "ՀԱՅԵՐԵՆ", () => gm.ChangeLanguage((int)Language.Armenian), () => gm.ToggleLangSelect(false));

        gm.devMenu = Make.Panel("DevMenu", canvas);

        var fader = Make.Img("Fader", canvas, 960, 540, 1920, 1080);
        fader.color = Color.black;
        var fx = fader.gameObject.AddComponent<CameraEffects>();
        fx.fader = fader.transform;
        fx.fadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1));
        fader.gameObject.SetActive(false);
        gm.fader = fader.transform;
    }

    /// <summary>A SettingsMenu panel: music, sound and quality switches and a close button.</summary>
    static GameObject SettingsPanel(GameManager gm, GameObject canvas, string name, string prefix, params UnityEngine.Events.UnityAction[] close)
    {
        var panel = Make.Panel(name, canvas);
        var menu = panel.AddComponent<SettingsMenu>();
        menu.music = Switcher(Make.Btn(prefix + "Music", panel, 760, 700, 300, 100, "MUSIC", gm.ToggleMusic, menu.Refresh));
        menu.sound = Switcher(Make.Btn(prefix + "Sound", panel, 760, 560, 300, 100, "SOUND", gm.ToggleSound, menu.Refresh));
        menu.quality = Switcher(Make.Btn(prefix + "Quality", panel, 760, 420, 300, 100, "QUALITY", gm.ToggleHQ, menu.Refresh));
        Make.Btn(prefix + "SettingsClose", panel, 1820, 980, 120, 120, "X", close);
        return panel;
    }

    /// <summary>A switch's on and off sprites (SettingsMenu.Refresh shows the setting's).</summary>
    static SpriteSwitcher Switcher(Button b)
    {
        var s = b.gameObject.AddComponent<SpriteSwitcher>();
        s.trueSprite = Blank(b.name + "_On", b);
        s.falseSprite = Blank(b.name + "_Off", b);
        return s;
    }

    /// <summary>An English and an Armenian sprite for a menu image, English shown: a
    /// TranslatableButton on a button (with pressed sprites), else a TranslatableIcon. Their lists
    /// are private [SerializeField]s, set here as the Inspector sets them.</summary>
    static TranslatableIcon Translatable(Component ui)
    {
        string n = ui.name;
        ui.GetComponent<Image>().sprite = Blank(n + "_Eng", ui);
        if (ui is Button)
        {
            var t = ui.gameObject.AddComponent<TranslatableButton>();
            Serialized(t, "buttons", new[]
            {
                new Translatedbutton { language = Language.English, image = ui.GetComponent<Image>().sprite, pressedImage = Blank(n + "_Eng_Pressed", ui) },
                new Translatedbutton { language = Language.Armenian, image = Blank(n + "_Arm", ui), pressedImage = Blank(n + "_Arm_Pressed", ui) },
            });
            return t;
        }
        var icon = ui.gameObject.AddComponent<TranslatableIcon>();
        Serialized(icon, "images", new[]
        {
            new TranslatedIcon { language = Language.English, image = ui.GetComponent<Image>().sprite },
            new TranslatedIcon { language = Language.Armenian, image = Blank(n + "_Arm", ui) },
        });
        return icon;
    }

    static void Serialized(Component c, string field, object value)
    {
        c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);
    }

    /// <summary>Blank placeholder art the size of the UI rect (at 100 pixels per unit, so
    /// Image.SetNativeSize keeps the rect's size).</summary>
    static Sprite Blank(string name, Component ui)
    {
        Vector2 size = ((RectTransform)ui.transform).sizeDelta;
        int w = (int)size.x, h = (int)size.y;
        var s = Sprite.Create(new Texture2D(w, h, TextureFormat.RGBA32, false), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    /// <summary>The dialog UI (RPGDialogUIHandler): background, two portraits, the message box,
    /// the option box with yes/no confirmation, and a full-screen button that advances.</summary>
    static void Dialog(GameManager gm, GameObject canvas)
    {
        var root = Make.Ui("Dialog", canvas, 960, 540, 1920, 1080);
        root.layer = 0;
        gm.dialog = root.transform;
        var d = root.AddComponent<RPGDialogUIHandler>();
        d.curCanvas = canvas;
        var content = d.content_UI = Make.Inactive(Make.Ui("DialogContent", root, 960, 540, 1920, 1080));
        d.background_UI = Make.Img("DialogBackground", content, 960, 540, 1920, 1080);
        Make.Btn("Btn_DialogNext", content, 960, 540, 1920, 1080, null, d.DefenetlyGoToNextMessage_Handler);
        d.talkerLeft_UI = Make.Img("TalkerLeft", content, 300, 500, 400, 600);
        d.talkerRight_UI = Make.Img("TalkerRight", content, 1620, 500, 400, 600);
        d.leftTalkerStartPos = new Vector2(-1300, 0);
        d.leftTalkerTargetPos = new Vector2(-660, 0);
        d.rightTalkerStartPos = new Vector2(1300, 0);
        d.rightTalkerTargetPos = new Vector2(660, 0);
        d.messageBoxStartPos = new Vector2(0, -400);

        var box = MessageBox("MessageBox", content, 150);
        d.messageBox_UI = box.gameObject;

        var options = Make.Inactive(Make.Ui("OptionBox", content, 960, 540, 1920, 1080));
        d.optionBox_UI = options;
        var ob = options.AddComponent<RPGOptionBox>();
        ob.OptionsParent = Make.Ui("Options", options, 960, 600, 1200, 600).transform;
        var option = Make.Btn("Btn_Option", ob.OptionsParent.gameObject, 960, 600, 1200, 120, "").gameObject;
        option.AddComponent<RPGOption>().text = Make.LabelOf(option);
        ob.OptionInstance = Make.Inactive(option);
        ob.extendedMsg = MessageBox("ConfirmMessage", options, 450);
        ob.extendedMsg.gameObject.SetActive(false);
        var yes = Make.Btn("Btn_Yes", options, 760, 200, 300, 120, "", ob.OnYesButton_Pressed);
        var no = Make.Btn("Btn_No", options, 1160, 200, 300, 120, "", ob.OnNoButton_Pressed);
        d.YesText = Make.LabelOf(yes.gameObject);
        d.NoText = Make.LabelOf(no.gameObject);
        ob.yesConfirmButton = Make.Inactive(yes.gameObject);
        ob.noConfirmButton = Make.Inactive(no.gameObject);
        d.textNodes = new[] { box.text, ob.extendedMsg.text, d.YesText, d.NoText };
        d.PrefLanguages.Add(new LanguagePref { language = Language.English, FontSize = 40, LineSpacing = 1, ConfirmText = "YES", RejectText = "NO" });
        d.PrefLanguages.Add(new LanguagePref { language = Language.Armenian, FontSize = 40, LineSpacing = 1, ConfirmText = "ԱՅՈ", RejectText = "ՈՉ" });
    }

    static RPGMessageBox MessageBox(string name, GameObject parent, float y)
    {
        var go = Make.Ui(name, parent, 960, y, 1920, 300);
        var box = go.AddComponent<RPGMessageBox>();
        box.bubbleChat = Make.Img("Bubble", go, 960, y, 1600, 280);
        box.SpeakerL = Make.Img("SpeakerL", go, 150, y, 200, 200);
        box.SpeakerR = Make.Img("SpeakerR", go, 1770, y, 200, 200);
        box.textParent = Make.Ui("TextParent", go, 960, y, 1400, 260);
        box.textParent.AddComponent<VerticalLayoutGroup>();
        box.text = Make.Label("MessageText", box.textParent, 960, y, 1400, 260, "");
        return box;
    }
}
