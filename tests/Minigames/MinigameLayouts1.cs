using System;
using System.Collections.Generic;
using UnityEngine;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.Ending;
using ZENLALIO.MiniGames.FindTheKeys;
using ZENLALIO.MiniGames.Fishing;
using ZENLALIO.MiniGames.Gears;
using ZENLALIO.MiniGames.RailWay;
using ZENLALIO.MiniGames.TrueStory;
using GearSlot = ZENLALIO.MiniGames.Gears.Slot;
using RailSlot = ZENLALIO.MiniGames.RailWay.Slot;
using StorySlot = ZENLALIO.MiniGames.TrueStory.Slot;

/// <summary>
/// The minigame layouts the example does not register (shared/minigames.md §2-7), each in its
/// plainest working form, on the example's minigame frame (camera and canvas); and the example's
/// Fishing with more to catch.
/// </summary>
public static class MinigameLayouts1
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Minigames/MG[Ending_0]", () => Ending("MG[Ending_0]"));
        EngineHost.RegisterPrefab("Minigames/MG[Ending_1]", () => Ending("MG[Ending_1]"));
        EngineHost.RegisterPrefab("Minigames/MG[FindTheKeys]", FindTheKeys);
        EngineHost.RegisterPrefab("Minigames/MG[Gears_0]", () => Gears("MG[Gears_0]"));
        EngineHost.RegisterPrefab("Minigames/MG[RailWay]", RailWay);
        EngineHost.RegisterPrefab("Minigames/MG[TrueStory]", TrueStory);
    }

    /// <summary>A blank placeholder picture, w x h pixels at 100 pixels per unit.</summary>
    public static Sprite Art(string name, int w = 100, int h = 100)
    {
        var s = Sprite.Create(new Texture2D(w, h, TextureFormat.ARGB32, false), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    /// <summary>Two pages, each with its English and Armenian picture.</summary>
    public static GameObject Ending(string name)
    {
        var root = Prefabs.PageSequence(name, 2);
        var pages = root.GetComponent<EndingManager>().pages;
        for (int i = 0; i < pages.Length; i++)
            pages[i].GetComponent<TranslateImage>().images = new[]
            {
                new TranslatedImage { language = Language.English, image = Art(name + "_Eng_" + i) },
                new TranslatedImage { language = Language.Armenian, image = Art(name + "_Arm_" + i) },
            };
        return root;
    }

    /// <summary>Fishing (the example's) with more to catch: one bucket for `capacity` plastic
    /// trashes, three sea pictures and, if asked, a fish that waits outside the sea until the
    /// first catch is sorted (then it swims in at random).</summary>
    public static GameObject FishingFor(int capacity, bool fish)
    {
        var root = Prefabs.Fishing();
        var m = root.GetComponent<FishingManager>();
        var trashes = m.trashManager.GetComponent<TrashManager>();
        var bucket = m.buckets[0].GetComponent<Bucket>();
        m.seaSprites = new[] { Art("Sea_0"), Art("Sea_1"), Art("Sea_2") };
        m.numbers = new Sprite[Math.Max(m.trashToBucketScreenTime, capacity) + 1];
        bucket.maxNumOfTrashes = capacity;
        var trash = new List<GameObject>(trashes.Trashes);
        var items = new List<Bucket.ItemInfo>(bucket.itemsInBucket);
        var data = new List<ItemData>(m.itemCollection);
        for (int id = 2; id <= capacity; id++)
        {
            var t = UnityEngine.Object.Instantiate(trash[0], m.trashManager.transform);
            t.GetComponent<Trash>().id = id;
            trash.Add(t);
            items.Add(new Bucket.ItemInfo { id = id, item = UnityEngine.Object.Instantiate(items[0].item, bucket.transform) });
            data.Add(new ItemData { itemID = id, itemType = ItemType.Plastic });
        }
        if (fish)
        {
            // First in the hierarchy, so a hook on the fish and a trash takes the fish.
            var f = Make.Sprite2D("Fish", root, -9.5f, 5.5f);
            f.transform.SetAsFirstSibling();
            f.AddComponent<CircleCollider2D>().radius = 0.8f;
            var swim = f.AddComponent<SwimmingItem>();
            swim.id = 9;
            swim.speed = swim.dangerSpeed = 0.01f;
            swim.direction = new Vector2(1, 0);
            m.swimmingItems = new[] { f };
            data.Add(new ItemData { itemID = 9, itemType = ItemType.Fish });
        }
        trashes.Trashes = trash.ToArray();
        bucket.itemsInBucket = items.ToArray();
        m.itemCollection = data.ToArray();
        return root;
    }

    /// <summary>FindTheKeys (§3): a room with a true key (id 1), a false one (id 2) and the
    /// button to the safe; the safe with one lock and the button back; the inventory panel
    /// (10 x 1 units) at the bottom.</summary>
    public static GameObject FindTheKeys()
    {
        var root = new GameObject("MG[FindTheKeys]");
        var m = root.AddComponent<FindTheKeysManager>();
        Prefabs.MinigameFrame(root, m);
        root.AddComponent<AudioSource>();

        var room = Make.Go("Room", root);
        var keys = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            keys[i] = Make.Sprite2D("Key_" + (i + 1), room, i == 0 ? -5 : 5, 1, 1, 1);
            keys[i].AddComponent<Key>().id = i + 1;
        }
        Make.Sprite2D("Btn_Safe", room, 0, 3, 2, 1).AddComponent<SafeBtn>().isOpenSafe = true;
        m.rooms = new[] { new FindTheKeysManager.Room { roomGameObject = room, keys = keys } };

        var safe = Make.Inactive(Make.Go("Safe", root));
        var lockGo = Make.Sprite2D("Lock", safe, 0, 1, 1.5f, 1.5f);
        Make.Sprite2D("Btn_Back", safe, 6, 3, 2, 1).AddComponent<SafeBtn>();
        m.safeRoom = new FindTheKeysManager.SafeRoom { safeRoomGameObject = safe, locks = new[] { lockGo.AddComponent<Lock>() } };

        m.inventoryPanel = Make.Sprite2D("Inventory", root, 0, -4);
        m.inventoryPanel.GetComponent<SpriteRenderer>().sprite = Art("Inventory", 1000, 100);
        m.keyCollections = new[]
        {
            new FindTheKeysManager.KeyCollection { id = 1, isTrueKey = true, disabledKeySprite = Art("Key1_Off"), enabledKeySprite = Art("Key1_On") },
            new FindTheKeysManager.KeyCollection { id = 2, isTrueKey = false, disabledKeySprite = Art("Key2_Off"), enabledKeySprite = Art("Key2_On") },
        };
        return root;
    }

    /// <summary>Gears (§5): the origin slot (0, 0) with its gear, the target slot (2, 0) with one
    /// wire, a side slot (1, 1.7) meshing with both, and two inventory slots with a gear each on the
    /// inventory panel (8 x 2.5 units at (0, -4)).
    /// Gears reach 2.5 (collider 0.9), so only the three board slots mesh.</summary>
    public static GameObject Gears(string name)
    {
        var root = new GameObject(name);
        var m = root.AddComponent<GearsManager>();
        Prefabs.MinigameFrame(root, m);
        m.gearSound = root.AddComponent<AudioSource>();
        m.wireOn = Art("WireOn");
        m.wireOff = Art("WireOff");

        var origin = GearSlotAt(root, "Slot_Origin", 0, 0, false);
        origin.isSpinningOrigin = true;
        origin.spiningSpeed = 3;
        var target = GearSlotAt(root, "Slot_Target", 2, 0, false);
        GearSlotAt(root, "Slot_Side", 1, 1.7f, false);
        Make.Go("Inventory", root, 0, -4).AddComponent<BoxCollider2D>().size = new Vector2(8, 2.5f);
        m.inventorySlots = new[] { GearSlotAt(root, "Slot_Inv_0", -2, -4, true), GearSlotAt(root, "Slot_Inv_1", 2, -4, true) };
        var wire = Make.Sprite2D("Wire", root, 2, 2).GetComponent<SpriteRenderer>();
        m.targets = new[] { new Target { slot = target, wires = new[] { wire } } };

        GearAt(root, "Gear_0", 0, 0);
        GearAt(root, "Gear_1", -2, -4);
        GearAt(root, "Gear_2", 2, -4);
        return root;
    }

    static GearSlot GearSlotAt(GameObject root, string name, float x, float y, bool inventory)
    {
        var go = Make.Go(name, root, x, y);
        if (inventory) go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        else go.AddComponent<CircleCollider2D>().radius = 0.9f;
        var slot = go.AddComponent<GearSlot>();
        slot.inventory = inventory;
        return slot;
    }

    // Gears draw over the slots (sorting order 1), so a press on a slot's gear reaches the gear.
    static void GearAt(GameObject root, string name, float x, float y)
    {
        var go = Make.Sprite2D(name, root, x, y);
        go.GetComponent<SpriteRenderer>().sortingOrder = 1;
        go.AddComponent<CircleCollider2D>().radius = 0.9f;
        var gear = go.AddComponent<Gear>();
        gear.innerRadius = 0.5f;
        gear.outerRadius = 2.5f;
    }

    /// <summary>RailWay (§6): one level; the cart starts left of a static straight at (0, 0), the
    /// end slot (1, 0) holds a vertical straight (a dead end) and (0, 1) the horizontal one that
    /// fits. The Go button is on the canvas; the camera shows the whole 8 x 8 grid.</summary>
    public static GameObject RailWay()
    {
        var root = new GameObject("MG[RailWay]");
        var m = root.AddComponent<RailWayManager>();
        Prefabs.MinigameFrame(root, m);
        m.Camera.orthographicSize = 11;
        m.music = root.AddComponent<AudioSource>();
        m.move = root.AddComponent<AudioSource>();
        m.roller = root.AddComponent<AudioSource>();
        m.player = Make.Sprite2D("Cart", root, -6, 0).transform;
        m.deadStart = Make.Go("DeadStart", root, -6, 0).transform;
        m.deadEnd = Make.Go("DeadEnd", root, 24, 0).transform;
        var go = Make.Btn("Btn_Go", m.canvas.gameObject, 1800, 80, 200, 80, "GO");
        EngineHost.Wire(go.onClick, m.Go);
        m.button = go.transform;

        var level = Make.Go("Level_0", root).AddComponent<RailLevel>();
        level.map = new RailSlot[RailWayManager.levelSize * RailWayManager.levelSize];
        level.startSlot = RailAt(level, 0, 0, RailType.Straight_H, true);
        level.endSlot = RailAt(level, 1, 0, RailType.Straight_V, false);
        RailAt(level, 0, 1, RailType.Straight_H, false);
        m.levels = new List<RailLevel> { level };
        return root;
    }

    static RailSlot RailAt(RailLevel level, int x, int y, RailType type, bool isStatic)
    {
        float b = RailWayManager.blockSize;
        var slot = Make.Go("RailSlot[" + x + ", " + y + "]", level.gameObject, x * b, y * b, 5);
        slot.AddComponent<BoxCollider2D>().size = new Vector2(b, b);
        var s = level.map[RailWayManager.levelSize * x + y] = slot.AddComponent<RailSlot>();
        s.x = x;
        s.y = y;
        var rail = Make.Sprite2D("Rail_" + type, level.gameObject, x * b, y * b, b, b).AddComponent<Rail>();
        rail.type = type;
        rail.isStatic = isStatic;
        rail.slot = s;
        s.rail = rail;
        return s;
    }

    /// <summary>TrueStory (§7): two slots (4 x 4 units) and two pictures, the caged Sevan scene
    /// (hidden) and a Submit button on the canvas.</summary>
    public static GameObject TrueStory()
    {
        var root = new GameObject("MG[TrueStory]");
        var m = root.AddComponent<TrueStoryManager>();
        Prefabs.MinigameFrame(root, m);
        m.audioSource = root.AddComponent<AudioSource>();
        m.slots = new Transform[2];
        m.images = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            m.slots[i] = Make.Sprite2D("Slot_" + i, root, i * 6 - 3, 0, 4, 4).AddComponent<StorySlot>().transform;
            m.images[i] = Make.Sprite2D("Image_" + i, root, 0, 0).AddComponent<TSImage>().transform;
        }
        var caged = Make.Inactive(Make.Sprite2D("CagedSevan", root, 0, 0)).AddComponent<CagedSevan>();
        caged.m = m;
        caged.startScale = caged.endScale = Vector3.one;
        caged.startPos = new Vector3(0, -6, -20);
        caged.endPos = new Vector3(0, 0, -20);
        caged.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        m.cagedSevan = caged;
        var submit = Make.Btn("Btn_Submit", m.canvas.gameObject, 960, 100, 300, 100, "SUBMIT");
        EngineHost.Wire(submit.onClick, m.Submit);
        return root;
    }
}

/// <summary>
/// Base of the minigame tests: the example's main scene (first launch) with the example's and
/// these layouts registered; a minigame is opened as the story does, with a callback.
/// </summary>
public abstract class MinigameTest1 : GameTest
{
    protected bool ended;

    protected MinigameTest1()
    {
        MinigameLayouts1.Register();
        LoadMainScene();
    }

    protected static GameObject Current { get { return GameManager.Get().currentMiniGame; } }

    /// <summary>The fader is up (it hides itself when a fade is over).</summary>
    protected static bool Fading { get { return GameManager.Get().fader.gameObject.activeSelf; } }

    /// <summary>Opens the minigame (the callback sets `ended`) and waits until the fade is over.</summary>
    protected T Open<T>(string name) where T : MiniGameManager
    {
        GameManager.Get().OpenMiniGame(name, () => ended = true);
        RunUntil(() => Current != null && !Fading);
        return Current.GetComponent<T>();
    }

    /// <summary>The screen point of a world position, through the minigame's camera.</summary>
    protected static Vector2 At(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    protected static Vector2 At(Component c) { return At(c.transform.position); }

    protected static Vector2 At(GameObject go) { return At(go.transform.position); }

    protected static void Click(Component c) { EngineHost.Tap(At(c)); }

    /// <summary>Press on `from`, hold a frame, move to `to` for a frame, release there.</summary>
    protected static void Drag(Vector2 from, Vector2 to)
    {
        EngineHost.MouseDown(from);
        EngineHost.Step();
        EngineHost.MouseMove(to);
        EngineHost.Step();
        EngineHost.MouseUp(to);
        EngineHost.Step();
    }
}
