/*
 * Builds the fixed catalogue of achievements once, in a static constructor that runs before either
 * static field is first used. It exposes the catalogue as an array, plus a lookup for the two
 * achievements that have no counter. The window lists the entries in array order, so their order
 * here is their order on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievements : MonoBehaviour
{
    static Achievements()
    {
        achievements = new Achievement[15];

        achievements[0] = new Achievement("100 CLOUD BOUNCES", "100CloudBounces", true, "CloudsBounced", 100);
        achievements[1] = new Achievement("100 BALLOON BOUNCES", "100BalloonBounces", true, "BalloonsBounced", 100);
        achievements[2] = new Achievement("500 RAMPS JUMPED OFF", "500RampsJumped", true, "RampsUsed", 500);
        achievements[3] = new Achievement("100 GAS CANS COLLECTED", "100GasCollected", true, "FuelCansCollected", 100);
        achievements[4] = new Achievement("1000 COINS COLLECTED", "1000CoinsCollected", true, "CoinsCollected", 1000);
        achievements[5] = new Achievement("50 POWERUPS USED", "50PowerupsUsed", true, "PowerupsUsed", 50);
        achievements[6] = new Achievement("50 SEAGULLS KILLED", "50SeagullsKilled", true, "SeagullsKilled", 50);
        achievements[7] = new Achievement("50 BALLOONS KILLED", "50BalloonsKilled", true, "BalloonsKilled", 50);
        achievements[8] = new Achievement("50 HELICOPTERS KILLED", "50HelicoptersKilled", true, "HelicoptersKilled", 50);
        // All three distance entries share the TotalDist counter with different targets. A stored
        // value of 12,000 therefore fills the 1000m and 10,000m bars and shows 0.24 on the 50,000m
        // bar.
        achievements[9] = new Achievement("1000m TOTAL DISTANCE TRAVELLED", "1000mTravelled", true, "TotalDist", 1000);
        achievements[10] = new Achievement("10,000m TOTAL DISTANCE TRAVELLED", "10,000mTravelled", true, "TotalDist", 10000);
        achievements[11] = new Achievement("50,000m TOTAL DISTANCE TRAVELLED", "50,000mTravelled", true, "TotalDist", 50000);
        // Non-value entries get no counter key and a target of 0. GetFillAmount returns 0 for them
        // before it reads the target, so that 0 is never used as a divisor.
        achievements[12] = new Achievement("1000m TRAVELLED IN ONE RUN", "HighscoreOf1000m", false, string.Empty, 0);
        achievements[13] = new Achievement("500m TRAVELLED IN 60 SECONDS", "500mIn60s", false, string.Empty, 0);
        achievements[14] = new Achievement("5 BONUS LEVELS PLAYED", "5BonusLevelPlays", true, "BonusLevelPlays", 5);
        // ^ MUST UPDATE AVALIABLE EXTRA COINS AMOUNT WITH BONUS LEVEL ACHIEVEMENT ON IAP SHOP SCRIPT ^

        // Setting up dictionary of non-value based achievements
        Dictionary<NonValAchievements, Achievement> dicToAdd = new Dictionary<NonValAchievements, Achievement>();

        // Dictionary.Add throws on a repeated key, so each enum member can map to only one
        // achievement.
        dicToAdd.Add(NonValAchievements.highscoreOf1000, achievements[12]);
        dicToAdd.Add(NonValAchievements.fiveHundredIn60, achievements[13]);

        nonVals = dicToAdd;
    }

    public static Achievement[] achievements;

    public static Dictionary<NonValAchievements, Achievement> nonVals;

    public enum NonValAchievements
    {
        highscoreOf1000,
        fiveHundredIn60
    };
}
