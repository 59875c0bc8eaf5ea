using UnityEngine;
using Xunit;

/// <summary>Job 13: the camera follows the player, Focus and UnFocus, fades, pinch zoom.</summary>
public class CameraTests : Jobs4Test
{
    [Fact]
    public void TheCameraFollowsThePlayerFocusTakesItAwayAndUnFocusBringsItBack()
    {
        StartInVillage();
        Assert.True(Near(Cam.transform.position, Over(Sevan.position)));

        EngineHost.Tap(Cam.WorldToScreenPoint(new Vector3(2, 0, 2)));
        RunUntil(() => Near(Sevan.position, new Vector3(2, 0, 2), 0.3f));
        RunUntil(() => Near(Cam.transform.position, Over(Sevan.position)));

        // As the story's renovation scenes do: focus on a place, zoomed out, and wait for it.
        Vector3 well = GameObject.Find("Well").transform.position;
        bool focused = false;
        Gm.Cam.GetComponent<CameraFollow>().Focus(well, 9, () => focused = true);
        RunUntil(() => focused);
        Assert.True(Near(Cam.transform.position, Over(well)));
        Assert.Equal(9, Cam.orthographicSize, 0);

        // It holds there while the player walks.
        EngineHost.Tap(Cam.WorldToScreenPoint(new Vector3(-2, 0, 4)));
        RunUntil(() => Near(Sevan.position, new Vector3(-2, 0, 4), 0.3f));
        Assert.True(Near(Cam.transform.position, Over(well)));

        Gm.Cam.GetComponent<CameraFollow>().UnFocus();
        RunUntil(() => Near(Cam.transform.position, Over(Sevan.position)) && Mathf.Abs(Cam.orthographicSize - 6) < 0.05f);
    }

    [Fact]
    public void AFadeGoesToTheColourRunsItsCallbackAndComesBackAlsoWhilePaused()
    {
        StartInVillage();
        Press("Btn_Settings");
        Assert.True(Gm.isPaused);

        var grey = new Color(0.9f, 0.9f, 0.9f);
        Color atFade = Color.black;
        bool back = false;
        Gm.Fade(grey, () => atFade = FaderColor, () => back = true);
        Assert.True(Gm.fader.gameObject.activeSelf);
        RunUntil(() => back, 2);

        Assert.Equal(new Color(0.9f, 0.9f, 0.9f, 1), atFade);
        Assert.Equal(0, FaderColor.a);
        Assert.False(Gm.fader.gameObject.activeSelf);
        Assert.Equal(FadeState.None, Gm.fadeState);
    }

    [Fact]
    public void APinchZoomsWithinTheLocationsLimits()
    {
        StartInVillage();
        // Limits inside the camera's zoom stages (3 to 8), so the location's are what stop it.
        Gm.currentLocation.minZoom = 4;
        Gm.currentLocation.maxZoom = 7;

        Pinch(25);
        EngineHost.Run(6);
        Assert.Equal(4, Cam.orthographicSize, 2);
        Pinch(-25);
        EngineHost.Run(6);
        Assert.Equal(7, Cam.orthographicSize, 2);
    }

    /// <summary>Two fingers on the screen's centre, each moving `step` pixels a frame away from
    /// the other for ten frames (toward it if negative), then lifted.</summary>
    static void Pinch(float step)
    {
        for (int i = 0; i <= 10; i++)
        {
            float d = 300 + i * step;
            var delta = new Vector2(i == 0 ? 0 : step, 0);
            EngineHost.Touches(
                new Touch { fingerId = 0, position = new Vector2(960 - d, 540), deltaPosition = -delta, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved },
                new Touch { fingerId = 1, position = new Vector2(960 + d, 540), deltaPosition = delta, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            EngineHost.Step();
        }
        EngineHost.Touches();
        EngineHost.Step();
    }
}
