using UnityEngine;
using Xunit;

public class RaceTests : World
{
    [Fact]
    public void Race_counts_down_spawns_the_vehicle_and_times_out_into_a_crash()
    {
        LevelSelectionScript.levelIndexNo = 0;
        Start("Game");
        var menu = MenuManager.Instance;
        Run(2.5f);
        Assert.True(menu._LoadScreen.activeSelf);
        Assert.Equal("2", menu._LoadingLabel.text);
        Assert.True(Motorcycle_Controller.Instance.rearWheel.freezeRotation);
        Run(2f);
        Assert.Equal("GO", menu._LoadingLabel.text);
        Assert.False(menu._LoadScreen.activeSelf);
        Assert.True(menu._GameScreen2.activeSelf);
        Assert.Equal("Level 1", menu._LevelLabel.text);
        var bike = Motorcycle_Controller.Instance;
        Assert.Equal("ATV0(Clone)", bike.gameObject.name);
        Assert.Equal(2f, bike.transform.position.y);
        Assert.False(bike.rearWheel.freezeRotation);
        Assert.Equal("Time 00:56", menu._TimeLabel.text);
        Assert.Equal("Distance To Finish: 250m", menu._DistanceLabel.text);

        Engine.Press(KeyCode.UpArrow);
        Run(0.5f);
        Assert.True(bike.accelerate);
        Assert.True(bike.rearWheel.angularVelocity.magnitude > 0);
        Engine.Release(KeyCode.UpArrow);
        Engine.Step();
        Assert.False(bike.accelerate);

        Run(54f);
        Assert.False(menu._CrashedScreen.activeSelf);
        Run(1.5f);
        Assert.True(menu._CrashedScreen.activeSelf);
        Assert.False(menu._GameScreen2.activeSelf);
        Assert.Equal(0, Logged("ERROR"));
    }
}
