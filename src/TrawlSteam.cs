using UnityEngine;
using Steamworks;

/// <summary>
/// Unlocks the Steam achievement of each progress flag that is set; Menu calls it once, on the
/// first main-menu frame.
/// </summary>
public class TrawlSteam : MonoBehaviour
{
	public void DoYourThings()
	{
		SteamManager.Flags flags = SteamManager.saveData;

		if (flags.bHasWrote) { SteamUserStats.SetAchievement("ACH_WROTE"); }
		if (flags.bHasProwled) { SteamUserStats.SetAchievement("ACH_PROWLED"); }
		if (flags.bHasGot3Items) { SteamUserStats.SetAchievement("ACH_GOT_3_ITEMS"); }
		if (flags.bHasThrownBottle) { SteamUserStats.SetAchievement("ACH_THREW_BOTTLE"); }
		if (flags.bHasFinished) { SteamUserStats.SetAchievement("ACH_FINISHED"); }

		SteamUserStats.StoreStats();
	}
}
