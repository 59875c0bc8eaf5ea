/*
 * Tests cut-scenes in two forms. In the first form, AddIntro registers an Intro prefab and appends
 * a CutSceneData entry pointing to it. The tests then open that entry with Gm.OpenCutScene, call
 * the prefab's CutSceneEventHandlers directly the way animation events would, and check the game
 * state, the UI, the player and the end callback. The second form builds a CutsceneHandler strip
 * in a scene of its own, so the handler's Start lays out the pages, and then a drag turns them.
 * AddIntro reads Gm.cutScene, so each test calls it only after Launch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 11: cut-scenes. A cut-scene prefab (CutScene.cutSceneDatas) whose animation events
/// call CutSceneEventHandlers, opened as GameManager.OpenCutScene; and CutsceneHandler, the older
/// strip viewer, through its own Start.</summary>
public class CutSceneTest : Jobs3Test
{
    /// <summary>The cut-scene prefab: an Animator and the event handlers on its root, the actors
    /// (each with an Animator) one level down. Entry 0 of the scene's CutScene plays its state
    /// "Intro".</summary>
    static CutScene AddIntro()
    {
        // The prefab is registered under the same path that Resources.Load reads below, so
        // registration has to come first. The factory builds a root carrying the Animator and the
        // handlers, an Actors child, and two named actors under it, each with its own Animator.
        EngineHost.RegisterPrefab("CutScenes/Intro", () =>
        {
            var root = new GameObject("Intro");
            root.AddComponent<Animator>();
            root.AddComponent<CutSceneEventHandlers>();
            var actors = Make.Go("Actors", root);
            Make.Go("Sevan", actors).AddComponent<Animator>();
            Make.Go("Grand", actors).AddComponent<Animator>();
            return root;
        });
        // The tests call OpenCutScene(0) and expect the state "Intro", so they depend on this Add
        // landing at index 0 of cutSceneDatas.
        var cs = Gm.cutScene.GetComponent<CutScene>();
        cs.cutSceneDatas.Add(new CutScene.CutSceneData { name = "Intro", prefab = Resources.Load<GameObject>("CutScenes/Intro") });
        return cs;
    }

    static Animator Actor(CutScene cs, string name)
    {
        // GetComponentsInChildren also returns the root's Animator, but the root is not named like
        // an actor, so only the actor matches; Single throws if no Animator, or more than one,
        // carries the name.
        return cs.currentCutScenePrefab.GetComponentsInChildren<Animator>().Single(a => a.name == name);
    }

    [Fact]
    public void OpenCutScenePlaysThePrefabsStateItsAnimationEventsWorkAndTheEndRunsTheCallback()
    {
        Launch("Btn_English", withPlayer: true);
        var cs = AddIntro();
        bool ended = false;

        // Opening is not immediate, so the test waits until currentCutScenePrefab is set before
        // checking anything.
        Gm.OpenCutScene(0, () => ended = true);
        RunUntil(() => cs.currentCutScenePrefab != null);

        // The root Animator's current state must have the same name as the CutSceneData entry.
        Assert.True(cs.currentCutScenePrefab.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Intro"));
        Assert.Equal(GameState.CutScene, Gm.gameStateData.gameState);
        // While the cut-scene runs, the game UI and the player object are both inactive; the end
        // of the test checks that both come back.
        Assert.False(Gm.ui.gameObject.activeSelf);
        Assert.False(Player.GetPlayer().gameObject.activeSelf);

        // What the clip's animation events call, on the prefab's root.
        var events = cs.currentCutScenePrefab.GetComponent<CutSceneEventHandlers>();
        // Event strings are colon-separated: "actor:state" plays a state on the named actor's
        // Animator, and "actor:parameter:value" sets a bool parameter, as the two asserts after
        // these calls show.
        events.StartHumanoidAnim("Sevan:Wave");
        events.SetAnimBoolParam("Grand:Sitting:True");
        Assert.True(Actor(cs, "Sevan").GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        Assert.True(Actor(cs, "Grand").GetBool("Sitting"));

        // The dialog id is followed by the participants' names; Run(2) gives the dialog UI time to
        // show its first message.
        events.StartDialog("CS_00:Sevan:Grand");
        EngineHost.Run(2);
        Assert.Equal("CS_00 1", RPGDialogUIHandler.Get().messageBox_UI.GetComponent<RPGMessageBox>().text.text);
        // Two Next presses are enough for this dialog; the RunUntil then waits for the dialogue
        // flag to clear.
        Press("Btn_DialogNext");
        Press("Btn_DialogNext");
        RunUntil(() => !Gm.gameStateData.isDialogueOn);

        // The reference is kept before ending the scene so its destruction can be checked; Unity's
        // overloaded == reports a destroyed object as null, which Assert.Null on the plain C#
        // reference would not.
        var scene = cs.currentCutScenePrefab;
        events.CutSceneEnded();
        EngineHost.Step();
        Assert.True(scene == null);
        // The callback runs some frames after the prefab is gone, hence the wait rather than an
        // immediate assert.
        RunUntil(() => ended);
        Assert.Equal(GameState.Game, Gm.gameStateData.gameState);
        Assert.True(Gm.ui.gameObject.activeSelf);
        Assert.True(Player.GetPlayer().gameObject.activeSelf);
    }

    [Fact]
    public void OpenCutSceneIsRefusedOutsideTheGameStateAndTheHandlersIgnoreMalformedEvents()
    {
        Launch("Btn_English", withPlayer: true);
        var cs = AddIntro();
        // OpenSplash moves the game state to Splash, which is the non-game state this test opens
        // the cut-scene from.
        Gm.OpenSplash(0);

        Gm.OpenCutScene(0, delegate { });
        EngineHost.Run(2);

        Assert.Contains("Error: Can't start Cutscene during non-game", EngineHost.Log);
        Assert.Null(cs.currentCutScenePrefab);
        // The callback passed in is not stored when opening is refused.
        Assert.Null(Gm.callBackData.currentCutSceneCallback);
        Assert.Equal(GameState.Splash, Gm.gameStateData.gameState);

        Press("Btn_SplashClose");
        RunUntil(() => Gm.gameStateData.gameState == GameState.Game);
        // Once the splash is closed and the state is back to Game, the same entry opens, this time
        // without a callback.
        Gm.OpenCutScene(0);
        RunUntil(() => cs.currentCutScenePrefab != null);
        var events = cs.currentCutScenePrefab.GetComponent<CutSceneEventHandlers>();
        // Each string is malformed in a different way: an unknown actor, a bool without its value,
        // and a dialog with one participant. Any exception would fail the test; the asserts check
        // that nothing changed.
        events.StartHumanoidAnim("Nobody:Wave");
        events.SetAnimBoolParam("Grand:Sitting");
        events.StartDialog("CS_00:Sevan");
        Assert.False(Actor(cs, "Grand").GetBool("Sitting"));
        Assert.False(Gm.gameStateData.isDialogueOn);
    }

    /// <summary>CutsceneHandler's layout: under a canvas, a page template 1080 high and a close
    /// button; pages 1920 apart.</summary>
    static CutsceneHandler Strip()
    {
        // Both the canvas and the strip span a full 1920 by 1080 screen centred on it.
        var canvas = Make.Ui("Canvas", null, 960, 540, 1920, 1080);
        canvas.AddComponent<Canvas>();
        var strip = Make.Ui("Cutscene", canvas, 960, 540, 1920, 1080);
        var h = strip.AddComponent<CutsceneHandler>();
        // The distance between pages equals the page width, which gives the asserted x positions
        // of 0 and 1920.
        h.distance = 1920;
        // This image is the template the handler clones for each page; the test later finds the
        // pages by the name "Socket(Clone)".
        h.SocketInstance = Make.Img("Socket", strip, 960, 540, 1920, 1080);
        h.closeBtn = Make.Img("Close", strip, 1820, 980, 120, 120).gameObject;
        return h;
    }

    [Fact]
    public void CutsceneHandlerShowsItsStripAndADragTurnsToTheLastPageWithTheCloseButton()
    {
        CutsceneHandler h = null;
        // Loading the strip through a registered scene lets CutsceneHandler's own Start build the
        // pages; one Step runs it.
        EngineHost.RegisterScene("Strip", () => h = Strip());
        EngineHost.LoadScene("Strip");
        EngineHost.Step();
        // Filtering on the clone name leaves out the template and the close button, which are
        // Images too.
        Image[] pages = h.GetComponentsInChildren<Image>().Where(i => i.name == "Socket(Clone)").ToArray();
        System.Func<Image, float> x = i => i.GetComponent<RectTransform>().anchoredPosition.x;

        Assert.Equal(new[] { "Strip_1", "Strip_2" }, pages.Select(p => p.sprite.name));
        Assert.Equal(new[] { new Vector2(1920, 1080), new Vector2(1440, 1080) }, pages.Select(p => p.GetComponent<RectTransform>().sizeDelta));
        Assert.Equal(new[] { 0f, 1920 }, pages.Select(x));
        Assert.False(h.closeBtn.activeSelf);

        // A 1500 px leftward swipe moves every page back by one distance: page 1 from 1920 to 0
        // and page 0 from 0 to -1920. Reaching the last page shows the close button.
        Drag(new Vector2(1700, 540), new Vector2(200, 540));
        RunUntil(() => x(pages[1]) == 0, 3);
        Assert.Equal(-1920, x(pages[0]));
        Assert.True(h.closeBtn.activeSelf);
    }
}
