using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the main scene as Program does, with PlayerPrefs in a temp file and every stand-in reset.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        Restart();
    }

    public void Dispose()
    {
        File.Delete(Prefs);
    }

    /// <summary>Starts the game again as a new process would, on the same saves.</summary>
    protected void Restart()
    {
        Player.Reset();
        Launch();
    }

    /// <summary>Starts the game on this test's saves, with the stand-ins as they are.</summary>
    protected void Launch()
    {
        PlayerPrefs.FilePath = Prefs;
        SceneManager.AddScene(0, MainScene.Build);
        Player.Start();
    }

    protected static void Play()
    {
        Player.Click("Canvas/MainMenu/PlayButton");
        if (Shown("Canvas/Tutorial"))
        {
            Player.Key("escape");
        }
        Player.Wait(0.1f);
    }

    protected static string Output
    {
        get { return Player.Output.ToString(); }
    }

    /// <summary>Taps the build and pays on its card.</summary>
    protected static void Invest(int build)
    {
        Player.Tap("City/Build" + build);
        Player.Click(Card(build) + "InvestRequest/Card/PayButton");
    }

    protected static bool Shown(string path)
    {
        GameObject target = Player.Find(path);
        return target != null && target.activeInHierarchy;
    }

    protected static string Text(string path)
    {
        return Player.Find(path).GetComponent<Text>().text;
    }

    protected static string Card(int index)
    {
        return "Canvas/BuildsMarket/Cards/#" + index + "/";
    }

    protected static BuildController Build(int index)
    {
        return BuildsManager.Instance.Builds[index];
    }

    protected static int Money
    {
        get { return GameManager.Instance.Money; }
    }
}
