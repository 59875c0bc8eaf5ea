using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 14: world markers for the current location's target marks, edge cursors for
/// those off the screen (TargetMarksUI on the game UI).</summary>
public class TargetMarkTests : Jobs4Test
{
    static TargetMarksUI Cursors { get { return (TargetMarksUI)Object.FindObjectOfType(typeof(TargetMarksUI)); } }

    static Vector3[] Markers { get { return Gm.targetMarks.Select(m => m.transform.position).ToArray(); } }

    /// <summary>As the story sets a goal: AddTargetMark, then UpdateTargetMarks.</summary>
    static void Mark(string name, string location, Vector3 at)
    {
        Gm.AddTargetMark(new TargetMark(name, location, at));
        Gm.UpdateTargetMarks();
        EngineHost.Step();
    }

    [Fact]
    public void MarkersOfTheLocationStandAtTheirPointsAndOffScreenOnesGetACursorAtTheEdge()
    {
        StartInVillage();
        Vector3 far = new Vector3(-18, 0, 18), near = Sevan.position;
        Mark("Far", "Village", far);
        Mark("Inside", "House", Vector3.zero);
        Mark("Near", "Village", near);

        Assert.Equal(new[] { far, near }, Markers);

        // Far is above the screen: its cursor sits on the top edge under it, pointing inward.
        Vector2 farOnScreen = Cam.WorldToScreenPoint(far);
        Assert.True(farOnScreen.y > 1080);
        var cursors = Cursors.cursors;
        Assert.Equal(2, cursors.Count);
        Assert.True(cursors[0].activeSelf);
        Assert.Equal(new Vector2(farOnScreen.x, 1080), (Vector2)cursors[0].transform.position);
        Assert.True(Vector2.Angle(cursors[0].transform.up, new Vector2(960, 540) - farOnScreen) < 1);
        Assert.False(cursors[1].activeSelf);
    }

    [Fact]
    public void MarkersAndCursorsFollowTheLocationAndGoWithTheirMarks()
    {
        StartInVillage();
        Mark("Far", "Village", new Vector3(-18, 0, 18));
        Mark("Inside", "House", new Vector3(20, 0, 20));

        Gm.OpenLocation("House");
        RunUntil(() => Gm.currentLocation.locationName == "House");
        EngineHost.Step();
        Assert.Equal(new[] { new Vector3(20, 0, 20) }, Markers);
        Assert.Single(Cursors.cursors);
        Assert.True(Cursors.cursors[0].activeSelf);

        Gm.RemoveTargetMark("Inside");
        Gm.UpdateTargetMarks();
        EngineHost.Step();
        Assert.Empty(Markers);
        Assert.Empty(Cursors.cursors);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Target"));
    }
}
