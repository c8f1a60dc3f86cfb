// Stand-in for the ShareREC screen-recording SDK (cn.sharerec): it prints what it does.
using System;

namespace cn.sharerec
{
    public static class ShareREC
    {
        public static Action OnRecorderStoppedHandler;
        public static bool recording { get; private set; }
        static string text;

        public static void StartRecorder()
        {
            recording = true;
            Console.WriteLine("[ShareREC] recording started");
        }

        // Calls OnRecorderStoppedHandler only when a recording was running.
        public static void StopRecorder()
        {
            if (!recording) return;
            recording = false;
            Console.WriteLine("[ShareREC] recording stopped");
            OnRecorderStoppedHandler?.Invoke();
        }

        public static void SetText(string value) => text = value;

        public static void ShowShare() => Console.WriteLine("[ShareREC] share opened: " + text);

        internal static void Reset()
        {
            recording = false;
            text = null;
            OnRecorderStoppedHandler = null;
        }
    }
}
