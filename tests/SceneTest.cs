using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, empty PlayerPrefs and a home folder of its own.</summary>
public abstract class SceneTest
{
    protected readonly string home = Path.Combine(Path.GetTempPath(), "program-tests-" + System.Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Directory.CreateDirectory(home);
        System.Environment.SetEnvironmentVariable("HOME", home);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        SteamUserStats.ResetAllStats(true);
        SteamManager.saveData = new SteamManager.Flags();
        UnityEngine.Random.InitState(7);
    }

    protected static bool Unlocked(string achievement)
    {
        SteamUserStats.GetAchievement(achievement, out bool achieved);
        return achieved;
    }
}
