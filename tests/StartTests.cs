using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

public class StartTests
{
    [Fact]
    public void ARSceneStartsTheBackCameraAndMakesTheTimerOnce()
    {
        Play.Start("AR_test");
        Play.Do("frames 3", "load AR_test", "frames 3");
        Assert.True(CameraDevice.Instance.started);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.Single(Object.FindObjectsOfType(typeof(TimeScript)));
        Assert.NotNull(GameObject.Find("Jishiqi(Clone)"));
    }
}
