using UnityEngine;
using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void Runs()
    {
        var go = new GameObject("x");
        EngineHost.Step();
        Assert.True(go);
    }
}
