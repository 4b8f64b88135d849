using System;
using System.Globalization;
using System.IO;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The start: Unity's part and no more. It registers the scene builders, loads the first scene and
/// runs the engine loop, reading keyboard and mouse commands from standard input, one a line.</summary>
public static class Program
{
    public const string FirstScene = "Intro";

    public static void Main(string[] args)
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && !Application.quitRequested)
        {
            Command(line, Console.Out);
        }
    }

    /// <summary>A fresh engine at the first scene, with every scene's builder registered.</summary>
    public static void Start()
    {
        Engine.Reset();
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(Build.BuildingLayer, layer, layer != Build.PlayerLayer && layer != Build.EnemyLayer);
        }
        Engine.scenes[FirstScene] = MenuScenes.Intro;
        Engine.scenes["MainMenu"] = MenuScenes.MainMenu;
        Engine.scenes["LoadLevel"] = MenuScenes.LoadLevel;
        Engine.scenes["GameOver"] = MenuScenes.GameOver;
        Engine.scenes["Cutscene"] = () => MenuScenes.Cutscene(1);
        Engine.scenes["WinterCutscene"] = () => MenuScenes.Cutscene(3);
        Engine.scenes["Level"] = LevelScene.Level;
        Engine.scenes["LevelWinter"] = LevelScene.LevelWinter;
        Steamworks.SteamUserStats.RequestCurrentStats();
        Engine.LoadScene(FirstScene);
    }

    /// <summary>hold KEY SECONDS, press KEY, wait SECONDS, click NAME, show.</summary>
    public static void Command(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return;
        }
        switch (parts[0])
        {
            case "hold":
                Input.SetKey(Key(parts[1]), true);
                Engine.Run(float.Parse(parts[2], CultureInfo.InvariantCulture));
                Input.SetKey(Key(parts[1]), false);
                Engine.Step();
                break;
            case "press":
                Input.SetKey(Key(parts[1]), true);
                Engine.Step();
                Input.SetKey(Key(parts[1]), false);
                Engine.Step();
                break;
            case "wait":
                Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(parts[1], output);
                break;
            case "show":
                Show(output);
                break;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    private static string Key(string name)
    {
        return Enum.Parse<Key>(name, true).ToString();
    }

    private static void Click(string name, TextWriter output)
    {
        // The event system handles clicks in a frame's Update, after a new scene's Start.
        Engine.Step();
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
        if (button == null)
        {
            output.WriteLine("no active button " + name);
            return;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Engine.Report(e);
        }
        Engine.Step();
    }

    /// <summary>The screen: the scene, every active text that is not empty by object name, every active sprite by
    /// name, x and sprite, every playing particle system by name and every playing sound by object and clip.</summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != string.Empty))
        {
            output.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " "));
        }
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty))
        {
            output.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " "));
        }
        foreach (SpriteRenderer sr in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            if (sr.enabled)
            {
                output.WriteLine("sprite " + sr.name + " x=" + sr.transform.position.x.ToString("F2", CultureInfo.InvariantCulture) + " " + (sr.sprite == null ? "-" : sr.sprite.name));
            }
        }
        foreach (ParticleSystem ps in UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying))
        {
            output.WriteLine("particles " + ps.name);
        }
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
        {
            output.WriteLine("sound " + a.name + " " + (a.clip == null ? "-" : a.clip.name));
        }
    }
}
