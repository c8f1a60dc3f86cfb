// Stand-in for the ScreenshotManager plug-in: saves a blank PNG of the screen's size, since no renderer draws here.
using System;
using System.Collections;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public static class ScreenshotManager
{
    /// <summary>Raised with the file's path once it is saved, when Save was asked for a callback.</summary>
    public static event Action<string> ScreenshotFinishedSaving;

    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();
        var folder = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, fileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
        using (var file = File.Create(path))
            new ImageWriter().WritePng(new byte[Screen.width * Screen.height * 3], Screen.width, Screen.height, ColorComponents.RedGreenBlue, file);
        Console.WriteLine("[screenshot] " + path);
        if (callback) ScreenshotFinishedSaving?.Invoke(path);
    }
}
