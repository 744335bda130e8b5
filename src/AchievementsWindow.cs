/*
 * Fills an NGUI grid with one row per achievement, reading each row's state from the Achievement
 * getters. Awake builds the rows once, and StatsScreenOpened or RefreshAchievements destroys the
 * existing rows and builds them again. Static state shared by all instances holds the names of
 * newly unlocked achievements, set by NewAchievementsUnlocked and used to colour those rows until
 * ClearNewAchievements is called. numAchievementsUnlocked is recounted on each build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsWindow : MonoBehaviour
{
    public void StatsScreenOpened()
    {
        RefreshAchievements();
    }

    public void RefreshAchievements()
    {
        List<GameObject> children = new List<GameObject>();

        foreach (Transform child in achievementsGrid.transform)
        {
            children.Add(child.gameObject);
        }

        children.ForEach(child => Destroy(child));

        GetAchievements();
    }

    public static void NewAchievementsUnlocked(List<string> achievements)
    {
        // The list is kept by reference, not copied, so ClearNewAchievements also empties the
        // caller's list.
        newAchievements = achievements;
        newAchievementsToShow = true;
    }

    public static void ClearNewAchievements()
    {
        newAchievements.Clear();
        newAchievementsToShow = false;
    }

    private void Awake()
    {
        GetAchievements();
    }

    private void GetAchievements()
    {
        // Reset before the loop because AddAchievement increments the count for each unlocked row.
        // Without this reset, a refresh would add to the previous total.
        numAchievementsUnlocked = 0;

        for (int i = 0; i < Achievements.achievements.Length; i++)
        {
            AddAchievement(Achievements.achievements[i]);

            // after first achievement, reset position so final touch doesn't carry to this
            if (i < 1)
            {
                achievementsScrollView.ResetPosition();
            }
        }
    }

    private void AddAchievement(Achievement a)
    {
        string achName = a.GetName();
        bool isUnlocked = a.IsUnlocked();
        float unlockedBarFillAmount = a.GetFillAmount();

        GameObject newAchievement = NGUITools.AddChild(achievementsGrid.gameObject, achievementPrefab);

        // set new achievement's anchors to be correct, because for some reason they break after instantiating
        UIWidget newAchievementWidget = newAchievement.GetComponent<UIWidget>();

        // Stretches the row across the scroll view, with the left edge on its left side (relative
        // 0) and the right edge on its right side (relative 1), both with no pixel offset.
        newAchievementWidget.leftAnchor.Set(achievementsScrollView.transform, 0f, 0f);
        newAchievementWidget.rightAnchor.Set(achievementsScrollView.transform, 1f, 0f);

        // set achievement text
        UILabel achievementText = newAchievement.transform.Find("Label_achievement").GetComponent<UILabel>();

        achievementText.text = achName;

        // set up bar
        UISprite achievementBar = newAchievement.transform.Find("Sprite_achievement_on").GetComponent<UISprite>();

        UISprite achievementBarShadow = achievementBar.transform.Find("Sprite_achievement_shadow").GetComponent<UISprite>();

        // set to whichever mode it is (locked/value-based)
        if (isUnlocked)
        {
            // colour text accordingly
            if (newAchievementsToShow)
            {
                // Matching is by display name. While new achievements are flagged, unlocked rows
                // not in the list keep the prefab's label colour, and normalColour is applied only
                // when none are flagged.
                if (newAchievements.Contains(achName))
                {
                    achievementText.color = greenColour;
                }
            }
            else
            {
                achievementText.color = normalColour;
            }

            // if unlocked, show complete bar and star
            achievementBar.fillAmount = 1f;
            achievementBarShadow.fillAmount = 1f;

            // Unlocked rows swap the off sprite for the star, and locked rows keep the prefab's
            // defaults for both.
            newAchievement.transform.Find("Sprite_star").gameObject.SetActive(true);
            newAchievement.transform.Find("Sprite_achievement_off").gameObject.SetActive(false);

            numAchievementsUnlocked++;
        }
        else
        {
            // show unlocked bar as wanted
            achievementBar.fillAmount = unlockedBarFillAmount;
            // Locked rows show partial progress on both the bar and its shadow. Non-value
            // achievements get 0, so their bars stay empty.
            achievementBarShadow.fillAmount = unlockedBarFillAmount;
        }

        // snap elements to grid
        achievementsGrid.Reposition();
    }

    public UIGrid achievementsGrid;
    public UIScrollView achievementsScrollView;
    public GameObject achievementPrefab;
    public Color greenColour;
    public Color normalColour;

    public static int numAchievementsUnlocked = 0;

    private static List<string> newAchievements = new List<string>();

    private static bool newAchievementsToShow = false;
}
