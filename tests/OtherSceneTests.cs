/*
 * These tests drive scenes through Play, which gives each run a new temporary data folder with
 * written prefs, captures console output and forwards host commands. Assertions read GameObject
 * state and the logged "[scene]" and "[audio]" lines. The tests cover the screenshot hiding the
 * Canvas, help pages wrapping, the loading bar and the scene picked from the saved code, and the
 * UI box's input flag and font choice.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherSceneTests
{
    [Fact]
    public void TheCubeScenesScreenshotLeavesTheCanvasOut()
    {
        Play.Start("AR_lifangti");
        bool? canvas = null;
        // Reads the Canvas at the moment saving finishes, so the test sees its state during the
        // screenshot; if the event never fires, canvas stays null and the assertion below fails.
        System.Action<string> saved = path => canvas = Play.Find("Canvas").activeSelf;
        ScreenshotManager.ScreenshotFinishedSaving += saved;
        Play.Do("frames 1", "click ArLifangti SaveScreen", "frames 1");
        // The event is static, so the handler is removed before the test ends.
        ScreenshotManager.ScreenshotFinishedSaving -= saved;
        Assert.Equal(false, canvas);
        Assert.True(Play.Find("Canvas").activeSelf);
        // The data folder is fresh for each Play.Start, so exactly one saved file means one
        // screenshot.
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "zsdjytdyjtd")));
    }

    [Fact]
    public void HelpPagesWrapBothWaysWithTheirDotAndBackLoadsTheStartScene()
    {
        Play.Start("HelpScene");
        (string, string) Page() => (Play.Get<UnityEngine.UI.Image>("Canvas/Image").sprite.name,
            string.Concat(Enumerable.Range(1, 3).Where(i => Play.Find("Canvas/Dot" + i).activeSelf)));
        // Left from the first page wraps to the third.
        Play.Do("frames 1", "click Help leftButton");
        Assert.Equal(("help3", "3"), Page());
        Play.Do("click Help RightButton");
        Assert.Equal(("help1", "1"), Page());
        Play.Do("click Help RightButton");
        Assert.Equal(("help2", "2"), Page());
        Play.Do("click Help leftButton");
        Assert.Equal(("help1", "1"), Page());
        Assert.Contains("[audio] Directional Light plays OtherButton", Play.Output);
        Play.Do("click Help Back");
        Assert.Contains("[scene] StartScene", Play.Output);
    }

    [Fact]
    public void TheLoadingBarFollowsTheLoadThenFillsAndOnlyThenTheSceneSwitches()
    {
        Play.Start("LoadingScene", "thisAPPCode=09\nTIME=600\n");
        var slider = Play.Get<Slider>("Canvas/Slider");
        Play.Do("frames 30");
        Assert.InRange(slider.value, 0.28f, 0.32f);
        // Steps one frame at a time, capped at 200 so a bar that never fills ends the loop.
        for (int i = 0; i < 200 && slider.value < 1; i++) Play.Do("frames 1");
        // On the frame the bar reaches 1 the loading scene is still there; the switch comes one
        // frame later.
        Assert.NotNull(Play.Find("Loading"));
        Play.Do("frames 1");
        Assert.Contains("[scene] AR_zhiye", Play.Output);
    }

    [Theory]
    [InlineData("09", "AR_zhiye")]
    [InlineData("010", "AR_shengxiao")]
    [InlineData("08", "AR_lifangti")]
    [InlineData("07", "AR_jieri")]
    [InlineData("06", "AR_jiaotong")]
    [InlineData("015", "five")]
    [InlineData(null, "AR_test")]
    public void TheSavedCodeChoosesTheScene(string code, string scene)
    {
        // No code gives empty prefs, which must fall back to AR_test.
        Play.Start("LoadingScene", code == null ? "" : "thisAPPCode=" + code + "\n");
        Play.Do("frames 120");
        Assert.Contains("[scene] " + scene, Play.Output);
    }

    [Fact]
    public void TheUIBoxMarksGUIInputOnAPressAndPicksTheFontByDensity()
    {
        Play.Start("StartScene");
        // The flag is static and outlives earlier tests, so it is reset first.
        InputController.GUIInput = false;
        var box = new SampleAppUIBox();
        box.Draw();
        Assert.False(InputController.GUIInput);
        Input.SetTouch(TouchPhase.Began, new Vector2(10, 10));
        box.Draw();
        Assert.True(InputController.GUIInput);
        Assert.Equal("SourceSansPro-Regular", box.font.name);
        // font is read fresh on each access, so changing dpi alone switches it to the big variant.
        Screen.dpi = 300;
        Assert.Equal("SourceSansPro-Regular_big_xhdpi", box.font.name);
        Screen.dpi = 0;
        // With dpi back at 0, a 1200x1848 resolution still selects the big font.
        Screen.SetResolution(1200, 1848, true);
        Assert.Equal("SourceSansPro-Regular_big_xhdpi", box.font.name);
    }
}
