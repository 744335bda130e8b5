/*
 * Builds a two-column statistics readout from values saved in PlayerPrefs. One label gets a
 * caption for each row and the other gets the matching value, with every row ended by a newline so
 * the two columns line up. RefreshStats rebuilds both texts from scratch on each call, then resets
 * the scroll view to suit the new content.
 */
using UnityEngine;

public class StatisticsWindow : MonoBehaviour
{
    /// <summary>
    /// Caption column. Its rows must stay in the same order as statValuesLabel so each caption sits
    /// beside its value.
    /// </summary>
    public UILabel statNamesLabel;

    public UILabel statValuesLabel;

    public UIScrollView statsScrollView;

    public void RefreshStats()
    {
        // Both labels are cleared first because the rows below are appended with +=, so a second
        // call would otherwise repeat the whole list.
        statNamesLabel.text = string.Empty;
        statValuesLabel.text = string.Empty;

        statNamesLabel.text += "NUMBER OF PLAYS\n";
        // A key that was never saved reads as 0, so a fresh install shows zero for every counter.
        statValuesLabel.text += PlayerPrefs.GetInt("NumberOfPlays", 0).ToString() + "\n";

        statNamesLabel.text += "TOTAL DISTANCE TRAVELLED\n";
        // Distances are read as whole integers and shown with an "m" suffix, with no scaling
        // applied here.
        statValuesLabel.text += PlayerPrefs.GetInt("TotalDist", 0).ToString() + "m\n";

        statNamesLabel.text += "GROUND DISTANCE\n";
        statValuesLabel.text += PlayerPrefs.GetInt("GroundDist", 0).ToString() + "m\n";

        statNamesLabel.text += "AIR DISTANCE\n";
        statValuesLabel.text += PlayerPrefs.GetInt("AirDist", 0).ToString() + "m\n";

        statNamesLabel.text += "RAMPS JUMPED OFF\n";
        statValuesLabel.text += PlayerPrefs.GetInt("RampsUsed", 0).ToString() + "\n";

        statNamesLabel.text += "CLOUDS BOUNCED OFF\n";
        statValuesLabel.text += PlayerPrefs.GetInt("CloudsBounced", 0).ToString() + "\n";

        statNamesLabel.text += "BALLOONS BOUNCED OFF\n";
        statValuesLabel.text += PlayerPrefs.GetInt("BalloonsBounced", 0).ToString() + "\n";

        statNamesLabel.text += "SPEED BOOSTS HIT\n";
        statValuesLabel.text += PlayerPrefs.GetInt("SpeedBoostsUsed", 0).ToString() + "\n";

        statNamesLabel.text += "POWERUPS USED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("PowerupsUsed", 0).ToString() + "\n";

        statNamesLabel.text += "COINS COLLECTED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("CoinsCollected", 0).ToString() + "\n";

        statNamesLabel.text += "GAS CANS COLLECTED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("FuelCansCollected", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY SEAGULL\n";
        statValuesLabel.text += PlayerPrefs.GetInt("SeagullDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY SEA\n";
        statValuesLabel.text += PlayerPrefs.GetInt("WaterDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY BALLOON\n";
        statValuesLabel.text += PlayerPrefs.GetInt("BalloonDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY HELICOPTER\n";
        statValuesLabel.text += PlayerPrefs.GetInt("HelicopterDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY CLIFF\n";
        statValuesLabel.text += PlayerPrefs.GetInt("CliffDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "DEATHS BY DOLPHIN\n";
        statValuesLabel.text += PlayerPrefs.GetInt("DolphinDeaths", 0).ToString() + "\n";

        statNamesLabel.text += "SEAGULLS KILLED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("SeagullsKilled", 0).ToString() + "\n";

        statNamesLabel.text += "BALLOONS KILLED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("BalloonsKilled", 0).ToString() + "\n";

        statNamesLabel.text += "HELICOPTERS KILLED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("HelicoptersKilled", 0).ToString() + "\n";

        statNamesLabel.text += "BONUS LEVELS PLAYED\n";
        statValuesLabel.text += PlayerPrefs.GetInt("BonusLevelPlays", 0).ToString() + "\n";

        statNamesLabel.text += "AVERAGE SPEED\n";
        // F2 keeps two decimals, so a stored 12.3456 shows as "12.35m/s".
        statValuesLabel.text += PlayerPrefs.GetFloat("AverageSpeed", 0f).ToString("F2") + "m/s\n";

        statNamesLabel.text += "AVERAGE ANGLE\n";
        statValuesLabel.text += PlayerPrefs.GetFloat("AverageTilt", 0f).ToString("F2") + "°\n";

        // The last row has no trailing newline in either label, so no blank line is left at the
        // bottom.
        statNamesLabel.text += "FAVOURITE VEHICLE";
        // The saved index picks an entry in CarNames.carNames, and with nothing saved it uses
        // index 0.
        statValuesLabel.text += CarNames.carNames[PlayerPrefs.GetInt("IndexOfFavCar",0)];

        // Runs after both texts are rebuilt so the scroll view goes back to its start position for
        // the new content.
        statsScrollView.ResetPosition();
    }
}
