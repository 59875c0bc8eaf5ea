using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.Ending;
using ZENLALIO.MiniGames.Fishing;

/// <summary>
/// The prefabs, in their plainest working form: those src/ loads by path (characters, minigames,
/// skip buttons) and those the main scene refers to (the House location, the world target mark,
/// the off-screen cursor). Register them before the main scene is built.
/// </summary>
public static class Prefabs
{
    /// <summary>Layers a tap may hit: 8 ground, 9 character, 10 entrance, 15 interactable.</summary>
    public const int TapLayers = (1 << 8) | (1 << 9) | (1 << 10) | (1 << 15);

    public static void Register()
    {
        // prefabFilePath of Resources/CharacterFiles/Sevan and Grand
        EngineHost.RegisterPrefab("Characters/Sevan", () => Character("Sevan", true));
        EngineHost.RegisterPrefab("Characters/Grand", () => Character("Grand", false));
        EngineHost.RegisterPrefab("Minigames/MG[Opening]", () => PageSequence("MG[Opening]", 2));
        EngineHost.RegisterPrefab("Minigames/MG[Fishing]", Fishing);
        EngineHost.RegisterPrefab("Skip/Skip-Eng", () => Skip("Skip-Eng", "SKIP"));
        EngineHost.RegisterPrefab("Skip/Skip-Arm", () => Skip("Skip-Arm", "ԲԱՑ ԹՈՂՆԵԼ"));
        EngineHost.RegisterPrefab("Locations/House", House);
        EngineHost.RegisterPrefab("Prefabs/TargetMark", () => Make.Sprite2D("TargetMark", null, 0, 0));
        EngineHost.RegisterPrefab("Prefabs/TargetCursor", () =>
        {
            var img = Make.Img("TargetCursor", null, 0, 0, 60, 60);
            img.gameObject.layer = 0;
            img.raycastTarget = false;
            return img.gameObject;
        });
    }

    /// <summary>
    /// A character: Character, CharMovement, NavMeshAgent, Animator, AnimController and a box on
    /// layer 9; the player adds Player and PlayerController, the others AIController and a HUD.
    /// </summary>
    public static GameObject Character(string name, bool player)
    {
        var go = new GameObject(name);
        Make.Box(go, 9, 1, 2, 1);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<Character>();
        var move = go.AddComponent<CharMovement>();
        move.walkSpeed = 3.5f;
        move.runSpeed = 12;   // AnimController plays Run above 10 units/s
        move.runDistance = 5;
        move.stopDistance = 0.2f;
        move.minDistance = 0.5f;
        move.acceleration = 8;
        go.AddComponent<AnimController>();
        if (player)
        {
            go.AddComponent<Player>();
            go.AddComponent<PlayerController>().raycastLayer = TapLayers;
        }
        else
        {
            go.AddComponent<AIController>();
            var hud = Make.Go("HUD", go, 0, 2.5f);
            hud.AddComponent<SpriteRenderer>();
            hud.AddComponent<CharacterHUD>();
        }
        return go;
    }

    /// <summary>What every minigame root holds: its own camera (MainCamera while the game camera
    /// is off) and canvas, for the skip button and the letterbox bars.</summary>
    public static void MinigameFrame(GameObject root, MiniGameManager m)
    {
        var cam = Make.Go("Camera", root, 0, 0, -10);
        cam.tag = "MainCamera";
        m.Camera = cam.AddComponent<Camera>();
        m.Camera.orthographicSize = 5;
        var canvas = Make.Ui("Canvas", root, 960, 540, 1920, 1080);
        canvas.layer = 0;
        canvas.AddComponent<Canvas>();
        m.canvas = canvas.transform;
        m.skipInterval = 3;
    }

    /// <summary>An EndingManager over `pages` pages (sprite + TranslateImage each): a click turns
    /// the page, a click on the last one ends it. MG[Opening] is one; Ending_0 and _1 are too.</summary>
    public static GameObject PageSequence(string name, int pages)
    {
        var root = new GameObject(name);
        var m = root.AddComponent<EndingManager>();
        MinigameFrame(root, m);
        m.pages = new GameObject[pages];
        for (int i = 0; i < pages; i++)
        {
            m.pages[i] = Make.Sprite2D("Page_" + (i + 1), root, 0, 0);
            m.pages[i].AddComponent<TranslateImage>();
        }
        return root;
    }

    /// <summary>
    /// Fishing (shared/minigames.md §4): a sea in (-8,-4)..(8,4), the hook at rest at (0,-3.5),
    /// one plastic trash (id 1) drifting slowly, and a drag screen with one plastic bucket of
    /// capacity 1. Catch the trash (tap it), then tap the bucket or drag the item onto it.
    /// </summary>
    public static GameObject Fishing()
    {
        var root = new GameObject("MG[Fishing]");
        var m = root.AddComponent<FishingManager>();
        MinigameFrame(root, m);
        m.seaMinBounds = new Vector2(-8, -4);
        m.seaMaxBounds = new Vector2(8, 4);
        m.sea = Make.Sprite2D("Sea", root, 0, 0);
        m.seaSprites = new Sprite[1];
        m.numbers = new Sprite[4];   // trashToBucketScreenTime (3) + 1
        m.swimmingItems = new GameObject[0];
        m.itemCollection = new[] { new ItemData { itemID = 1, itemType = ItemType.Plastic } };

        // Sound objects are spawned under the manager when sound is on; they carry no clip.
        var sounds = Make.Inactive(Make.Go("Sounds", root));
        m.SoundSea = Sound("Sea", sounds);
        m.SoundinBucket = Sound("InBucket", sounds);
        m.ThrowSound = Sound("Throw", sounds);
        m.SoundFindItem = Sound("FindItem", sounds);

        m.hook_new = Make.Go("Hook", root);
        var hook = m.hook_new.AddComponent<Hook>();
        hook.hands_Target = Make.Go("HandsTarget", m.hook_new, 0, -4.5f);
        hook.hands = Make.Go("Hands", hook.hands_Target);
        hook.hook_target_left = Make.Go("HookTargetLeft", hook.hands, -0.3f, 0.5f);
        hook.hook_target_right = Make.Go("HookTargetRight", hook.hands, 0.3f, 0.5f);
        hook.fishingLine_Target = Make.Go("LineTarget", hook.hands, 0, 0.6f);
        hook.hook = m.hook = Make.Go("HookEnd", m.hook_new, 0, -3.5f);
        hook.fishingLine = m.fishingLine = Make.Go("FishingLine", m.hook_new);
        hook.fishingLine.AddComponent<LineRenderer>();
        hook.HookSound = Sound("Hook", sounds);

        var trashes = Make.Go("Trashes", root);
        var tm = trashes.AddComponent<TrashManager>();
        tm.maxNumOfVisibleTrashes = 1;
        m.trashManager = trashes;
        var trashGo = Make.Inactive(Make.Sprite2D("Trash_1", trashes, 0, 0));
        trashGo.AddComponent<CircleCollider2D>().radius = 0.8f;
        var trash = trashGo.AddComponent<Trash>();
        trash.id = 1;
        trash.minDistance = 1;
        trash.maxDistance = 2;
        trash.minSpeed = trash.maxSpeed = 0.01f;
        tm.Trashes = new[] { trashGo };

        // The drag screen: opened by a catch; ItemToScreenSound lets a tap on a bucket take the item.
        var screen = m.trashToBucketScreen = Make.Inactive(Make.Go("TrashToBucketScreen", root));
        screen.AddComponent<ItemToScreenSound>().FindItemSound = m.SoundFindItem;
        m.trashToBucketScreenCountdown = Make.Sprite2D("Countdown", screen, 0, 3);
        m.draggingItem = Make.Inactive(Make.Sprite2D("DraggingItem", screen, 0, 1, 1, 1));
        var dragged = m.draggingItem.AddComponent<DraggingItem>();
        var bucketGo = Make.Sprite2D("Bucket_Plastic", screen, 0, -3, 3, 2);
        var bucket = bucketGo.AddComponent<Bucket>();
        bucket.bucketType = ItemType.Plastic;
        bucket.maxNumOfTrashes = 1;
        bucket.DO = dragged;
        bucket.numberSprite = Make.Sprite2D("Number", bucketGo, 0, 1.2f);
        bucket.itemsInBucket = new[] { new Bucket.ItemInfo { id = 1, item = Make.Inactive(Make.Sprite2D("Item_1", bucketGo, 0, 0)) } };
        m.buckets = new[] { bucketGo };

        // One ripple effect per target; the dragged item needs one (MiniGameStart looks it up).
        m.rippleEffect = Make.Go("Ripples", root);
        var ripple = m.rippleEffect.AddComponent<WaterRippleEffect>();
        ripple.target = m.draggingItem;
        ripple.rippleSprites = new Sprite[1];
        return root;
    }

    static GameObject Sound(string name, GameObject parent)
    {
        var go = Make.Go("Sound_" + name, parent);
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>The skip button MiniGameManager.Skip puts on a minigame's canvas (bottom right).</summary>
    public static GameObject Skip(string name, string label)
    {
        var b = Make.Btn(name, null, 1800, 80, 200, 80, label);
        b.gameObject.AddComponent<Animator>();
        b.transform.localPosition = new Vector3(840, -460, 0);
        return b.gameObject;
    }

    /// <summary>A secondary location: ground and one way back to the village (key 0).</summary>
    public static GameObject House()
    {
        var root = new GameObject("House");
        var loc = Location(root, "House", LocationType.Secondary, 20);
        loc.locationExits = new[] { Entrance(root, "Door_Village", 0, -6, "Village", 0) };
        loc.allowedRunning = false;
        return root;
    }

    /// <summary>A Location on root with a square ground (layer 8) of the given side.</summary>
    public static Location Location(GameObject root, string name, LocationType type, float side)
    {
        var loc = root.AddComponent<Location>();
        loc.locationName = name;
        loc.type = type;
        loc.minZoom = 3;
        loc.maxZoom = 8;
        loc.allowedRunning = true;
        var ground = Make.Go("Ground", root, 0, -1, 0);
        Make.Box(ground, 8, side, 1, side);
        return loc;
    }

    /// <summary>An entrance (layer 10) to location `to`, arriving at its exit with key `key`.</summary>
    public static LocationEnterance Entrance(GameObject parent, string name, float x, float z, string to, int key)
    {
        var go = Make.Go(name, parent, x, 0, z);
        Make.Box(go, 10, 2, 2, 2);
        var e = go.AddComponent<LocationEnterance>();
        e.locationName = to;
        e.enteranceKey = key;
        return e;
    }
}
