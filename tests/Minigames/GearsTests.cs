/*
 * Tests Gears, finding gears and slots by name under the minigame's root. Move drags a gear and
 * waits half a second for it to settle. Dropping Gear_1 on the target ends the game at once. With
 * Gear_2 meshed beside Gear_0, a gear on the target jams the set until Gear_2 is lifted. Drops off
 * a free slot land on a free inventory slot.
 */
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.Gears;

/// <summary>Gears (shared/minigames.md §5) on MinigameLayouts1.Gears.</summary>
public class GearsTests : MinigameTest1
{
    /// <summary>
    /// Transform.Find returns null for an unknown name, so a wrong name fails with a
    /// NullReferenceException.
    /// </summary>
    static Gear Gear(string name) { return Current.transform.Find(name).GetComponent<Gear>(); }
    static Slot Slot(string name) { return Current.transform.Find(name).GetComponent<Slot>(); }

    /// <summary>Drags the gear to a world point and lets it settle.</summary>
    static void Move(string gear, Vector3 to)
    {
        Drag(At(Gear(gear)), At(to));
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void AGearOnTheTargetTurnedByTheOriginEndsTheGame()
    {
        Open<GearsManager>("Gears_0");
        Drag(At(Gear("Gear_1")), At(Slot("Slot_Target")));
        RunUntil(() => ended);
    }

    [Fact]
    public void MeshedGearsTurnOppositeWaysAndARingOfThreeJamsUntilOneIsLifted()
    {
        var m = Open<GearsManager>("Gears_0");
        Move("Gear_2", Slot("Slot_Side").transform.position);
        // Meshed gears have dir values of opposite sign.
        Assert.Equal(-Gear("Gear_0").dir, Gear("Gear_2").dir);
        Assert.False(Gear("Gear_2").spin.isBroken);

        Move("Gear_1", Slot("Slot_Target").transform.position);
        // With Gear_0, Gear_2 and Gear_1 all meshed, the test name's ring of three, Gear_1 is
        // marked broken and the target's first wire shows wireOff.
        Assert.True(Gear("Gear_1").spin.isBroken);
        Assert.Same(m.wireOff, m.targets[0].wires[0].sprite);
        Assert.False(ended);

        // Lifting Gear_2 to the inventory breaks the ring, and the target gear turns.
        Drag(At(Gear("Gear_2")), At(Slot("Slot_Inv_1")));
        RunUntil(() => ended);
    }

    [Fact]
    public void AGearDroppedOffAFreeSlotGoesBackOrToAFreeInventorySlot()
    {
        Open<GearsManager>("Gears_0");
        // (-5, 2) is off every free slot, so the gear goes to Slot_Inv_0.
        Move("Gear_1", new Vector3(-5, 2));
        Assert.Same(Slot("Slot_Inv_0"), Gear("Gear_1").slot);
        Assert.True(Gear("Gear_1").transform.position == Slot("Slot_Inv_0").transform.position);

        Move("Gear_2", Slot("Slot_Side").transform.position);
        Move("Gear_2", Slot("Slot_Inv_0").transform.position); // taken: to the free one
        Assert.Same(Slot("Slot_Inv_1"), Gear("Gear_2").slot);
        // A gear in an inventory slot has no spin.
        Assert.Null(Gear("Gear_2").spin);
        Assert.True(Gear("Gear_2").transform.position == Slot("Slot_Inv_1").transform.position);

        Move("Gear_1", Slot("Slot_Side").transform.position);
        Move("Gear_2", new Vector3(0, -4)); // on the inventory panel, off its slots: to the first free one
        Assert.Same(Slot("Slot_Inv_0"), Gear("Gear_2").slot);
    }
}
