/*
 * Opens dialogs the way the story does, through GameManager.OpenDialog with Sevan and Grand as
 * talkers, or directly on RPGDialogUIHandler, and steps through them with the buttons a player
 * presses. The static helpers read back the handler's current message text and option labels, so
 * assertions check what is actually on screen. Most tests wait 1.2 s after opening for the
 * portraits and box to slide in, because taps during the slide are dropped. The tests cover
 * branching choices, the yes/no confirmation of an option that has an extended message, nested
 * options, a dialog opened from another's callback, busy flags and wandering around a talk, and a
 * missing dialog file.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 7: dialogs (GameManager.OpenDialog, RPGDialogUIHandler, RPGOptionBox).</summary>
public class DialogTests : VillageTest
{
    /// <summary>
    /// The handler is looked up through Get on every access instead of being cached.
    /// </summary>
    static RPGDialogUIHandler D { get { return RPGDialogUIHandler.Get(); } }
    static string Shown { get { return D.messageBox_UI.GetComponent<RPGMessageBox>().text.text; } }
    static string[] Options
    {
        // Labels appear in child order. Press("Btn_Option", n) counts from 1, so option 1 is the
        // first label.
        get { return D.optionBox_UI.GetComponentsInChildren<RPGOption>().Select(o => o.text.text).ToArray(); }
    }

    static void OpenAsTheStoryDoes(string name, StateEvent callback = null)
    {
        // Sevan is passed first and Grand second; the first test shows Sevan on the left portrait
        // and Grand on the right.
        Gm.OpenDialog(name, callback, CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("Grand"));
    }

    [Fact]
    public void DialogShowsMessagesWithPortraitsThenOptionsAndRunsItsCallbackAtTheEnd()
    {
        StartInVillage();
        bool done = false;
        OpenAsTheStoryDoes("CS_01", () => done = true);          // as event 4 does
        EngineHost.Run(1.2f);                                    // portraits and box slide in

        Assert.True(D.content_UI.activeSelf);
        // The game UI is hidden for as long as the dialog is open.
        Assert.False(Gm.ui.gameObject.activeSelf);
        Assert.Equal("CS_01 1", Shown);
        Assert.Equal("Grand", D.talkerRight_UI.sprite.texture.name);   // speaker 1 on the right
        Assert.Equal("Sevan", D.talkerLeft_UI.sprite.texture.name);
        // The right portrait has finished sliding to its target position.
        Assert.Equal(D.rightTalkerTargetPos, D.talkerRight_UI.rectTransform.anchoredPosition);

        Press("Btn_DialogNext");
        // While options are shown, the message box is hidden.
        Assert.False(D.messageBox_UI.activeSelf);
        Assert.Equal(new[] { "CS_01 2", "CS_01 3" }, Options);

        // An option with a braced part asks for confirmation: its extended message shows the text
        // inside the braces, and Yes accepts the option.
        Press("Btn_Option", 2);                                  // "CS_01 3{CS_01 3?}" asks first
        Assert.Equal("CS_01 3?", D.optionBox_UI.GetComponent<RPGOptionBox>().extendedMsg.text.text);
        Press("Btn_Yes");
        Assert.Equal("CS_01 4", Shown);

        Press("Btn_DialogNext");
        Assert.True(done);
        Assert.False(D.content_UI.activeSelf);
        Assert.True(Gm.ui.gameObject.activeSelf);
        // Ending the dialog runs the callback, closes the content, brings back the game UI and
        // clears isDialogueOn.
        Assert.False(Gm.gameStateData.isDialogueOn);
    }

    [Fact]
    public void TapsAdvanceThroughTheChildrenAndEachChoiceFollowsItsBranch()
    {
        StartInVillage();
        // Test_Branches: 1 > 2 > 3 > options 4 and 5{5?}; 4 > 6, 5 > 7.
        OpenAsTheStoryDoes("Test_Branches");
        // The text is still message 1 afterwards, which proves the tap was ignored.
        Press("Btn_DialogNext");                                 // during the slide-in: dropped
        Assert.Equal("TEST_BRANCHES 1", Shown);
        EngineHost.Run(1.2f);
        Press("Btn_DialogNext");
        Assert.Equal("TEST_BRANCHES 2", Shown);
        Assert.True(D.messageBox_UI.GetComponent<RPGMessageBox>().SpeakerL.gameObject.activeSelf);   // Sevan speaks
        Press("Btn_DialogNext");
        Assert.Equal("TEST_BRANCHES 3", Shown);
        Press("Btn_DialogNext");
        Assert.Equal(new[] { "TEST_BRANCHES 4", "TEST_BRANCHES 5" }, Options);
        // Next is ignored while a choice is pending, so the option box stays up.
        Press("Btn_DialogNext");                                 // a choice is pending: no skipping it
        Assert.True(D.optionBox_UI.activeSelf);
        Press("Btn_Option", 1);
        Assert.Equal("TEST_BRANCHES 6", Shown);
        Press("Btn_DialogNext");
        Assert.False(Gm.gameStateData.isDialogueOn);

        OpenAsTheStoryDoes("Test_Branches");
        EngineHost.Run(1.2f);
        for (int i = 0; i < 3; i++) Press("Btn_DialogNext");
        Press("Btn_Option", 2);
        // No hides the extended message and shows the same options again, as the next two asserts
        // check.
        Press("Btn_No");                                         // rejected: the options again
        Assert.Equal(new[] { "TEST_BRANCHES 4", "TEST_BRANCHES 5" }, Options);
        Assert.False(D.optionBox_UI.GetComponent<RPGOptionBox>().extendedMsg.gameObject.activeSelf);
        Press("Btn_Option", 2);
        Press("Btn_Yes");
        Assert.Equal("TEST_BRANCHES 7", Shown);
    }

    [Fact]
    public void ADialogOpenedAtTheEndOfAnotherDropsTapsDuringItsSlideIn()
    {
        StartInVillage();
        // The second dialog is opened from the first one's end callback.
        OpenAsTheStoryDoes("MG_01", () => OpenAsTheStoryDoes("CS_01"));   // as MG_01 runs event 4
        EngineHost.Run(1.2f);
        Press("Btn_DialogNext");
        Press("Btn_DialogNext");                                 // MG_01 ends: CS_01 slides in
        // This tap falls in CS_01's slide-in, so the dialog is still on its first message
        // afterwards.
        Press("Btn_DialogNext");                                 // dropped
        EngineHost.Run(1.2f);
        Assert.Equal("CS_01 1", Shown);
        Press("Btn_DialogNext");
        Assert.Equal(new[] { "CS_01 2", "CS_01 3" }, Options);
    }

    [Fact]
    public void OptionsWhoseChildIsAgainOptionsKeepTheChoicePending()
    {
        StartInVillage();
        // Builds a message whose only root is id 1, spoken to listener 1, with one English text
        // "m" plus its id.
        MessageData M(int id, params int[] children)
        {
            var m = new MessageData { id = id, isRoot = id == 1, listenerIndex = 1, childMessageIDs = children.ToList() };
            m.localizedTexts.Add(new LocalizedText(Language.English, "m" + id));
            return m;
        }
        // 1 > options 2 and 3; 2 > options 4 and 5.
        var nested = new Dialog { name = "Nested", isBubbled = true, messages = new[] { M(1, 2, 3), M(2, 4, 5), M(3), M(4), M(5) } };
        // Opening directly on the handler skips GameManager and its dialog file lookup.
        D.OpenDialog(nested, CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("Grand"));
        EngineHost.Run(1.2f);
        Press("Btn_DialogNext");
        Press("Btn_Option", 1);
        // The labels read M4 and M5 although the texts are m4 and m5, so option text is shown
        // upper-cased.
        Assert.Equal(new[] { "M4", "M5" }, Options);
        Press("Btn_DialogNext");                                 // no skipping the second choice
        Assert.Equal(new[] { "M4", "M5" }, Options);
        Assert.True(D.optionBox_UI.activeSelf);
    }

    [Fact]
    public void AnActiveDialogueOpensWithoutPassiveNames()
    {
        StartInVillage();
        Grand.data.activeDialogueName = "CS_01";
        // With no passive names at all, TalkTo still opens the active dialogue.
        Grand.data.passiveDialogueNames = null;
        Assert.True(Grand.TalkTo(Sevan));
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
    }

    [Fact]
    public void DialogEndReleasesTheTalkersAndRestartsWandering()
    {
        StartInVillage();
        Vector3 origin = Grand.transform.position;
        Grand.GetComponent<AIController>().StartWander(origin, 2);
        // Sevan is placed one unit from Grand so that the tap counts as near.
        Sevan.GetComponent<CharMovement>().Teleport(origin + new Vector3(-1, 0, 0));
        // Raising the tap point by one unit hits the character instead of the ground under him.
        TapAt(Grand.transform.position + Vector3.up);            // near: talks at once (MG_01)
        Assert.True(Gm.gameStateData.isDialogueOn);
        Assert.True(Grand.data.isBusy && Sevan.data.isBusy);
        Vector3 held = Grand.transform.position;
        EngineHost.Run(8);
        // Eight seconds pass, yet Grand stays still.
        Assert.True(Near(Grand, held, 0.01f));                   // wandering paused while talking

        FinishDialog();
        Assert.False(Grand.data.isBusy || Sevan.data.isBusy);
        // When the dialog ends, both busy flags are cleared and wandering resumes.
        Assert.True(Grand.data.wanderData.isWandering);
        // Grand moving away again shows that the wander is active, not just flagged.
        RunUntil(() => !Near(Grand, held, 0.1f), 60);
        TapAt(new Vector3(1, 0, 0));
        Assert.NotNull(Sevan.data.movementData);                 // the player is free again
    }

    [Fact]
    public void MissingDialogFileOpensNothing()
    {
        StartInVillage();
        Gm.OpenDialog("NoSuchDialog", CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("Grand"));
        EngineHost.Step();
        // The missing file is reported in the log, and no dialog state is changed.
        Assert.Contains("Error: CANT FIND ASSSET! DialogFiles/NoSuchDialog", EngineHost.Log);
        Assert.False(D.content_UI.activeSelf);
        Assert.False(Gm.gameStateData.isDialogueOn);
        Assert.True(Gm.ui.gameObject.activeSelf);
        TapAt(new Vector3(1, 0, 0));
        Assert.NotNull(Sevan.data.movementData);                 // the player is not blocked
    }
}
