/*
 * Tests FindTheKeys by clicking a room key, waiting while its inventory key flies into place,
 * opening the safe and dragging the key onto the first lock. The true key ends the game. A wrong
 * key or a drop elsewhere returns the key to its place, and going back from the safe releases the
 * key from the lock after a delay.
 */
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.FindTheKeys;

/// <summary>FindTheKeys (shared/minigames.md §3) on MinigameLayouts1.FindTheKeys.</summary>
public class FindTheKeysTests : MinigameTest1
{
    /// <summary>
    /// Set by the first Take, which opens the minigame.
    /// </summary>
    FindTheKeysManager m;
    Lock Lock { get { return m.safeRoom.locks[0]; } }

    /// <summary>Clicks room key `id` and waits while its inventory key flies to its place.</summary>
    Key Take(int id)
    {
        m = m ?? Open<FindTheKeysManager>("FindTheKeys");
        // Key ids are 1-based, so id 1 is index 0 in both the room's keys and invKeys.
        Click(m.rooms[0].keys[id - 1].transform);
        EngineHost.Run(1);
        return m.invKeys[id - 1].GetComponent<Key>();
    }

    /// <summary>
    /// The button is found by its path under the minigame's root and clicked as an object.
    /// </summary>
    void Press(string button) { Click(Current.transform.Find(button)); }

    [Fact]
    public void TheTrueKeyInTheLockEndsTheGame()
    {
        var key = Take(1);
        Assert.True(m.rooms[0].keys[0] == null); // destroyed
        Press("Room/Btn_Safe");
        Assert.False(m.rooms[0].roomGameObject.activeSelf);
        // Key 1 is the true key; dropping it on the lock leads to the end.
        Drag(At(key), At(Lock));
        Assert.Same(key, Lock.passedKey);
        RunUntil(() => ended);
    }

    [Fact]
    public void AWrongKeyOrOneDroppedElsewhereGoesBackToItsPlace()
    {
        var key = Take(2);
        Vector2 place = key.transform.position;
        Press("Room/Btn_Safe");
        // The drop point (4, 1) is not on the lock, so after one second the key is back where it
        // was.
        Drag(At(key), At(new Vector3(4, 1)));
        EngineHost.Run(1);
        Assert.True(place == (Vector2)key.transform.position);

        // Key 2 is still taken into the lock as passedKey; the game does not end, and after Back
        // plus two seconds the lock is empty again.
        Drag(At(key), At(Lock));
        Assert.Same(key, Lock.passedKey);
        Press("Safe/Btn_Back"); // back in the room, the key in the lock is out of sight
        Assert.True(m.rooms[0].roomGameObject.activeSelf);
        Assert.False(key.gameObject.activeSelf);
        EngineHost.Run(2);
        Assert.Null(Lock.passedKey);
        Assert.True(key.gameObject.activeSelf);
        Assert.True(place == (Vector2)key.transform.position);
        Assert.False(ended);
    }
}
