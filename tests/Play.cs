using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the Game scene of example/Scene.cs through the example's own commands, as a user would.
/// </summary>
static class Play
{
    public static Builder Builder;
    public static Spawner Spawner;

    static Play()
    {
        Scenes.Register();
    }

    public static void Game()
    {
        Host.Reset();
        Stats.Clear();
        UnityEngine.Random.InitState(7);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests");
        Host.LoadScene("Game");
        Host.Frame();
        Builder = Camera.main.GetComponent<Builder>();
        Spawner = Builder.spawn;
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    public static void Click(string name)
    {
        Assert.Empty(Host.Exceptions);
        Assert.Contains(Host.Drawn, d => d.kind == "Button" && (d.style == name || d.text == name));
        Do("click " + name);
    }

    // Buys count of an item in the shop.
    public static void Buy(string item, int count = 1)
    {
        Click(item);
        for (int i = 0; i < count; i++)
        {
            Click("MoneyBackground");
        }
        Click("Cancel");
    }

    public static void Forward()
    {
        Click("Forward");
        Do("wait 0.5");
    }

    public static GridPiece PieceAt(float x, float z)
    {
        return Object.FindObjectsOfType<GridPiece>().Single(p => p.transform.position.x == x && p.transform.position.z == z);
    }

    // Places a wall on the grid piece at (x, z) and accepts it as it stands.
    public static Walls Wall(float x, float z, string type = "Straight Wall")
    {
        Click(type);
        Do("tap " + x + " " + z);
        Click("Accept");
        Do("wait 0.2");
        return PieceAt(x, z).transform.GetChild(1).GetComponent<Walls>();
    }

    // Play, the class choice, and the drop-ship intro until the chosen player is in.
    public static void Intro(string playerClass = null)
    {
        Click("PlayBack");
        if (playerClass != null)
        {
            Click(playerClass);
        }
        Click("PlayBack");
        Do("wait 25.5");
    }

    public static void KillAll()
    {
        foreach (Bug bug in Object.FindObjectsOfType<Bug>())
        {
            bug.TakeDamage(1000);
        }
        Host.Frame();
    }

    // Kills what comes until the wave is beaten and its summary shows.
    public static void BeatWave()
    {
        for (int i = 0; i < 200 && !Spawner.waveBeaten; i++)
        {
            KillAll();
            Do("wait 0.5");
        }
        Host.Frame();
    }

    public static int Enemies(string name)
    {
        return Object.FindObjectsOfType<Bug>().Count(b => b.name == name + "(Clone)");
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
