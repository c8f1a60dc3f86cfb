/*
 * Runs the AR scene from start to finish through a test host. Each test starts the scene "AR_test"
 * with Play.Start, then drives it with cards from Card.Read and command strings passed to Play.Do.
 * It checks what results: objects, materials, button sprites, audio and console output. The
 * commands include "frames N" to advance N frames, "click <object> <handler>", "camera <picture
 * file>", "track <card> <status>", "visible <object> on", "key", "touch" and "load". Two tests
 * call Play.Start a second time to begin again with other settings.
 */
using System.IO;
using System.Linq;
using cn.sharerec;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class ARTests
{
    /// <summary>
    /// These helpers read state by scene path: a renderer's material, the sprite name of a button
    /// under Canvas/MainPanel/Right, and the narration AudioSource that sits on "Directional
    /// light".
    /// </summary>
    static Material Material(string path) => Play.Get<Renderer>(path).material;
    static string Sprite(string button) => Play.Get<UnityEngine.UI.Image>("Canvas/MainPanel/Right/" + button).sprite.name;
    static AudioSource Narration => Play.Get<AudioSource>("Directional light");

    [Fact]
    public void ReadingACardLoadsThePaintedModelWithEffectAndSound()
    {
        Play.Start("AR_test");
        Card.Read("card1");
        var bus = Play.Find("card1/TruePos/Bus");
        // Reading the card makes its Bus the current model before any frame has run.
        Assert.Same(bus, GameCollion.gc.nowModel);
        Play.Do("frames 1");
        Assert.Equal("公交车", Play.Get<Text>("NameText").text);
        var material = Material("card1/TruePos/Bus");
        // These are the same texture size and scales that the first theory row expects for a 64 by
        // 48 picture on a 1920 by 1080 screen.
        Assert.Equal((48, 64), (material.mainTexture.width, material.mainTexture.height));
        Assert.Equal((0.75f, 1f), (material.GetFloat("_xScale"), material.GetFloat("_yScale")));
        // This only checks that a projection matrix other than identity was set, by comparing
        // their text forms.
        Assert.NotEqual(Matrix4x4.identity.ToString(), material.GetMatrix("_MATRIX_MVP").ToString());
        Assert.Equal(Vector3.one, bus.transform.localScale);
        Assert.Contains("[audio] ARCamera plays texiaoyin", Play.Output);
        // The effect is an instantiated copy, so it is found under its "(Clone)" name. After 180
        // more frames it is gone.
        Assert.NotNull(GameObject.Find("NewEffect(Clone)"));
        Play.Do("frames 180");
        Assert.Null(GameObject.Find("NewEffect(Clone)"));
        // Pressing Go repaints from the new 80 by 40 picture, which arrives turned a quarter as 40
        // by 80.
        Play.Do("camera " + Card.Picture(80, 40), "click card1/TruePos/Bus Go", "frames 1");
        Assert.Equal((40, 80), (material.mainTexture.width, material.mainTexture.height));
    }

    [Fact]
    public void WithoutAPictureTheModelWaitsAndIsPaintedOnTheFirstUpdateAfterOne()
    {
        Play.Start("AR_test");
        Card.Read("card1", picture: false);
        var bus = Play.Find("card1/TruePos/Bus");
        // With no picture yet, the model is held at zero scale with no texture until a picture
        // arrives and a frame runs.
        Assert.Equal(Vector3.zero, bus.transform.localScale);
        Assert.Null(Material("card1/TruePos/Bus").mainTexture);
        Play.Do("camera " + Card.Picture(), "frames 1");
        Assert.Equal(Vector3.one, bus.transform.localScale);
        Assert.NotNull(Material("card1/TruePos/Bus").mainTexture);
    }

    [Fact]
    public void EveryPartOfAMultiPartModelIsPaintedAndItsRhymePlays()
    {
        Play.Start("AR_test");
        Card.Read("card2");
        // Both parts of the dragon get a texture. The rhyme plays on "Directional light", not on
        // ARCamera as the bus's effect sound does.
        Assert.NotNull(Material("card2/TruePos/Dragon/Body").mainTexture);
        Assert.NotNull(Material("card2/TruePos/Dragon/Tail").mainTexture);
        Assert.Contains("[audio] Directional light plays Dragon_SKL", Play.Output);
        Play.Do("camera " + Card.Picture(80, 40), "click card2/TruePos/Dragon Go", "frames 1");
        // The Tail is repainted too, and its width of 80 shows that card2's picture is not turned,
        // unlike card1's.
        Assert.Equal(80, Material("card2/TruePos/Dragon/Tail").mainTexture.width);
    }

    // Landscape turns the picture a quarter; the wider of picture and screen decides the scaled axis.
    [Theory]
    [InlineData("card1", 1920, 1080, 64, 48, 48, 64, 0.75f, 1f)]
    [InlineData("card1", 1080, 1920, 64, 48, 64, 48, 0.75f, 1f)]
    [InlineData("card1", 1920, 1080, 64, 32, 32, 64, 1f, 0.8889f)]
    [InlineData("card2", 1848, 1200, 64, 48, 64, 48, 1f, 1.169f)]
    public void PaintingFollowsTheScreenAndPictureRatios(string card, int screenWidth, int screenHeight, int width, int height, int textureWidth, int textureHeight, float xScale, float yScale)
    {
        Play.Start("AR_test");
        // The screen size and picture are set before the card is read without a picture of its
        // own, so painting uses exactly these sizes.
        Screen.SetResolution(screenWidth, screenHeight, true);
        Play.Do("camera " + Card.Picture(width, height));
        Card.Read(card, picture: false);
        var material = Material(card == "card1" ? "card1/TruePos/Bus" : "card2/TruePos/Dragon/Body");
        Assert.Equal((textureWidth, textureHeight), (material.mainTexture.width, material.mainTexture.height));
        // The expected scales fit the ratios. In row one the turned 48 by 64 texture gives 48/64 =
        // 0.75 on x. In row three, 32/64 = 0.5 is below the screen's 1080/1920 = 0.5625, so y
        // becomes 0.5/0.5625 ≈ 0.8889. Card2 stays unturned even on the wide 1848 by 1200 screen.
        Assert.Equal(xScale, material.GetFloat("_xScale"), 3);
        Assert.Equal(yScale, material.GetFloat("_yScale"), 3);
    }

    [Fact]
    public void TheGuideFollowsTheCorners()
    {
        Play.Start("AR_test");
        // The guide is the card's Quad: its colour's alpha is 0 while hidden and 0.5 while shown.
        Color Colour() => Material("card1/Quad").GetColor("_Color");
        Play.Do("frames 1");
        Assert.Equal(0, Colour().a);
        // With some corners seen, the guide shows the pink texture. With all four seen but the
        // card untracked, it is hidden again. Once tracked, it shows blue.
        Play.Do("visible card1/Corner1 on", "frames 1");
        Assert.Equal((0.5f, "Pink"), (Colour().a, Material("card1/Quad").mainTexture.name));
        Play.Do("visible card1/Corner2 on", "visible card1/Corner3 on", "visible card1/Corner4 on", "frames 1");
        Assert.Equal(0, Colour().a);
        Play.Do("track card1 TRACKED", "frames 1");
        Assert.Equal((0.5f, "Blue"), (Colour().a, Material("card1/Quad").mainTexture.name));
    }

    [Fact]
    public void ALostCardsModelFollowsTheCamera()
    {
        Play.Start("AR_test");
        Card.Read("card1");
        // Losing the card moves the model under ARCamera, 5 units ahead at three times its scale.
        Play.Do("track card1 NOT_FOUND");
        var bus = Play.Find("ARCamera/Bus").transform;
        Assert.Equal(new Vector3(0, 0, 5), bus.localPosition);
        Assert.Equal(new Vector3(3, 3, 3), bus.localScale);
    }

    [Fact]
    public void LockedTheModelStaysWhileAnotherCardIsSeenAndUnlockedItIsReplaced()
    {
        Play.Start("AR_test");
        Card.Read("card1");
        var bus = GameCollion.gc.nowModel;
        // Locking swaps the button sprite, and card2 being read then leaves the bus as the current
        // model.
        Play.Do("click \"Directional light\" Lock");
        Assert.Equal("btn_lock", Sprite("btn_Lock"));
        Card.Read("card2");
        Assert.Same(bus, GameCollion.gc.nowModel);
        // After unlocking, tracking card2 replaces the model within three frames and destroys the
        // bus. The check bus == null uses Object's operator, which counts a destroyed object as
        // null even though the test still holds the reference.
        Play.Do("click \"Directional light\" Lock", "track card2 TRACKED", "frames 3");
        Assert.Equal("btn_unlock", Sprite("btn_Lock"));
        Assert.Equal("Dragon", GameCollion.gc.nowModel.name);
        Assert.True(bus == null);
    }

    [Fact]
    public void LanguageSwitchesTheNameAndNarrationPlaysOnlyWhenNoneIs()
    {
        Play.Start("AR_test");
        Card.Read("card1");
        // The first narration has 100 frames to finish, so switching to English plays Bus_ENG at
        // once.
        Play.Do("frames 100", "click \"Directional light\" ShowENG", "frames 1");
        Assert.Equal(("Bus", "Bus_ENG", true), (Play.Get<Text>("NameText").text, Narration.clip.name, Narration.isPlaying));
        // ShowAudio comes one frame after Bus_CH started, so the clip is left alone even though
        // ChangeLung has already switched the button to btn_ENG.
        Play.Do("click \"Directional light\" ShowCH", "frames 1", "click \"Directional light\" ChangeLung", "click \"Directional light\" ShowAudio");
        Assert.Equal(("公交车", "Bus_CH", "btn_ENG"), (Play.Get<Text>("NameText").text, Narration.clip.name, Sprite("btn_Language")));
        // With the narration done after 100 frames, ShowAudio plays the English clip that
        // ChangeLung chose, and PlayBaiKe later plays Bus_BK the same way.
        Play.Do("frames 100", "click \"Directional light\" ShowAudio");
        Assert.Equal("Bus_ENG", Narration.clip.name);
        Play.Do("frames 100", "click \"Directional light\" PlayBaiKe");
        Assert.Equal("Bus_BK", Narration.clip.name);
    }

    [Fact]
    public void AScreenshotHasTheLogoAndNoButtonsAndBothComeBackAfter()
    {
        Play.Start("AR_test");
        Play.Do("frames 1");
        bool? logo = null, panel = null;
        // The handler runs when the screenshot is saved and records the logo and panel states at
        // that moment.
        System.Action<string> saved = path => (logo, panel) = (Play.Find("Canvas/Logo").activeSelf, Play.Find("Canvas/MainPanel").activeSelf);
        ScreenshotManager.ScreenshotFinishedSaving += saved;
        Play.Do("click \"Directional light\" SaveScreen", "frames 1");
        ScreenshotManager.ScreenshotFinishedSaving -= saved;
        Assert.Equal((true, false), (logo, panel));
        Assert.Equal((false, true), (Play.Find("Canvas/Logo").activeSelf, Play.Find("Canvas/MainPanel").activeSelf));
        // Exactly one file is expected, so the folder must hold nothing from an earlier run.
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "神笔涂鸦")));
    }

    [Fact]
    public void ARecordingStopsItselfAfter20SecondsAndOpensTheShare()
    {
        Play.Start("AR_test");
        Play.Do("frames 1", "click \"Directional light\" BeginShareREC_or_Stop");
        Assert.True(ShareREC.recording);
        // The recording started at the click survives 895 more frames and is stopped by 10 further
        // frames, after which the share opens.
        Play.Do("frames 895");
        Assert.True(ShareREC.recording);
        Play.Do("frames 10");
        Assert.Equal(("btn_REC_begin", false), (Sprite("btn_REC"), ShareREC.recording));
        Assert.Contains("[ShareREC] share opened: 神笔涂鸦", Play.Output);
        // A recording stopped by hand leaves no limit behind to cut the next one short.
        Play.Do("click \"Directional light\" BeginShareREC_or_Stop", "frames 300", "click \"Directional light\" BeginShareREC_or_Stop", "click \"Directional light\" BeginShareREC_or_Stop", "frames 800");
        // The restarted recording has run 800 frames, fewer than the 895 the first survived. Yet
        // 1100 frames have passed since the first start, more than the 905 that ended the first,
        // so a leftover limit would already have stopped it.
        Assert.True(ShareREC.recording);
    }

    [Fact]
    public void TheStopButtonIsLockedForTheFirstSeconds()
    {
        Play.Start("AR_test");
        // A stop click 100 frames into the recording is ignored. One after 300 frames stops it and
        // restores the begin sprite.
        Play.Do("frames 1", "click \"Directional light\" BeginShareREC_or_Stop", "frames 100", "click \"Directional light\" BeginShareREC_or_Stop");
        Assert.Equal(("btn_REC_stop", true), (Sprite("btn_REC"), ShareREC.recording));
        Play.Do("frames 200", "click \"Directional light\" BeginShareREC_or_Stop");
        Assert.Equal(("btn_REC_begin", false), (Sprite("btn_REC"), ShareREC.recording));
    }

    [Fact]
    public void ThePanelSlidesOutAndBackAndTheCameraSwitches()
    {
        Play.Start("AR_test");
        // PickOrPop plays the right panel's Out and In animations in turn, and ChangeCamera
        // switches between the front and back camera.
        Play.Do("frames 1", "click \"Directional light\" PickOrPop");
        Assert.Equal("Out", Play.Get<Animation>("Canvas/MainPanel/Right").playing);
        Play.Do("click \"Directional light\" PickOrPop", "click \"Directional light\" ChangeCamera");
        Assert.Equal("In", Play.Get<Animation>("Canvas/MainPanel/Right").playing);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Play.Do("click \"Directional light\" ChangeCamera");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
    }

    [Fact]
    public void TheTimeLeftShowsAndWhenItRunsOutTheAppQuitsASecondLater()
    {
        Play.Start("AR_test", "TIME=100\n");
        Play.Do("frames 1");
        // A TIME of 100 seconds shows as minutes and seconds, "1:40".
        Assert.Equal("1:40", Play.Get<Text>("Canvas/MainPanel/Buttom/Text").text);
        Play.Start("AR_test", "TIME=1\n");
        // With one second left, the TimeOver screen is up within 50 frames, but the quit only
        // comes in the 50 frames after that.
        Play.Do("frames 50");
        Assert.True(Play.Find("Canvas/TimeOver").activeSelf);
        Assert.False(Engine.quit);
        Play.Do("frames 50");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapeTwiceQuitsOnlyWithinTheWindow()
    {
        Play.Start("AR_test");
        // Two presses 40 frames apart do not quit, but a press 5 frames after the last one does,
        // so the window is longer than 5 frames and shorter than 40.
        Play.Do("key Escape", "frames 40", "key Escape");
        Assert.False(Engine.quit);
        Play.Do("frames 5", "key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheButtonsQuitAndLoadTheAlbumAndStartScenes()
    {
        Play.Start("AR_test");
        // After ToPhotoMaker, the AR scene is loaded again so that BackStartScene can be clicked.
        // Each scene load prints a "[scene] name" line.
        Play.Do("frames 1", "click \"Directional light\" ToPhotoMaker", "load AR_test", "frames 1", "click \"Directional light\" BackStartScene");
        Assert.Contains("[scene] xiangceScene", Play.Output);
        Assert.Contains("[scene] StartScene", Play.Output);
        Play.Start("AR_test");
        Play.Do("frames 1", "click \"Directional light\" Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ATapFocusesOnlyWhileNoModelIsOnScreen()
    {
        Play.Start("AR_test");
        // A tap with no model sets trigger-auto focus, and 50 frames later focus is back to
        // continuous. Once a card's model is shown, a tap leaves focus unchanged.
        Play.Do("frames 1", "touch began 100 100");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, CameraDevice.Instance.focusMode);
        Play.Do("frames 50");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
        Card.Read("card1");
        Play.Do("touch began 100 100");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
    }
}
