using UnityEngine;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.CatchUran;
using ZENLALIO.MiniGames.RoadToVillage;
using ZENLALIO.MiniGames.University;
using ZENLALIO.MiniGames.WoodKeeper;

/// <summary>
/// The prefabs MG[WoodKeeper], MG[CatchUran], MG[University] and MG[RoadToVillage] in their
/// plainest working form (shared/minigames.md §1, 8, 9, 10), built on the example's minigame
/// frame (camera and canvas). Objects made here are assets: register them with
/// EngineHost.RegisterPrefab. Tests change a value or two on the result.
/// </summary>
public static class MinigameLayouts2
{
    /// <summary>Three cut places 4.5 apart on y 0; the player stands on place 0. One catch ends
    /// it; the saw stays 5 s on a place; a miss takes 1 s off for 2 s; a catch freezes for 1 s
    /// and takes 1 s off.</summary>
    public static GameObject WoodKeeper() { return WoodKeeper(3); }

    public static GameObject WoodKeeper(int n)
    {
        var root = new GameObject("MG[WoodKeeper]");
        var m = root.AddComponent<WoodKeeperManager>();
        Prefabs.MinigameFrame(root, m);
        m.cutPlaces = new Transform[n];
        m.characterPoses = new GameObject[n];
        m.lightPoses = new GameObject[n];
        m.forestKeepers = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            var place = Make.Sprite2D("CutPlace_" + i, root, (i - (n - 1) / 2f) * 4.5f, 0, 3, 3);
            place.AddComponent<CutPlace>();
            m.cutPlaces[i] = place.transform;
            m.characterPoses[i] = Make.Go("Pose", place);
            m.characterPoses[i].SetActive(i == 0);
            m.lightPoses[i] = Make.Go("Light", place);
            m.lightPoses[i].SetActive(i == 0);
            m.forestKeepers[i] = Make.Inactive(Make.Go("Keeper", place));
        }
        m.darkness = Make.Go("Darkness", root).transform;
        m.particles = Make.Go("Saw", root, 0, 0, -1).transform;
        m.secondLayerIndexes = new int[0];

        var audio = Make.Go("Audio", root);
        var am = m.audioManager = audio.AddComponent<WoodKeeperAudioManager>();
        am.woodKeeperAS = audio.AddComponent<AudioSource>();
        am.ambientAS = audio.AddComponent<AudioSource>();
        am.sawSound = AudioClip.Create("Saw", 10 * 8000, 1, 8000, false);
        am.catchSound = AudioClip.Create("Catch", 8000, 1, 8000, false);
        am.sawStartVolume = 1;
        am.fadeOutDuration = 0.5f;

        m.catchCount = 1;
        m.minCuttingDuration = m.maxCuttingDuration = 5;
        m.penalty = 1;
        m.penaltyDuration = 2;
        m.catchBoost = 1;
        m.freezeDuration = 1;
        return root;
    }

    /// <summary>Intro: Uran runs in from x 8 to 4, then Sevan from -8 to -4 (1 s each). Run: Sevan
    /// chases Uran from 20 m, closing 5 m/s; one ground tile; one obstacle template (1x1 box)
    /// spawned at x 10 and scrolling 6 units/s (base speed 10, flat difficulty). A jump lifts the
    /// runner 2 units for 0.6 s; a hit adds 4 × 0.5 m (at most 22 m) and knocks him back. End
    /// cut-scene: 0.1 s curves and a 1 s fade.</summary>
    public static GameObject CatchUran()
    {
        var root = new GameObject("MG[CatchUran]");
        var m = root.AddComponent<CatchUranManager>();
        var cut = root.AddComponent<CutSceneController>();
        Prefabs.MinigameFrame(root, m);
        m.grounds = new System.Collections.Generic.List<Transform> { Make.Sprite2D("Ground", root, 0, -4).transform };
        m.groundSize = m.backgroundSize = 16;
        var obstacle = Make.Inactive(Make.Sprite2D("Obstacle", root, 10, -3, 1, 1));
        obstacle.GetComponent<BoxCollider2D>().isTrigger = true;
        m.obstacles = new[] { obstacle.transform };
        m.baseGroundSpeed = 10;
        m.difficultyCurve = Flat(1, 1);
        m.fallBackPenaltyCurve = Flat(1, 0.5f);
        m.startDistance = 20;
        m.maxDistance = 22;
        m.minDistance = 0;
        m.approachingSpeed = 5;
        var canvas = m.canvas.gameObject;
        m.mCounter = Make.Ui("Counter", canvas, 960, 1000, 300, 80).transform;
        m.dist = Make.Label("Distance", m.mCounter.gameObject, 960, 1000, 300, 80, "");
        var vig = Make.Img("Vignette", canvas, 960, 540, 1920, 1080);
        vig.raycastTarget = false;
        m.vignette = vig.gameObject.AddComponent<Vignette>();
        m.vignette.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 0.5f), new Keyframe(0.3f, 0));
        m.bruno = Make.Go("Bruno", root, -7, -3).AddComponent<Animator>();

        var sevan = Make.Sprite2D("Sevan", root, -4, -3, 1, 1);
        sevan.AddComponent<Rigidbody2D>();
        sevan.AddComponent<SpriteAnimator>().sprites = new Sprite[1];
        var run = sevan.AddComponent<RunnerController>();
        run.manager = m;
        run.groundPos = Make.Go("GroundLevel", root, -4, -3).transform;
        run.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 1), new Keyframe(0.6f, 1), new Keyframe(0.75f, 0));
        run.fallBackCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, -1), new Keyframe(0.5f, 0));
        run.returnTime = 0.2f;
        run.invulnerabilityDuration = 1;
        run.hit = sevan.AddComponent<AudioSource>();
        run.jump = sevan.AddComponent<AudioSource>();
        run.run = sevan.AddComponent<AudioSource>();
        run.portal = sevan.AddComponent<AudioSource>();
        run.music = sevan.AddComponent<AudioSource>();

        cut.sevan = sevan.transform;
        cut.uran = Make.Sprite2D("Uran", root, 4, -3).transform;
        var portal = Make.Inactive(Make.Sprite2D("Portal", root, 6, -3));
        var pa = portal.AddComponent<PortalAnimator>();
        pa.opens = pa.closes = new Sprite[1];
        cut.portal = portal.transform;
        cut.startUranCurve = new AnimationCurve(new Keyframe(0, 4), new Keyframe(1, 0));
        cut.startSevanCurve = new AnimationCurve(new Keyframe(0, -4), new Keyframe(1, 0));
        cut.endUranCurve = cut.endPortalCurve = Flat(0, 0.1f);
        cut.endGroundSpeedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.1f, 0));
        cut.endColorCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        return root;
    }

    /// <summary>MainLevelPrefab: a path from the spawn door (-6, 0) to the blue door (6, 2) and
    /// the red door (6, -2); a student every 1-2 s walking at 2 units/s (so it has its item, 1-5 s
    /// after it leaves, before it reaches a door); a drop target at (0, 4); 12 s on the clock; a
    /// crack to show and a wall piece to fall when the level crumbles (1 gift at a door); 2 gifts
    /// at a door restart it.</summary>
    public static GameObject University()
    {
        var root = new GameObject("MG[University]");
        var m = root.AddComponent<UniversityManger>();
        Prefabs.MinigameFrame(root, m);

        var level = m.MainLevelPrefab = new GameObject("MainLevel");
        var statics = Make.Go("Statics", level);
        var us = statics.AddComponent<UniversityStatics>();
        us.OutSound = Make.Go("OutSound", null);
        us.OutSound.AddComponent<AudioSource>();
        us.dropTargets.Add(Make.Sprite2D("DropTarget", level, 0, 4, 3, 2).transform);
        var rules = statics.AddComponent<GameRules>();
        rules.timeMesh = Make.Go("Clock", level, 0, 4.5f).AddComponent<TextMesh>();
        rules.GameLength = new Vector2(0, 12);
        rules.CriticalGiftNum = 2;
        var crumble = statics.AddComponent<LevelModifier>();
        crumble.TimeInterval = 0.1f;
        crumble.ToActive.Add(Make.Inactive(Make.Sprite2D("Crack", level, 0, 0)));
        var wall = Make.Go("Wall", level).AddComponent<PieceController>();
        wall.pos = Make.Go("Rubble", level, -3, -5).transform;
        Make.Sprite2D("Piece", wall.gameObject, -3, 3).AddComponent<BrokenPiece>();

        var path = Make.Go("Path", level, 0, 0, -5); // at the students' z (StudentSpawner)
        var code = path.AddComponent<SpawnCode>();
        var start = Point(code, 0, -6, 0);
        code.BlueDoor = Point(code, 1, 6, 2);
        code.RedDoor = Point(code, 2, 6, -2);
        start.Connections.Add(code.BlueDoor);
        start.Connections.Add(code.RedDoor);
        code.BlueDoor.Connections.Add(start);
        code.RedDoor.Connections.Add(start);

        var student = new GameObject("Student");
        var sc = student.AddComponent<StudentController>();
        sc.StartSpeed = 2;
        sc.Gift = Make.Inactive(Make.Go("Gift", student));
        sc.Gift.AddComponent<Animator>();
        student.AddComponent<DragAndDrop>();
        student.AddComponent<Animator>();
        student.AddComponent<AudioSource>();
        student.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        student.AddComponent<Rigidbody2D>();

        var spawner = Make.Sprite2D("SpawnDoor", level, -6, 0);
        spawner.AddComponent<AudioSource>();
        var grey = spawner.AddComponent<GreyDoor>();
        grey.Opened = MinigameLayouts1.Art("Opened");
        grey.Closed = MinigameLayouts1.Art("Closed");
        var ss = spawner.AddComponent<StudentSpawner>();
        ss.SpawnList = new System.Collections.Generic.List<GameObject> { student };
        ss.SpawnPoint = spawner.transform;
        ss.SpawnInterval = new Vector2(1, 2);
        ss.my = start;

        Door(level, "BlueDoor", 6, 2);
        Door(level, "RedDoor", 6, -2);
        return root;
    }

    static Waypoint Point(SpawnCode code, int id, float x, float y)
    {
        var p = Make.Go("Point_" + id, code.gameObject, x, y).AddComponent<Waypoint>();
        p.id = id;
        code.obj.Add(p);
        return p;
    }

    static void Door(GameObject level, string name, float x, float y)
    {
        var go = Make.Sprite2D(name, level, x, y, 1, 1);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<AudioSource>();
        var door = go.AddComponent<ZENLALIO.MiniGames.University.Door>();
        door.GiftTM = Make.Go("Gifts", go, 0, 1).AddComponent<TextMesh>();
        door.Opened = MinigameLayouts1.Art("Opened");
        door.Closed = MinigameLayouts1.Art("Closed");
    }

    /// <summary>The manager, its vignette, and the scenes MainGame (also the current scene), Win
    /// (a Reload button) and Lose (a click restarts).</summary>
    public static GameObject RoadToVillage()
    {
        var root = new GameObject("MG[RoadToVillage]");
        var m = root.AddComponent<VillageSceneManager>();
        Prefabs.MinigameFrame(root, m);
        var vig = Make.Img("Vignette", m.canvas.gameObject, 960, 540, 1920, 1080);
        vig.raycastTarget = false;
        m.Vigen = vig.gameObject.AddComponent<Vignette>();
        m.Vigen.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 0.5f), new Keyframe(0.3f, 0));

        var win = Scene("Win", null);
        var reload = win.gameObject.AddComponent<Restart>();
        var canvas = Make.Ui("Canvas", win.gameObject, 960, 540, 1920, 1080);
        canvas.AddComponent<Canvas>();
        EngineHost.Wire(Make.Btn("Btn_Reload", canvas, 960, 300, 400, 120, "CONTINUE").onClick, reload.Reload);

        var lose = Scene("Lose", null);
        lose.gameObject.AddComponent<Restart>().canReload = true;

        m.scenes = new[] { Road(null), win, lose };
        m.currentScene = Road(root);
        return root;
    }

    /// <summary>MainGame: a 1.5 s road (it ends before the first banana lands); Sevan (3 lives) on
    /// the floor at y -3 between borders at x -6 and 6; bananas dropped from y 5; trees with one
    /// sprite per stage.</summary>
    public static VilligeScene Road(GameObject parent)
    {
        var scene = Scene("MainGame", parent);
        var go = scene.gameObject;
        var road = Make.Go("Road", go).AddComponent<RoadToVillageManager>();
        road.timer = 1.5f;
        road.floor = Make.Go("Floor", go, 0, -3).transform;
        road.LBorder = Make.Go("LBorder", go, -6, -3).transform;
        road.RBorder = Make.Go("RBorder", go, 6, -3).transform;
        road.BackgroundImage = Make.Sprite2D("Background", go, 0, 0).transform;
        road.HitTheFloor = Make.Go("HitTheFloor", null);

        var sevan = Make.Sprite2D("Sevan", go, 0, -3, 1, 2);
        sevan.GetComponent<BoxCollider2D>().isTrigger = true;
        sevan.AddComponent<Rigidbody2D>();
        sevan.AddComponent<AudioSource>();
        sevan.AddComponent<SevanMovement>();
        var life = sevan.AddComponent<SevanLifeSystem>();
        life.hbs = Make.Go("Hats", go, -8, 4).AddComponent<HBS>();
        life.hbs.hb = new GameObject("Hat").AddComponent<Hat>();
        life.hbs.hb.Mask = Make.Go("Mask", life.hbs.hb.gameObject);

        var banana = new GameObject("Banana").AddComponent<Banana>();
        banana.DimondBanana = Make.Sprite2D("Fruit", banana.gameObject, 0, 0, 0.5f, 0.5f).transform;
        banana.DimondBanana.GetComponent<BoxCollider2D>().isTrigger = true;
        banana.Decal = Make.Sprite2D("Shadow", banana.gameObject, 0, -8).transform;
        Make.Go("BananaSpawner", go, 0, 5).AddComponent<BananaSpawner>().obj = banana.gameObject;

        var pair = new GameObject("TreePair");
        var tree = Make.Sprite2D("Tree", pair, 7, 0).AddComponent<ZENLALIO.MiniGames.RoadToVillage.Tree>();
        tree.Trees.Add(MinigameLayouts1.Art("Trees"));
        tree.Field.Add(MinigameLayouts1.Art("Field"));
        tree.Corn.Add(MinigameLayouts1.Art("Corn"));
        tree.Village.Add(MinigameLayouts1.Art("Village"));
        tree.eg = MinigameLayouts1.Art("Egg");
        var trees = Make.Go("TreeSpawner", go).AddComponent<TreeSpawner>();
        trees.obj = pair;
        trees.TimeInterval = new Vector2(0.5f, 0.5f);
        return scene;
    }

    static VilligeScene Scene(string name, GameObject parent)
    {
        var s = Make.Go(name, parent).AddComponent<VilligeScene>();
        s.sceneName = name;
        return s;
    }

    static AnimationCurve Flat(float value, float seconds)
    {
        return new AnimationCurve(new Keyframe(0, value), new Keyframe(seconds, value));
    }
}
