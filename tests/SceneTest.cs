using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own folder and PlayerPrefs file and sees what the game logs.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Logs = new List<string>();

    protected SceneTest()
    {
        Directory.CreateDirectory(Dir);
        PlayerPrefs.FilePath = Path.Combine(Dir, "prefs.json");
        Resources.RootPath = null;
        // As in a new run of the program.
        EditMapLis.MapConfig = EditMapLis.MapBrief = string.Empty;
        Debug.Logged += OnLog;
    }
    private void OnLog(LogType type, string text) { Logs.Add(type + ": " + text); }

    /// <summary>Runs a player command, as typed.</summary>
    protected void Do(string command) { Scene.Execute(command, TextWriter.Null); }
    protected static GameObject Obj(string path)
    {
        GameObject go = Scene.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }
    protected static T Get<T>(string path) where T : Component { return Obj(path).GetComponent<T>(); }

    public void Dispose()
    {
        Debug.Logged -= OnLog;
        Engine.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
