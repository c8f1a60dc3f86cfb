/*
 * One test starts AR_test with half volume, then loads it again to check that the back camera is
 * started, only one TimeScript exists, every AudioSource follows SOUND and the screen is
 * landscape.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class StartTests
{
    [Fact]
    public void ARSceneStartsTheBackCameraMakesTheTimerOnceAndSetsTheVolume()
    {
        Play.Start("AR_test", "TIME=600\nSOUND=0.5\n");
        // Loading the scene a second time is what would expose a duplicated timer.
        Play.Do("frames 3", "load AR_test", "frames 3");
        Assert.True(CameraDevice.Instance.started);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.Single(Object.FindObjectsOfType(typeof(TimeScript)));
        Assert.All(Object.FindObjectsOfType(typeof(AudioSource)), a => Assert.Equal(0.5f, ((AudioSource)a).volume));
        Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
    }
}
