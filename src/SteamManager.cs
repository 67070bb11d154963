using UnityEngine;

/// <summary>
/// Holds the progress flags that unlock achievements; they are kept in PlayerPrefs.
/// </summary>
public class SteamManager
{
	public static Flags saveData = new Flags();

	public class Flags
	{
		public bool bHasWrote;
		public bool bHasProwled;
		public bool bHasGot3Items;
		public bool bHasThrownBottle;
		public bool bHasFinished;

		/// <summary>
		/// Reads back what was saved, so saving one flag never clears another.
		/// </summary>
		public Flags()
		{
			bHasWrote = PlayerPrefs.GetInt("bHasWrote") == 1;
			bHasProwled = PlayerPrefs.GetInt("bHasProwled") == 1;
			bHasGot3Items = PlayerPrefs.GetInt("bHasGot3Items") == 1;
			bHasThrownBottle = PlayerPrefs.GetInt("bHasThrownBottle") == 1;
			bHasFinished = PlayerPrefs.GetInt("bHasFinished") == 1;
		}

		public void SaveData()
		{
			PlayerPrefs.SetInt("bHasWrote", bHasWrote ? 1 : 0);
			PlayerPrefs.SetInt("bHasProwled", bHasProwled ? 1 : 0);
			PlayerPrefs.SetInt("bHasGot3Items", bHasGot3Items ? 1 : 0);
			PlayerPrefs.SetInt("bHasThrownBottle", bHasThrownBottle ? 1 : 0);
			PlayerPrefs.SetInt("bHasFinished", bHasFinished ? 1 : 0);
		}
	}
}
