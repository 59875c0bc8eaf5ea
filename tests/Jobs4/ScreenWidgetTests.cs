/*
 * Builds each self-running widget on bare objects with no game scene loaded, steps frames, and
 * checks what each one did on its own. The first test runs all six together on a 1440 by 1080
 * screen: the FPS label, a cloud moving only sideways, waves spawned and replaced, the girl's
 * frame order, the canvas scale, and the option cell size. The second test times one cloud against
 * its move/pause cycle, sampling inside each phase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 15: the self-running screen widgets, each on a small object as a scene holds it: the FPS
/// counter, a splash cloud, the water wave generator, the walking girl's sprite animation, the
/// canvas scaler and the dialog options' resize.
/// </summary>
public class ScreenWidgetTests : GameTest
{
    static Sprite Blank(string name)
    {
        // A blank 4 by 4 texture at 100 pixels per unit with a centred pivot, named so it can be
        // told apart; only references to it are compared.
        var s = Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    static SplashCloud Cloud(GameObject canvas, float moveTime, float pauseTime)
    {
        // Speed is fixed at 40; each test chooses the move and pause times.
        var cloud = Make.Img("Cloud", canvas, 400, 900, 300, 150).gameObject.AddComponent<SplashCloud>();
        cloud.speed = 40;
        cloud.moveTime = moveTime;
        cloud.pauseTime = pauseTime;
        return cloud;
    }

    [Fact]
    public void TheWidgetsCountDriftSpawnCycleAndSize()
    {
        EngineHost.SetScreen(1440, 1080);
        new GameObject("FPS").AddComponent<FPS>().color = Color.white;
        var canvas = Make.Ui("Canvas", null, 720, 540, 1440, 1080);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScalerThatActualyDoesAShit>();
        var cloud = (RectTransform)Cloud(canvas, 10, 1).transform;
        var options = Make.Ui("Options", canvas, 720, 600, 1200, 600);
        options.AddComponent<GridLayoutGroup>().cellSize = new Vector2(1200, 120);
        options.AddComponent<RPGOptionResize>().canvas = (RectTransform)canvas.transform;
        var sea = new GameObject("Sea").AddComponent<WaterWaveGenerator>();
        sea.waterWaveSprites = new[] { Blank("Wave_0"), Blank("Wave_1") };
        sea.windDirection = new Vector2(1, 0);
        sea.waveMoveSpeed = 2;
        var girl = Make.Sprite2D("Girl", null, 0, 0).GetComponent<SpriteRenderer>();
        girl.gameObject.AddComponent<AnimationSprite>().speed = 2;

        // The test keeps the starting height and accumulates the absolute sideways steps, so a
        // cloud that turns back still adds to its path.
        float cloudY = cloud.anchoredPosition.y, cloudPath = 0;
        var frames = new List<string>();
        // At the asserted 30 fps, 75 frames are 2.5 s, which at two frames a second gives the five
        // frame changes expected below.
        for (int i = 0; i < 75; i++)
        {
            Vector2 was = cloud.anchoredPosition;
            EngineHost.Step();
            cloudPath += Mathf.Abs(cloud.anchoredPosition.x - was.x);
            // The height may never change, so the cloud only drifts horizontally.
            Assert.Equal(cloudY, cloud.anchoredPosition.y);
            // A name is added only when it differs from the last one, giving the frame order
            // without repeats.
            if (girl.sprite != null && frames.LastOrDefault() != girl.sprite.name) frames.Add(girl.sprite.name);
        }

        // The counter draws exactly one GUI label.
        Assert.Equal(new[] { "30 fps" }, EngineHost.GuiLabels());
        Assert.True(cloudPath > 5, "the cloud drifted " + cloudPath + " px");
        var waves = sea.GetComponentsInChildren<SpriteRenderer>();
        // After these frames the generator holds three waves, the first near x = -5, each using
        // one of its sprites.
        Assert.Equal(3, waves.Length);
        Assert.All(waves, w => Assert.Contains(w.sprite, sea.waterWaveSprites));
        Assert.InRange(waves[0].transform.position.x, -6, -4);
        EngineHost.Run(30);                                      // each wave goes once past x = 10
        Assert.InRange(sea.GetComponentsInChildren<SpriteRenderer>().Length, 9, 11);
        // Two frames a second, from the second on, wrapping after the fourth (Images/Girl_Walk holds four).
        Assert.Equal(new[] { "Girl_Walk_1", "Girl_Walk_2", "Girl_Walk_3", "Girl_Walk_0", "Girl_Walk_1" }, frames);
        // The scaler has set the canvas scale to 0.75.
        Assert.Equal(0.75f, canvas.transform.localScale.x, 3);
        Assert.Equal(new Vector2(1454.4f, 120), options.GetComponent<GridLayoutGroup>().cellSize);
    }

    [Fact]
    public void ACloudDriftsForMoveTimeThenRestsForPauseTime()
    {
        var canvas = Make.Ui("Canvas", null, 960, 540, 1920, 1080);
        canvas.AddComponent<Canvas>();
        var cloud = (RectTransform)Cloud(canvas, 1, 0.5f).transform;
        // One frame starts the cloud, which the comment below counts as 0.03 s.
        EngineHost.Step();

        // The helper runs to `from`, records x, runs on to `to`, and returns the distance covered.
        // Run is given durations, so the current time is subtracted from each target.
        float DriftBetween(float from, float to)
        {
            EngineHost.Run(from - Time.time);
            float x = cloud.anchoredPosition.x;
            EngineHost.Run(to - Time.time);
            return Mathf.Abs(cloud.anchoredPosition.x - x);
        }
        // Started at 0.03 s: drifts until 1.03, rests until 1.53, drifts again until 2.53.
        Assert.NotEqual(0, DriftBetween(0.1f, 0.95f));
        // The window 1.1 to 1.45 s lies inside the rest from 1.03 to 1.53 s, away from both edges,
        // so frame timing cannot blur it.
        Assert.Equal(0, DriftBetween(1.1f, 1.45f));
        Assert.NotEqual(0, DriftBetween(1.6f, 1.95f));
        Assert.NotEqual(0, DriftBetween(2.1f, 2.45f));
    }
}
