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
