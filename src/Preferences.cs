using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs so that unlocked levels and removed ads outlast scene
/// loads. Level is the highest unlocked level, 1 when unset.
/// </summary>
public class Preferences
{
	private static Preferences instance = null;

	Preferences(){}

	public static Preferences Instance
	{
		get
		{
			if(instance == null)
				instance = new Preferences();
			return instance;
		}
	}

	public int Level
	{
		get { return PlayerPrefs.GetInt("Level", 1); }
		set { PlayerPrefs.SetInt("Level", value); }
	}

	public int RemoveAds
	{
		get { return PlayerPrefs.GetInt("RemoveAds", 0); }
		set { PlayerPrefs.SetInt("RemoveAds", value); }
	}
}
