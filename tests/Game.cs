using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene "Game" as the host builds it and drives it with the host's typed commands.
/// </summary>
static class Game
{
    public static z_GameManager Load(bool playing = true)
    {
        Application.isPlaying = playing;
        PlayerPrefs.DeleteAll();
        Program.Start();
        return z_GameManager.instance;
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Execute(line);
        }
    }

    public static bool Shown(string window) => z_GameManager.instance.guiManager.windows.Single(w => w.WindowName == window).isActive;

    public static List<z_Unit> Units() => PlayerLoop.Live<z_Unit>();

    public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
}
