/*
 * xUnit tests that drive the level by the same route as the console. Each test gets its own Host
 * and says "start" to leave the menu. It then queues phrases and steps frames by hand while
 * reading back the player's position, velocity and sprite and the score texts. Say queues one
 * phrase, which the first of its frames delivers; the other frames only advance time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests
{
    private readonly Host host = new Host();

    private Vector3 Position => host.player.transform.position;
    private Vector2 Velocity => host.player.GetComponent<Rigidbody2D>().velocity;
    private string Sprite => host.player.GetComponent<SpriteRenderer>().sprite.name;

    private void Say(string phrase, int frames = 1)
    {
        host.heard.Enqueue(phrase);
        for (int i = 0; i < frames; i++)
        {
            host.Frame();
        }
    }

    [Fact]
    public void MenuLoadsTheLevelOnStartAndHearsNoOtherLine()
    {
        Say("run");
        Assert.Null(host.player);
        Say("start");
        Assert.NotNull(host.player);
    }

    [Fact]
    public void RunSpeedsUpToSevenFacingRightWithWalkSprites()
    {
        Say("start");
        // Each run adds 2 from a start of 3, up to a cap of 7.
        foreach (var speed in new[] { 3f, 5f, 7f, 7f })
        {
            Say("run");
            Assert.Equal(speed, Velocity.x);
        }
        Assert.Equal(5f, host.player.transform.localScale.x);
        var sprites = new HashSet<string>();
        for (int i = 0; i < 16; i++)
        {
            host.Frame();
            sprites.Add(Sprite);
        }
        Assert.Superset(new HashSet<string> { "walk1", "walk2" }, sprites);
    }

    [Fact]
    public void StopHaltsForGoodWhileCameraAndScoreFollow()
    {
        Say("start");
        Say("run", 30);
        Say("stop");
        var x = Position.x;
        Say("hello", 50);
        Assert.Equal(x, Position.x);
        Assert.Equal(x, host.camera.transform.position.x);
        // The score shows x rounded to two places, formatted as a float.
        Assert.Equal("Score: " + (float)System.Math.Round(x, 2), host.score.text);
    }

    [Fact]
    public void GoBackWalksLeftAndRunAfterItStartsAgainAtThree()
    {
        Say("start");
        Say("run");
        Say("run");
        Say("run");
        Say("go back");
        Assert.Equal(-1.25f, Velocity.x);
        Assert.Equal(-5f, host.player.transform.localScale.x);
        Say("run");
        Assert.Equal(3f, Velocity.x);
        Assert.Equal(5f, host.player.transform.localScale.x);
    }

    [Fact]
    public void JumpRisesFallsAndLandsAndIgnoresAJumpInTheAir()
    {
        Say("start");
        Say("jump", 10);
        Assert.Equal("jump", Sprite);
        Say("jump", 30);
        Assert.Equal("fall", Sprite);
        Say("hello", 30);
        Assert.Equal(0f, Position.y);
        Assert.Equal("idle", Sprite);
    }

    [Fact]
    public void TrapSendsBackKeepingTheHighScoreAndFinishShowsTheWinScreen()
    {
        Say("start");
        Assert.False(host.winScreen.enabled);
        Say("run", 100);
        Assert.Equal(0f, Position.x);
        // 66 frames at speed 3 make 66 × 0.06 = 3.96; one more reaches 4.02, inside the trap at x
        // 4.
        Assert.Equal("High Score: 3.96", host.highScore.text);
        // Placed just before the goal box at x 20 rather than run there.
        host.player.transform.position = new Vector3(19, 0, 0);
        Say("run", 30);
        Assert.True(host.winScreen.enabled);
    }
}
