using UnityEngine;

/// <summary>
/// Keeps bool arrays in PlayerPrefs, one character a value ('1' or '0') under the given key.
/// </summary>
public class SaveDataScript : MonoBehaviour
{
	public void SetBoolArray(string key, bool[] values)
	{
		char[] chars = new char[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			chars[i] = values[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(key, new string(chars));
	}

	/// <summary>
	/// An unknown key gives an empty array.
	/// </summary>
	public bool[] GetBoolArray(string key)
	{
		string saved = PlayerPrefs.GetString(key);
		bool[] values = new bool[saved.Length];
		for (int i = 0; i < saved.Length; i++)
		{
			values[i] = saved[i] == '1';
		}
		return values;
	}
}
