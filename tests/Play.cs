using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does: a fresh engine and data folder, commands as a player types them.</summary>
public abstract class Play : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    protected string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string c in commands)
        {
            Program.Command(c, output);
        }
        return output.ToString();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Loads a level in the slot the slot screen would have chosen.</summary>
    protected GAMEController Level(int slot = 1, string scene = "Level")
    {
        PlayerPrefs.SetInt("saveFileId", slot);
        Engine.LoadScene(scene);
        Engine.Step();
        return Find<GAMEController>();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
        Assert.DoesNotContain(Debug.logs, l => l != null && l.StartsWith("ERROR"));
        Engine.Reset();
        Directory.Delete(dataDir, true);
    }
}
