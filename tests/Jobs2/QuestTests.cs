/*
 * Ticks quests the way the story does and checks the diary: its notification, its icon sprites,
 * and the minigame confirmation behind a finished quest's icon. StartWithDiaryArt gives every
 * DiaryIcon two distinct blank sprites, so IconOf can tell a ticked quest (coloured) from an
 * unticked one (black and white) by reference. The last test drives QuestList directly, by index,
 * by an unknown index and by name, and reads it back through a save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 8: quests and the diary (QuestList, Quest, Diary, DiaryIcon, DiaryNotification).</summary>
public class QuestTests : VillageTest
{
    /// <summary>
    /// These are set fresh on each StartWithDiaryArt and compared by reference in the asserts.
    /// </summary>
    static Sprite bnw, colored;

    /// <summary>The village, with a black-and-white and a coloured sprite on every diary icon.</summary>
    static void StartWithDiaryArt()
    {
        StartInVillage();
        bnw = Blank("bnw");
        colored = Blank("colored");
        foreach (DiaryIcon icon in Gm.diary.GetComponent<Diary>().icons)
        {
            icon.bnw = bnw;
            icon.colored = colored;
        }
    }

    static Sprite IconOf(string quest)
    {
        // Single throws unless exactly one icon has that quest name.
        return Gm.diary.GetComponent<Diary>().icons.Single(i => i.questName == quest).GetComponent<Image>().sprite;
    }

    /// <summary>What the story does when a quest's minigame is won (e.g. event 1 for Fishing).</summary>
    static void TickAsTheStoryDoes(string quest)
    {
        Player.GetPlayer().data.questList.Check(quest);
        // Notify is what turns the diary notification image on.
        Gm.diaryNotification.Notify();
    }

    [Fact]
    public void TickedQuestIsColouredInTheDiaryAndItsIconReplaysTheMinigame()
    {
        StartWithDiaryArt();
        TickAsTheStoryDoes("Fishing");
        Assert.True(Gm.diaryNotification.GetComponent<Image>().enabled);

        Press("Btn_Diary");
        Assert.True(Gm.diary.gameObject.activeSelf);
        // Opening the diary pauses the game and clears the notification.
        Assert.True(Gm.isPaused);
        Assert.False(Gm.diaryNotification.GetComponent<Image>().enabled);
        Assert.Same(colored, IconOf("Fishing"));
        Assert.Same(bnw, IconOf("ForestKeeper"));

        // Only a ticked quest's icon opens the minigame confirmation.
        Press("Btn_Diary_Fishing");
        Assert.True(Gm.mgConfScr.gameObject.activeSelf);
        Press("Btn_MGConfirm");
        Assert.False(Gm.diary.gameObject.activeSelf);
        // Confirming closes the diary, unpauses the game and spawns the quest's minigame clone.
        Assert.False(Gm.isPaused);
        RunUntil(() => Gm.currentMiniGame != null, 3);
        Assert.Equal("MG[Fishing](Clone)", Gm.currentMiniGame.name);
    }

    [Fact]
    public void UnfinishedQuestIconOpensNothingAndCancelClosesTheConfirmation()
    {
        StartWithDiaryArt();
        TickAsTheStoryDoes("Fishing");
        Press("Btn_Diary");
        Press("Btn_Diary_ForestKeeper");
        // The icon of an unticked quest does not open the confirmation.
        Assert.False(Gm.mgConfScr.gameObject.activeSelf);

        Press("Btn_Diary_Fishing");
        Press("Btn_MGCancel");
        Assert.False(Gm.mgConfScr.gameObject.activeSelf);
        Assert.True(Gm.diary.gameObject.activeSelf);
        Assert.Null(Gm.currentMiniGame);
    }

    [Fact]
    public void QuestListFileAddsStartsAndEndsQuests()
    {
        StartInVillage();
        QuestList q = Player.GetPlayer().data.questList;

        // With false, the quest is added without starting, so no minigame appears.
        q.AddQuest(1, false);                                    // ForestKeeper, not started
        // An unknown index adds nothing.
        q.AddQuest(99);                                          // no such quest
        Assert.Equal(new[] { "ForestKeeper" }, q.quests.Select(x => x.name));
        Assert.Null(Gm.currentMiniGame);

        // Adding by name starts the quest, which here spawns the Opening minigame.
        q.AddQuest("Fishing");                                   // starts event 1: the Opening
        RunUntil(() => Gm.currentMiniGame != null, 3);
        Assert.Equal("MG[Opening](Clone)", Gm.currentMiniGame.name);

        q.quests[0].End();
        Gm.AutoSave();
        // The list read from the save keeps the order of addition and the completion set by End.
        QuestList saved = Gm.LoadSave().playerData.questList;
        Assert.Equal(new[] { "ForestKeeper", "Fishing" }, saved.quests.Select(x => x.name));
        Assert.True(saved.quests[0].isCompleted);
        Assert.False(saved.quests[1].isCompleted);
    }
}
