using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.Fishing;

/// <summary>Fishing (shared/minigames.md §4) on the example's MG[Fishing], or on it with more to catch.</summary>
public class FishingTests : MinigameTest1
{
    FishingManager m;

    Bucket Bucket { get { return m.buckets[0].GetComponent<Bucket>(); } }
    bool Sorting { get { return m.trashToBucketScreen.activeSelf; } }

    void Start(int capacity = 0, bool fish = false)
    {
        if (capacity > 0) EngineHost.RegisterPrefab("Minigames/MG[Fishing]", () => MinigameLayouts1.FishingFor(capacity, fish));
        m = Open<FishingManager>("Fishing");
    }

    /// <summary>Throws the hook at the item (the trash in sight by default) and waits for the catch.</summary>
    void Catch(GameObject item = null)
    {
        EngineHost.Tap(At(item ?? m.trashManager.GetComponent<TrashManager>().Trashes.First(t => t.activeSelf)));
        RunUntil(() => Sorting, 3);
    }

    [Fact]
    public void ACatchSortedIntoItsBucketFillsItAndEndsTheGame()
    {
        Start();
        Catch();
        Assert.True(m.draggingItem.activeSelf);
        EngineHost.Step();
        Assert.False(m.trashManager.GetComponent<TrashManager>().Trashes[0].activeSelf); // on the hook, not back in the sea
        Click(Bucket);
        Assert.Equal(1, Bucket.numOfTrashes);
        RunUntil(() => ended);
    }

    [Fact]
    public void AWrongBucketOrTheTimeoutThrowsTheCatchBack()
    {
        Start();
        m.itemCollection[0].itemType = ItemType.Metal; // a can: the plastic bucket is the wrong one
        Catch();
        Drag(At(m.draggingItem), At(Bucket));
        RunUntil(() => !Sorting, 2);
        Assert.Equal(0, Bucket.numOfTrashes);
        EngineHost.Step(); // the trash thrown back swims again

        Catch();
        EngineHost.Run(2.5f);
        Assert.True(Sorting);
        RunUntil(() => !Sorting, 2);
        Assert.Equal(0, Bucket.numOfTrashes);
        Assert.False(ended);
    }

    [Fact]
    public void AFishEmptiesTheBucket()
    {
        Start(2, true);
        Catch();
        Click(Bucket);
        RunUntil(() => !Sorting);
        Assert.Equal(1, Bucket.numOfTrashes);

        Catch(m.swimmingItems[0]);
        Click(Bucket);
        RunUntil(() => !Sorting);
        Assert.Equal(0, Bucket.numOfTrashes);
        Assert.False(Bucket.itemsInBucket[0].item.activeSelf);
        Assert.False(ended);
    }

    [Fact]
    public void TheSeaFollowsTheCountAndKeepsItsLastPicture()
    {
        Start(5); // 3 pictures for 5: one a catch, the last one stays for the rest
        for (int n = 1; n <= 4; n++)
        {
            Catch();
            Click(Bucket);
            Assert.Equal(m.seaSprites[Math.Min(n, 3) - 1], m.sea.GetComponent<SpriteRenderer>().sprite);
            RunUntil(() => !Sorting);
        }
        Assert.False(ended);
    }
}
