/*
 * Tests TrueStory on the layout from MinigameLayouts1.TrueStory. Each test opens the game, uses
 * one swap to put the two pictures in or out of order, then presses Submit. The right order ends
 * the game through the open callback. A wrong order shows the caged scene and blocks drags until
 * the canvas returns, and play then resumes with a distinct picture in each slot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.TrueStory;

/// <summary>TrueStory (shared/minigames.md §7) on MinigameLayouts1.TrueStory.</summary>
public class TrueStoryTests : MinigameTest1
{
    TrueStoryManager m;

    Slot Slot(int i) { return m.slots[i].GetComponent<Slot>(); }
    /// <summary>
    /// True when slot i holds the picture whose TSImage index is i. With two pictures, one Swap
    /// flips this either way.
    /// </summary>
    bool InOrder { get { return Enumerable.Range(0, 2).All(i => Slot(i).image.GetComponent<TSImage>().index == i); } }

    /// <summary>Drags slot 0's picture onto slot 1: the two swap.</summary>
    void Swap()
    {
        var first = Slot(0).image;
        Drag(At(Slot(0)), At(Slot(1)));
        Assert.Same(first, Slot(1).image);
    }

    /// <summary>
    /// Finds the button by the path its layout name gives and invokes onClick directly instead of
    /// tapping it.
    /// </summary>
    void Submit() { Current.transform.Find("Canvas/Btn_Submit").GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void ThePicturesInOrderSubmittedEndTheGame()
    {
        m = Open<TrueStoryManager>("TrueStory");
        if (!InOrder) Swap();
        Submit();
        RunUntil(() => ended);
    }

    [Fact]
    public void AWrongOrderCagesSevanThenReshuffles()
    {
        m = Open<TrueStoryManager>("TrueStory");
        if (InOrder) Swap();
        var picture = Slot(0).image;
        Drag(At(Slot(0)), At(new Vector3(0, 4))); // off the slots: it goes back
        Assert.True(picture.position == new Vector3(Slot(0).transform.position.x, 0, -10));

        Submit();
        Assert.True(m.cagedSevan.gameObject.activeSelf);
        Assert.False(m.canvas.gameObject.activeSelf);
        Drag(At(Slot(0)), At(Slot(1))); // no moves while caged
        Assert.Same(picture, Slot(0).image);

        // The canvas showing again marks the end of the caged scene.
        RunUntil(() => m.canvas.gameObject.activeSelf);
        Assert.False(m.cagedSevan.gameObject.activeSelf);
        Assert.True(m.playing);
        Assert.Equal(2, m.slots.Select(s => s.GetComponent<Slot>().image).Distinct().Count());
        Assert.False(ended);
    }
}
