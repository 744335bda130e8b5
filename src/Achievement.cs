/*
 * Describes one achievement whose state lives in PlayerPrefs, not in the object: the constructor
 * stores only key names and a target, and each query reads the stored ints afresh. Value-based
 * achievements compare a counter key against valNeededToUnlock, while the others have only the
 * unlocked flag. SetUnlocked writes the flag without checking IsValReached.
 */
using UnityEngine;

public class Achievement
{
    public Achievement(string _name, string _unlockedPlayerPrefKey, bool _isAValueBasedAchievement, string _currentValplayerPrefKey, int _valNeededToUnlock)
    {
        achievementName = _name;
        unlockedPlayerPrefKey = _unlockedPlayerPrefKey;
        isAValueBasedAchievement = _isAValueBasedAchievement;
        currentValplayerPrefKey = _currentValplayerPrefKey;
        valNeededToUnlock = _valNeededToUnlock;
    }

    public string GetName()
    {
        return achievementName;
    }

    public bool IsValBasedAchievement()
    {
        return isAValueBasedAchievement;
    }

    public bool IsUnlocked()
    {
        // Any stored value above zero counts as unlocked, and a missing key reads as 0, so a new
        // player starts with everything locked.
        return PlayerPrefs.GetInt(unlockedPlayerPrefKey, 0) > 0;
    }

    public float GetFillAmount()
    {
        if (isAValueBasedAchievement)
        {
            // Multiplying by 1f forces float division, so 40 of 100 gives 0.4 rather than 0. The
            // result is not clamped, so 150 of 100 gives 1.5.
            return PlayerPrefs.GetInt(currentValplayerPrefKey, 0) / (valNeededToUnlock * 1f);
        }
        else
        {
            return 0f;
        }
    }

    public void SetUnlocked()
    {
        PlayerPrefs.SetInt(unlockedPlayerPrefKey, 1);
    }

    public bool IsValReached() // "val" => "value"
    {
        return PlayerPrefs.GetInt(currentValplayerPrefKey, 0) >= valNeededToUnlock;
    }

    public string GetAnalyticsName()
    {
        // set everything to lowercase first (to prevent issues with words that start with a capital letter)
        string allLowercase = achievementName.ToLower();

        // capitalise the first letter of every word and return
        string lettersCapitalised = StringHelper.CapitaliseFirstLetters(allLowercase);

        // replace spaces with underscores
        string underscoreInsteadOfSpaces = lettersCapitalised.Replace(' ', '_');

        return underscoreInsteadOfSpaces;
    }

    private string achievementName;

    private string unlockedPlayerPrefKey;

    private bool isAValueBasedAchievement;
    private string currentValplayerPrefKey;
    private int valNeededToUnlock;
}
