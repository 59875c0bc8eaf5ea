using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 12: the village's Door_House opens the House (a secondary location) and its
/// Door_Village leads back; the player appears at the exit with the entrance's key, and the
/// characters of each location respawn there.</summary>
public class LocationTest : Jobs3Test
{
    static Character Sevan { get { return Player.GetPlayer() ? Player.GetPlayer().GetComponent<Character>() : null; } }

    static Transform Find(string name)
    {
        return Object.FindObjectsOfType<Transform>().Single(t => t.name.Replace("(Clone)", "") == name);
    }

    /// <summary>A tap on an entrance's box, where the player sees it now.</summary>
    static void TapEntrance(string name)
    {
        Transform t = Find(name);
        EngineHost.Tap(Camera.main.WorldToScreenPoint(t.position + t.GetComponent<BoxCollider>().center));
    }

    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

    [Fact]
    public void AnEntranceOpensTheHouseAndItsDoorLeadsBackWithThePlayerAtTheMatchingExit()
    {
        Launch("Btn_English", withPlayer: true);
        Vector3 door = Find("Door_House").position, grand = Character.GetCharacter("Grand").transform.position;

        TapEntrance("Door_House");
        RunUntil(() => Gm.currentLocation.locationName == "House" && Sevan);

        Assert.Equal(LocationType.Secondary, Gm.currentLocation.type);
        Assert.False(Gm.currentMainLocation.gameObject.activeSelf);
        Assert.True(Flat(Sevan.transform.position, Find("Door_Village").position) < 0.1f);
        Assert.Equal("House", Sevan.data.existanceLocation);
        Assert.True(Character.GetCharacter("Grand") == null);
        Assert.Equal("House", Gm.gameStateData.locationName);

        var house = Gm.currentLocation;
        RunUntil(() => Gm.fadeState == FadeState.None);
        TapEntrance("Door_Village");
        RunUntil(() => Gm.currentLocation.locationName == "Village" && Sevan);

        Assert.True(house == null);
        Assert.True(Gm.currentLocation.gameObject.activeSelf);
        Assert.True(Flat(Sevan.transform.position, door) < 0.1f);
        Assert.True(Flat(Character.GetCharacter("Grand").transform.position, grand) < 0.1f);
    }

    [Fact]
    public void AGameSavedInTheHouseResumesThereWithThePlayerWhereHeWas()
    {
        Launch("Btn_English", withPlayer: true);
        TapEntrance("Door_House");
        RunUntil(() => Gm.currentLocation.locationName == "House" && Sevan && Gm.fadeState == FadeState.None);
        Vector3 at = Sevan.transform.position;
        Gm.AutoSave();

        EngineHost.LoadScene(MainScene.Name);
        EngineHost.Step();
        Press("Btn_Continue");
        RunUntil(() => Sevan);

        Assert.Equal("House", Gm.currentLocation.locationName);
        Assert.Equal("Village", Gm.currentMainLocation.locationName);
        Assert.False(Gm.currentMainLocation.gameObject.activeSelf);
        Assert.True(Flat(Sevan.transform.position, at) < 0.1f);
        Assert.True(Character.GetCharacter("Grand") == null);
    }
}
