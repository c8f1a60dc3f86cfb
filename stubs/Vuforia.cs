// Stand-in for the Vuforia AR SDK (Vuforia): the device camera, its picture and the trackers' reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();

        CameraDirection direction = CameraDirection.CAMERA_DEFAULT;
        bool initialised;
        HashSet<Image.PIXEL_FORMAT> formats = new HashSet<Image.PIXEL_FORMAT>();
        Image picture;
        public bool started { get; private set; }
        public FocusMode focusMode { get; private set; }

        public bool Init(CameraDirection cameraDirection)
        {
            direction = cameraDirection;
            initialised = true;
            Console.WriteLine("[camera] init " + cameraDirection);
            return true;
        }

        public bool Start()
        {
            if (!initialised) return false;
            if (!started) Console.WriteLine("[camera] start " + direction);
            return started = true;
        }

        public bool Stop()
        {
            if (started) Console.WriteLine("[camera] stop");
            started = false;
            return true;
        }

        public bool Deinit()
        {
            initialised = false;
            return true;
        }

        public CameraDirection GetCameraDirection() => direction;

        /// <summary>
        /// Every mode is accepted here, while on a device Vuforia returns false when the camera
        /// does not support the requested mode.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            focusMode = mode;
            Console.WriteLine("[camera] focus mode " + mode);
            return true;
        }

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (enabled) formats.Add(format); else formats.Remove(format);
            return true;
        }

        // Null until the format is registered and the running camera has a picture.
        public Image GetCameraImage(Image.PIXEL_FORMAT format) => started && formats.Contains(format) ? picture : null;

        /// <summary>From now on the camera sees this picture (PNG or JPEG).</summary>
        public void SetPicture(string file)
        {
            var result = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlue);
            picture = new Image { Width = result.Width, Height = result.Height, pixels = result.Data };
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { RGB888 }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        internal byte[] pixels;

        // Resizes the texture to the picture and copies its pixels.
        public void CopyToTexture(Texture2D texture) => texture.Load(pixels, Width, Height);
    }

    public class VuforiaBehaviour : MonoBehaviour
    {
        List<Action> callbacks = new List<Action>();

        public void RegisterTrackablesUpdatedCallback(Action callback) => callbacks.Add(callback);
        public void UnregisterTrackablesUpdatedCallback(Action callback) => callbacks.Remove(callback);

        // Each frame while the camera runs.
        void Update()
        {
            if (CameraDevice.Instance.started)
                foreach (var callback in callbacks.ToList()) callback();
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public Status CurrentStatus { get; private set; }
        public string TrackableName => name;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The tracker reports a new status for this target.</summary>
        public void OnTrackerUpdate(Status status)
        {
            var previous = CurrentStatus;
            CurrentStatus = status;
            foreach (var handler in handlers.ToList()) handler.OnTrackableStateChanged(previous, status);
        }
    }

    public class DatabaseLoadBehaviour : MonoBehaviour { }
}
