using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, empty PlayerPrefs and a home folder of its own,
/// with the Documents folder the journal writes under.</summary>
public abstract class SceneTest
{
    protected readonly string home = Path.Combine(Path.GetTempPath(), "program-tests-" + System.Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        System.Environment.SetEnvironmentVariable("HOME", home);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        SteamUserStats.ResetAllStats(true);
        SteamManager.saveData = new SteamManager.Flags();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>The boat scene, started and in Game.</summary>
    protected static BoatScene Play()
    {
        var scene = new BoatScene();
        scene.StartGame();
        return scene;
    }

    protected static FMOD.Studio.EventInstance Event(string path)
    {
        return FMOD_StudioSystem.instance.events.Last(e => e.asset.path == path);
    }

    protected static float Parameter(string path, string name)
    {
        Event(path).getParameter(name, out FMOD.Studio.ParameterInstance p);
        return p.value;
    }

    protected static int Played(string path)
    {
        return FMOD_StudioSystem.instance.oneShots.Count(o => o.Key.path == path);
    }

    protected static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

    protected static bool Unlocked(string achievement)
    {
        SteamUserStats.GetAchievement(achievement, out bool achieved);
        return achieved;
    }
}
