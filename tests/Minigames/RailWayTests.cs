using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.RailWay;

/// <summary>RailWay (shared/minigames.md §6) on MinigameLayouts1.RailWay.</summary>
public class RailWayTests : MinigameTest1
{
    RailWayManager m;
    RailLevel Level { get { return m.levels[0]; } }

    /// <summary>Opens it and waits until the cart has rolled in and the Go button shows.</summary>
    void Start()
    {
        m = Open<RailWayManager>("RailWay");
        RunUntil(() => m.button.gameObject.activeSelf);
    }

    void Go() { m.button.GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void TheFittingRailSwappedInLeadsTheCartToTheEnd()
    {
        Start();
        var fit = Level.GetSlot(0, 1).rail;
        Drag(At(fit), At(Level.endSlot));
        Assert.Same(fit, Level.endSlot.rail);
        Assert.Equal(RailType.Straight_V, Level.GetSlot(0, 1).rail.type);
        Go();
        RunUntil(() => ended);
    }

    [Fact]
    public void AStaticRailStaysAndADeadEndSendsTheCartBackToTheStart()
    {
        Start();
        Slot start = Level.startSlot, spare = Level.GetSlot(0, 1);
        Rail fixedRail = start.rail, spareRail = spare.rail;
        Drag(At(fixedRail), At(spare)); // static: it does not move
        Drag(At(spareRail), At(start)); // a static rail's slot: it goes back
        EngineHost.Run(0.5f);
        Assert.Same(fixedRail, start.rail);
        Assert.Same(spareRail, spare.rail);
        Assert.True((Vector2)spareRail.transform.position == (Vector2)spare.transform.position);

        Go(); // the end slot holds a vertical rail: a dead end
        Assert.False(m.button.gameObject.activeSelf);
        RunUntil(() => m.button.gameObject.activeSelf);
        Assert.True((Vector2)m.player.position == new Vector2(start.transform.position.x - RailWayManager.blockSize / 2, start.transform.position.y));
        Assert.False(ended);
    }
}
