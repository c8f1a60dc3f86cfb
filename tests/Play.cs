using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the host with fresh prefs, and runs the host's commands.</summary>
static class Play
{
    static StringWriter output;
    public static string Output => output.ToString();

    public static void Start(string scene, string prefs = "TIME=600\nSOUND=1\n")
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("colouring").FullName;
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "prefs.txt"), prefs);
        Console.SetOut(output = new StringWriter());
        Host.Start(scene);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    public static GameObject Find(string path) => Engine.Find(path);

    public static T Get<T>(string path) => Find(path).GetComponent<T>();
}

static class Card
{
    // A camera picture of the given size, written where the host's "camera" command reads it.
    public static string Picture(int width = 64, int height = 48)
    {
        var path = Path.Combine(Application.persistentDataPath, $"picture{width}x{height}.png");
        using (var file = File.Create(path))
            new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 3], width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
        return path;
    }

    // All four corners in view, the card tracked, and (unless left out) a picture in the camera.
    public static void Read(string card, bool picture = true)
    {
        Play.Do("frames 1");
        for (int i = 1; i <= 4; i++) Play.Do($"visible {card}/Corner{i} on");
        if (picture) Play.Do("camera " + Picture());
        Play.Do($"track {card} TRACKED", "frames 3");
    }
}
