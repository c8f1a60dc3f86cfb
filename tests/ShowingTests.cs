/*
 * These tests check the showing scene: turning the camera between stands, tilting every stand,
 * spinning the current model, tapping a model and going back. The helpers read Euler angles from
 * named objects and map yaw and tilt into a signed range so they compare with negative values.
 */
using UnityEngine;
using Xunit;

public class ShowingTests
{
    /// <summary>
    /// Maps 0..360 to -180..180, e.g. 240 gives (420 % 360) - 180 = -120, and 350 gives -10.
    /// </summary>
    static float Signed(float angle) => (angle + 180) % 360 - 180;
    static float Yaw => Signed(Play.Find("Main Camera").transform.rotation.eulerAngles.y);
    static float Tilt(int stand) => Signed(Play.Find("Stand" + stand).transform.rotation.eulerAngles.x);
    static float Spin => Play.Find("Stand1/Model1").transform.localRotation.eulerAngles.y;

    [Fact]
    public void ButtonsAndKeysTurnBetweenTheStandsWithTheClickSound()
    {
        Play.Start("ShowingScene");
        // A single frame after Left the turn is only partway, at about 12 degrees.
        Play.Do("frames 60", "click \"Main Camera\" Left", "frames 1");
        Assert.InRange(Yaw, 11, 13);
        Assert.Contains("[audio] Directional Light plays OtherButton", Play.Output);
        // Left and A add 120 degrees and Right and D take 120 off, e.g. 120 + 120 = 240 reads as
        // -120; the 80 frames before each step let the previous turn finish.
        foreach (var (step, yaw) in new[] { ("key A", -120), ("key A", 0), ("click \"Main Camera\" Right", -120), ("key D", 120) })
        {
            Play.Do("frames 80", step, "frames 80");
            Assert.Equal(yaw, Yaw, 0);
        }
    }

    [Fact]
    public void KeysAndTouchesWaitForTheTurnToSettle()
    {
        Play.Start("ShowingScene");
        // A and W come while the Left turn is still running, so both are dropped: yaw ends at a
        // single 120 and the tilt stays 0.
        Play.Do("frames 60", "click \"Main Camera\" Left", "frames 1", "key A", "key W", "frames 80");
        Assert.Equal(120, Yaw, 0);
        Assert.Equal(0, Tilt(1));
    }

    [Fact]
    public void KeysAndVerticalSwipesTiltAllStandsWithinTheirLimits()
    {
        Play.Start("ShowingScene");
        Play.Do("frames 60", "key W 60");
        Assert.Equal(58, Tilt(1), 1);
        // Stand3 follows Stand1, so the tilt applies to every stand.
        Assert.Equal(Tilt(1), Tilt(3), 1);
        Play.Do("key S 60");
        Assert.Equal(-2, Tilt(1), 1);
        // A swipe with y rising from 300 to 340 brings Stand2 from -2 back to 0, and the reverse
        // swipe returns it to -2.
        Play.Do("touch began 900 300", "touch moved 900 340", "touch ended 900 340");
        Assert.Equal(0, Tilt(2), 1);
        Play.Do("touch began 900 340", "touch moved 900 300", "touch ended 900 300");
        Assert.Equal(-2, Tilt(2), 1);
    }

    [Fact]
    public void KeysAndHorizontalSwipesSpinTheCurrentModel()
    {
        Play.Start("ShowingScene");
        Play.Do("frames 60", "key Q 10");
        Assert.Equal(40, Spin, 1);
        // E and a 60-pixel rightward swipe together take 10 degrees off the 40 that Q set.
        Play.Do("key E 5", "touch began 800 900", "touch moved 860 900", "touch ended 860 900");
        Assert.Equal(30, Spin, 1);
    }

    [Fact]
    public void ATapOnAModelPlaysStThenDe()
    {
        Play.Start("ShowingScene");
        var animation = Play.Get<Animation>("Stand1/Model1");
        // Press and release at different points are not a tap, so nothing plays.
        Play.Do("frames 60", "touch began 960 540", "touch ended 100 540");
        Assert.Null(animation.playing);
        Play.Do("touch began 960 540", "touch ended 960 540");
        Assert.Equal("ST", animation.playing);
        Assert.Equal(new[] { "DE" }, animation.queued);
    }

    [Fact]
    public void BackLoadsTheStartScene()
    {
        Play.Start("ShowingScene");
        Play.Do("frames 1", "click \"Main Camera\" Back");
        Assert.Contains("[scene] StartScene", Play.Output);
    }
}
