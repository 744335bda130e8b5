/*
 * Collects per-run statistics in static fields that game code updates through the static setter
 * and counter methods, then adds them to PlayerPrefs totals when a run ends. SaveStats adds each
 * counter to its stored total, keeps running averages of speed and tilt, counts how often each car
 * is used, records the cause of death and logs it to analytics. SaveBonusLevelStats stores only
 * the coins and a bonus play count. Both then call CheckAchievements, which unlocks any
 * achievements whose conditions are now met, reports them to the game-over screens, and grants a
 * car once the unlocked count reaches the length of the achievements array.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// All per-run values are static, so they are shared by every instance and by the static
    /// methods that game code calls without a reference to this component.
    /// </summary>
    static int distTotal = 0;

    /// <summary>
    /// SetDistTravelledStats overwrites these distances rather than adding to them, so only the
    /// last call before saving counts.
    /// </summary>
    static int distOnGround;
    static int distInAir;
    static int coinsCollected;
    static int cloudsBouncedOn;
    static int balloonsBouncedOn;
    static int fuelCansCollected;
    static int rampsUsed;
    static int speedBoostsUsed;
    /// <summary>
    /// SetCanistersUsed, SetAverageSpeed and SetAverageTilt replace these three floats outright.
    /// SaveStats adds canistersUsed to a stored float total and blends the two averages into stored
    /// running averages.
    /// </summary>
    static float canistersUsed;
    static float averageSpeed;
    static float averageTilt;

    /// <summary>
    /// ResetCurrent does not clear deathCause, so it keeps the last value set by a KilledBy call.
    /// Until such a call is made it holds seagull, the enum's first member.
    /// </summary>
    static CauseOfDeath deathCause;
    enum CauseOfDeath { seagull, water, balloon, helicopter, cliff, dolphin}

    static int seagullsKilled;
    static int helicoptersKilled;
    static int balloonsKilled;
    static int dolphinsKilled;

    void Start()
    { ResetCurrent(); }

    /// <summary>
    /// The static fields survive scene loads, so Start calls this to zero them for the new run;
    /// deathCause is left as it was.
    /// </summary>
    void ResetCurrent()
    {
        distTotal = 0;

        distOnGround = 0;
        distInAir = 0;
        coinsCollected = 0;
        cloudsBouncedOn = 0;
        balloonsBouncedOn = 0;
        fuelCansCollected = 0;
        rampsUsed = 0;
        speedBoostsUsed = 0;
        canistersUsed = 0f;
        averageSpeed = 0f;
        averageTilt = 0f;

        seagullsKilled = 0;
        helicoptersKilled = 0;
        balloonsKilled = 0;
        dolphinsKilled = 0;
    }

    #region public static methods - set current stats

    /// <summary>
    /// distTotal is derived here; for example, 300 on the ground and 120 in the air give 420.
    /// </summary>
    public static void SetDistTravelledStats(int groundDist, int airDist)
    {
        distOnGround = groundDist;
        distInAir = airDist;
        distTotal = groundDist + airDist;
    }
    public static void CoinCollected()
    { coinsCollected++; }
    public static void FuelCollected()
    { fuelCansCollected++; }

    public static void KilledBySeagull()
    { deathCause = CauseOfDeath.seagull; }
    public static void KilledByWater()
    { deathCause = CauseOfDeath.water; }
    public static void KilledByBalloon()
    { deathCause = CauseOfDeath.balloon; }
    public static void KilledByHelicopter()
    { deathCause = CauseOfDeath.helicopter; }
    public static void KilledByCliff()
    { deathCause = CauseOfDeath.cliff; }
    public static void KilledByDolphin()
    { deathCause = CauseOfDeath.dolphin; }

    public static void BouncedOnCloud()
    { cloudsBouncedOn++; }
    public static void BouncedOnBalloon()
    { balloonsBouncedOn++; }
    public static void RampJump()
    { rampsUsed++; }
    public static void SpeedBoost()
    { speedBoostsUsed++; }

    public static void SetCanistersUsed(float num)
    { canistersUsed = num; }
    public static void SetAverageSpeed(float avg)
    { averageSpeed = avg; }
    public static void SetAverageTilt(float avg)
    { averageTilt = avg; }

    public static void SeagullKilled()
    { seagullsKilled++; }
    public static void HelicopterKilled()
    { helicoptersKilled++; }
    public static void BalloonKilled()
    { balloonsKilled++; }
    public static void DolphinKilled()
    { dolphinsKilled++; }

    #endregion

    /// <summary>
    /// Only the coin count is added to its stored total here. BonusLevelPlays is incremented only
    /// while BonusLevel.playingBonusLevel is set, and achievements are then checked against the new
    /// totals.
    /// </summary>
    public static void SaveBonusLevelStats()
    {
        int coins = PlayerPrefs.GetInt("CoinsCollected", 0);
        PlayerPrefs.SetInt("CoinsCollected", coins + coinsCollected);

        if(BonusLevel.playingBonusLevel)
        {
            int bonusPlays = PlayerPrefs.GetInt("BonusLevelPlays", 0);
            PlayerPrefs.SetInt("BonusLevelPlays", bonusPlays + 1);
        }

        CheckAchievements();
    }

    public static void SaveStats()
    {
        // numPlays is read before the increment, so below it holds the number of earlier games,
        // and the averages weight the stored value by that number.
        int numPlays = PlayerPrefs.GetInt("NumberOfPlays", 0);
        PlayerPrefs.SetInt("NumberOfPlays", numPlays + 1);

        // Each stored total is read with a default of 0 and written back with this run's value
        // added, so a missing key starts from zero.
        int td = PlayerPrefs.GetInt("TotalDist", 0);
        PlayerPrefs.SetInt("TotalDist", td + distTotal);

        int gd = PlayerPrefs.GetInt("GroundDist", 0);
        PlayerPrefs.SetInt("GroundDist", gd + distOnGround);
        int ad = PlayerPrefs.GetInt("AirDist", 0);
        PlayerPrefs.SetInt("AirDist", ad + distInAir);

        int coins = PlayerPrefs.GetInt("CoinsCollected", 0);
        PlayerPrefs.SetInt("CoinsCollected", coins + coinsCollected);

        int clouds = PlayerPrefs.GetInt("CloudsBounced", 0);
        PlayerPrefs.SetInt("CloudsBounced", clouds + cloudsBouncedOn);

        int balloons = PlayerPrefs.GetInt("BalloonsBounced", 0);
        PlayerPrefs.SetInt("BalloonsBounced", balloons + balloonsBouncedOn);

        int cans = PlayerPrefs.GetInt("FuelCansCollected", 0);
        PlayerPrefs.SetInt("FuelCansCollected", cans + fuelCansCollected);

        int ramps = PlayerPrefs.GetInt("RampsUsed", 0);
        PlayerPrefs.SetInt("RampsUsed", ramps + rampsUsed);

        int boosts = PlayerPrefs.GetInt("SpeedBoostsUsed", 0);
        PlayerPrefs.SetInt("SpeedBoostsUsed", boosts + speedBoostsUsed);

        float cansUsed = PlayerPrefs.GetFloat("FuelCansUsed", 0);
        PlayerPrefs.SetFloat("FuelCansUsed", cansUsed + canistersUsed);

        int seagulls = PlayerPrefs.GetInt("SeagullsKilled", 0);
        PlayerPrefs.SetInt("SeagullsKilled", seagulls + seagullsKilled);

        int helicopters = PlayerPrefs.GetInt("HelicoptersKilled", 0);
        PlayerPrefs.SetInt("HelicoptersKilled", helicopters + helicoptersKilled);

        int bal = PlayerPrefs.GetInt("BalloonsKilled", 0);
        PlayerPrefs.SetInt("BalloonsKilled", bal + balloonsKilled);

        int dolphins = PlayerPrefs.GetInt("DolphinsKilled", 0);
        PlayerPrefs.SetInt("DolphinsKilled", dolphins + dolphinsKilled);

        //avg = (numGamesPLayed*prevAvg + currentAvg) / (numGames + 1)
        float avgSpd = PlayerPrefs.GetFloat("AverageSpeed", 0f);
        // Example: after 3 earlier games with a stored average speed of 20, a run averaging 40
        // stores (3*20 + 40) / 4 = 25. On the first game numPlays is 0, so the stored value
        // becomes this run's average.
        PlayerPrefs.SetFloat("AverageSpeed", ((numPlays * avgSpd) + averageSpeed) / (numPlays + 1));

        float avgTlt = PlayerPrefs.GetFloat("AverageTilt", 0f);
        PlayerPrefs.SetFloat("AverageTilt", ((numPlays * avgTlt) + averageTilt) / (numPlays + 1));

        // The usage key is built from the selected car index; car 2, for example, uses
        // TimesUsedCar2, and a missing SelectedCar counts as car 0.
        string keyName = "TimesUsedCar" + PlayerPrefs.GetInt("SelectedCar", 0).ToString();
        int timesUsed = PlayerPrefs.GetInt(keyName, 0);
        PlayerPrefs.SetInt(keyName, timesUsed + 1);

        // Picks the car with the highest use count. The strict comparison keeps the lowest index
        // on a tie, and index 0 is stored when no car has been used.
        int indexOfFavCar = 0;
        int bestTimesUsed = 0;
        for (int i = 0; i < CarScript.numCars; i++)
        {
            int timesUsedCar = PlayerPrefs.GetInt("TimesUsedCar" + i.ToString(), 0);
            
            if(timesUsedCar > bestTimesUsed)
            {
                indexOfFavCar = i;
                bestTimesUsed = timesUsedCar;
            }
        }
        PlayerPrefs.SetInt("IndexOfFavCar", indexOfFavCar);

        // The switch increments the matching death counter and keeps its label for the analytics
        // event; the default branch leaves the label empty.
        string deathCauseAnalytics = string.Empty;
        //save cause of death
        switch(deathCause)
        {
            case CauseOfDeath.seagull:
                int seagullDeaths = PlayerPrefs.GetInt("SeagullDeaths", 0);
                PlayerPrefs.SetInt("SeagullDeaths", seagullDeaths + 1);
                deathCauseAnalytics = "Seagull";
                break;
            case CauseOfDeath.water:
                int waterDeaths = PlayerPrefs.GetInt("WaterDeaths", 0);
                PlayerPrefs.SetInt("WaterDeaths", waterDeaths + 1);
                deathCauseAnalytics = "Water";
                break;
            case CauseOfDeath.balloon:
                int ballonDeaths = PlayerPrefs.GetInt("BalloonDeaths", 0);
                PlayerPrefs.SetInt("BalloonDeaths", ballonDeaths + 1);
                deathCauseAnalytics = "Balloon";
                break;
            case CauseOfDeath.helicopter:
                int helicopterDeaths = PlayerPrefs.GetInt("HelicopterDeaths", 0);
                PlayerPrefs.SetInt("HelicopterDeaths", helicopterDeaths + 1);
                deathCauseAnalytics = "Helicopter";
                break;
            case CauseOfDeath.cliff:
                int cliffDeaths = PlayerPrefs.GetInt("CliffDeaths", 0);
                PlayerPrefs.SetInt("CliffDeaths", cliffDeaths + 1);
                deathCauseAnalytics = "Cliff";
                break;
            case CauseOfDeath.dolphin:
                int dolphinDeaths = PlayerPrefs.GetInt("DolphinDeaths", 0);
                PlayerPrefs.SetInt("DolphinDeaths", dolphinDeaths + 1);
                deathCauseAnalytics = "Dolphin";
                break;
            default:
                break;
        }
        // The Death_Cause event is logged on every save, using whatever deathCause holds at this
        // point.
        GoogleAnalyticsManager.LogEvent("Death_Cause", deathCauseAnalytics, 0);

        CheckAchievements();
    }

    static void LogAchievement(string achievementName)
    {
        GoogleAnalyticsManager.LogEvent("Achievement_Unlocked", achievementName, 0);
    }

    /// <summary>
    /// Builds the list of newly earned achievements first and unlocks them afterwards.
    /// achievementsAchieved counts both earlier unlocks and the new ones.
    /// </summary>
    static void CheckAchievements()
    {
        int achievementsAchieved = 0;

        List<Achievement> achievementsToUnlock = new List<Achievement>();
        List<string> names = new List<string>();

        for (int i = 0; i < Achievements.achievements.Length; i++)
        {
            Achievement achievement = Achievements.achievements[i];

            // Only value-based entries of the achievements array are tested here; an entry that is
            // already unlocked just adds to the count.
            if(achievement.IsValBasedAchievement())
            {
                if (!achievement.IsUnlocked())
                {
                    if (achievement.IsValReached())
                    { achievementsToUnlock.Add(achievement); }
                }
                else
                { achievementsAchieved++; }
            }      
        }

        // The two non-value achievements are checked separately. The highscore one needs a stored
        // Highscore of at least 1000, and the other needs LevelManager.fiveHundredInSixtySecs to
        // be set.
        Achievement highscore = Achievements.nonVals[Achievements.NonValAchievements.highscoreOf1000];
        if (!highscore.IsUnlocked())
        {
            if (PlayerPrefs.GetInt("Highscore", 0) >= 1000)
            { achievementsToUnlock.Add(highscore); }
        }
        else
        { achievementsAchieved++; }

        Achievement fiveHundred = Achievements.nonVals[Achievements.NonValAchievements.fiveHundredIn60];
        if (!fiveHundred.IsUnlocked())
        {
            if (LevelManager.fiveHundredInSixtySecs)
            { achievementsToUnlock.Add(fiveHundred); }
        }
        else
        { achievementsAchieved++; }

        // Each newly met achievement is marked unlocked, its display name is collected and its
        // analytics name is logged.
        for (int i = 0; i < achievementsToUnlock.Count; i++)
        {
            achievementsToUnlock[i].SetUnlocked();
            names.Add(achievementsToUnlock[i].GetName());
            LogAchievement(achievementsToUnlock[i].GetAnalyticsName());
            achievementsAchieved++;
        }

        // The footer and the achievements window are told only when something new was unlocked.
        // This step needs an object named Scripts that carries a GameOverFooter.
        if(names.Count > 0)
        {
            GameObject.Find("Scripts").GetComponent<GameOverFooter>().AchievementsUnlocked(names.ToArray());
            AchievementsWindow.NewAchievementsUnlocked(names);
        }

        // Once the unlocked count reaches the length of the achievements array, the ice-cream van
        // is granted. The PlayerPrefs check makes the grant and the GameOver notice happen only
        // once.
        if (achievementsAchieved >= Achievements.achievements.Length)
        {
            if(PlayerPrefs.GetInt("Car_Ice-cream_Van_Purchased", 0) < 1)
            {
                PlayerPrefs.SetInt("Car_Ice-cream_Van_Purchased", 1);
                GameObject.Find("Scripts").GetComponent<GameOver>().UnlockedIceCreamVan(); 
            }
        }
    }
}
