/*
 * Holds the player's score, solutions count, level and ad-free flag, loading them from PlayerPrefs
 * and writing each change back at once.
 */
using UnityEngine;

public class PlayerData
{
    // runtime variables
    public int level_id;
    public int score;
    public int solutions;
    public bool no_ads;

    public PlayerData()
    {
        Init();
    }

    /// <summary>
    /// level_id always starts at 1 here, and solutions falls back to GameGlobals.solutionsFromStart
    /// when no value is saved.
    /// </summary>
    public void Init()
    {
        score = PlayerPrefs.GetInt("score", 0);
        level_id = 1;
        solutions = PlayerPrefs.GetInt("solutions", GameGlobals.solutionsFromStart);
        no_ads = PlayerPrefs.GetInt("no_ads", 0) == 1;
    }

    public void LevelSolved()
    {
        score++;
        PlayerPrefs.SetInt("score", score);
    }

    public void SetScore(int score)
    {
        this.score = score;
        PlayerPrefs.SetInt("score", score);
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, not just this class's, then reloads, so score returns to 0
    /// and no_ads to false.
    /// </summary>
    public void ResetScoreAndClearPrefs()
    {
        PlayerPrefs.DeleteAll();
        Init();
    }

    public void AddSolutions(int amount)
    {
        solutions += amount;
        PlayerPrefs.SetInt("solutions", solutions);
    }

    public void SetSolutions(int total)
    {
        solutions = total;
        PlayerPrefs.SetInt("solutions", solutions);
    }

	/// <summary>
	/// Saves the ad-free flag and hides the current banner through the game manager.
	/// </summary>
	public void DidPurchaseNoAds(bool fromIAP){
		no_ads = true;
		PlayerPrefs.SetInt ("no_ads", 1);
        DigIt.GameManager.instance.HideBannerAd();
	}

    public void EnterNewLevel(int level_id)
    {
        this.level_id = level_id;
        PlayerPrefs.SetInt("level_id", level_id);
    }
}
