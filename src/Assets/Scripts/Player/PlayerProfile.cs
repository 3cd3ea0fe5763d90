using UnityEngine;

// The skin and the best score are kept across starts; the score is this game's.
public static class PlayerProfile
{
	public static int PlayerScore;

	public static eGameSkinType GameSkinType
	{
		get { return (eGameSkinType)PlayerPrefs.GetInt("GameSkinType", (int)eGameSkinType.StandardSkin); }
		set { PlayerPrefs.SetInt("GameSkinType", (int)value); }
	}

	public static int BestPlayerScore
	{
		get { return PlayerPrefs.GetInt("BestPlayerScore", 0); }
		set { PlayerPrefs.SetInt("BestPlayerScore", value); }
	}
}
