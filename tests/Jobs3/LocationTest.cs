using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 12: the village's Door_House opens the House (a secondary location; PlayerControlTests
/// goes there and back); a game saved in the House resumes there.</summary>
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
