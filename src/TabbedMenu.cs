/*
 * Runs a row of tabs in which one is highlighted and drawn in front while the rest are dimmed and
 * hidden: tab 0 is highscores, 1 is statistics and 2 is achievements. Start caches each tab's
 * button and scroll flag and highlights tab 0. The pressed handlers go through TabPressed, which
 * recolours the old and new tabs and restacks the panel depths. When this component sits on the
 * Scripts object, it also logs screen views, resets the highscores screen, and keeps the
 * achievements button green until new achievements are viewed; leaving the achievements tab or
 * resetting the menu marks them as viewed.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TabbedMenu : MonoBehaviour
{    
    public Tab[] tabs;

    public Color selectedColour;
    public Color pressedColour;
    public UIButton statsButton;
    public UILabel achievementsTabLabel;
    public Color orangeColour;
    public Color orangePressedColour;
    public Color greenColour;
    public Color greenPressedColour;

    int currentTabIndex;
    /// <summary>
    /// tabOrder lists tab indices from front to back; its first entry gets the highest panel depth.
    /// </summary>
    List<int> tabOrder = new List<int>();
	int numTabs;

    AchievementsWindow achievementsScript;
    HighscoresManager highscoresScript;
    /// <summary>
    /// Only the instance on the object named Scripts handles achievement viewing, button colouring
    /// and analytics; other instances just switch tabs.
    /// </summary>
    bool onMainScriptsObj = true;
    bool onIntroScene = true;

    void Start()
    {
        GameObject scripts = GameObject.Find("Scripts");
        achievementsScript = scripts.GetComponent<AchievementsWindow>();
        highscoresScript = scripts.GetComponent<HighscoresManager>();

        if(gameObject.name != "Scripts")
        { onMainScriptsObj = false; }
        // The loading and home scenes count as the intro, used to tag screen views _Home versus
        // _GameOver.
        if (SceneManager.GetActiveScene().buildIndex > (int)Levels.MainMenu)
        { onIntroScene = false; }

        RefreshStatsButton();

        numTabs = tabs.Length;

		for(int i = 0; i < numTabs; i++)
        {
            // tabButton and hasScroll are filled in here for each tab, so HighlightTab and
            // UnHighlightTab depend on Start having run.
            tabs[i].tabButton = tabs[i].tabSprite.GetComponent<UIButton>();

            if(tabs[i].scrollView != null)
            { tabs[i].hasScroll = true; }
            else
            { tabs[i].hasScroll = false; }
        }

        //highlight highscores
        for(int i = 0; i < numTabs; i++)
        {
            if (i != 0)
            { UnHighlightTab(i); }
            else
            { HighlightTab(i); }

            tabOrder.Add(i);
        }
    }

    /// <summary>
    /// Green marks new achievements not yet viewed and orange means none are pending. The same
    /// colour goes to the stats button and to the achievements tab label.
    /// </summary>
    public void RefreshStatsButton()
    {
        if (onMainScriptsObj)
        {
            Color colour, pressedColour;
            bool viewedAchievements = GameOverFooter.viewedNewAchievements;

            if (!viewedAchievements)
            {
                colour = greenColour;
                pressedColour = greenPressedColour;
            }
            else
            {
                colour = orangeColour;
                pressedColour = orangePressedColour;
            }

            //button
            statsButton.defaultColor = colour;
            statsButton.hover = pressedColour;
            statsButton.pressed = pressedColour;
            statsButton.GetComponent<UISprite>().color = colour;
            //label
            achievementsTabLabel.color = colour;
        }
    }   

    public void HighscoresTabPressed()
    { TabPressed(0); }
    public void StatsTabPressed()
    { TabPressed(1); }
    public void AchievementsTabPressed()
    { 
        // The colour is refreshed first so the button matches GameOverFooter.viewedNewAchievements
        // as the achievements tab opens.
        RefreshStatsButton();
        TabPressed(2);
    }

    /// <summary>
    /// CheckAchievementsViewed runs before currentTabIndex is set to 0 because it needs to know
    /// whether the achievements tab was open. Depths are then assigned by index, so three tabs get
    /// 15, 14 and 13.
    /// </summary>
    public void ResetAll()
    {
        if(onMainScriptsObj)
        { CheckAchievementsViewed(); }

        currentTabIndex = 0;

        //loop through tabs and get highscores highlighted and on top
        int depth = 15;
        tabOrder.Clear();
        for(int i = 0; i < numTabs; i++)
        {
            if (i != 0)
            { UnHighlightTab(i); }
            else
            { HighlightTab(i); }

            tabOrder.Add(i);
            tabs[i].tabPanel.depth = depth;
            --depth;
        }
    }

    #region private methods

    void CheckAchievementsViewed()
    {
        // Index 2 is the achievements tab, so leaving it is what marks new achievements as viewed.
        if (currentTabIndex == 2)
        {
            // This acts once per batch of new achievements: it sets the flag, clears the pending
            // list, then refreshes the button colour and the achievements window.
            if (!GameOverFooter.viewedNewAchievements)
            {
                GameOverFooter.viewedNewAchievements = true;
                AchievementsWindow.ClearNewAchievements();
                RefreshStatsButton();
                achievementsScript.RefreshAchievements();
            }
        }
    }

    void HighlightTab(int index)
    {
        tabs[index].tabButton.defaultColor = selectedColour;
        tabs[index].tabButton.hover = selectedColour;
        tabs[index].tabButton.pressed = selectedColour;
        tabs[index].tabSprite.color = selectedColour;
        tabs[index].contentPanel.alpha = 1f;

        // The scroll view is reset so the newly shown tab opens at its start.
        if(tabs[index].hasScroll)
        { tabs[index].scrollView.ResetPosition(); }
    }

    void UnHighlightTab(int index)
    {
        tabs[index].tabSprite.color = 
            tabs[index].notSelectedColour;

        tabs[index].tabButton.defaultColor = 
            tabs[index].notSelectedColour;
        tabs[index].tabButton.hover = 
            tabs[index].notSelectedColour;
        // The pressed state uses the shared pressedColour rather than the tab's own colour, and
        // alpha 0 hides the tab's content.
        tabs[index].tabButton.pressed = pressedColour;
        
        tabs[index].contentPanel.alpha = 0f;
    }

    void TabPressed(int index)
    {
        // Pressing the tab that is already shown does nothing, so no screen view is logged and no
        // depths change.
        if (index != currentTabIndex)
        {
            if(onMainScriptsObj)
            {
                CheckAchievementsViewed();

                string screenNameSuffix = onIntroScene ? "_Home" : "_GameOver";
                
                switch(index)
                {
                    case 0:
                        GoogleAnalyticsManager.LogScreenView("Highscores" + screenNameSuffix);
                        highscoresScript.ResetScoresScreen();
                        break;
                    case 1:
                        GoogleAnalyticsManager.LogScreenView("Statistics" + screenNameSuffix);
                        break;
                    case 2:
                        GoogleAnalyticsManager.LogScreenView("Achievements" + screenNameSuffix);
                        break;
                    default:
                        break;
                }
            }

            UnHighlightTab(currentTabIndex);
            HighlightTab(index);

            //move tab number to the front
            tabOrder.Remove(index);
            // The pressed tab moves to the front while the others keep their relative order. For
            // example, order [0,1,2] with tab 2 pressed becomes [2,0,1], with depths 15, 14 and
            // 13.
            tabOrder.Insert(0, index);

            //cycle all tab depths
            int depth = 15;
            for(int i = 0; i < tabOrder.Count; i++)
            {
                tabs[tabOrder[i]].tabPanel.depth = depth;
                --depth;
            }

            // currentTabIndex changes last so that CheckAchievementsViewed and UnHighlightTab
            // above act on the tab being left.
            currentTabIndex = index;
        }
    }
    #endregion

    /// <summary>
    /// Serializable so each tab's panels, sprite, scroll view and dimmed colour can be set in the
    /// Inspector; tabButton and hasScroll are hidden because Start computes them.
    /// </summary>
    [System.Serializable]
    public class Tab
    {
        public UIPanel tabPanel;
        public UISprite tabSprite;
        public UIPanel contentPanel;
        public UIScrollView scrollView;

        public Color notSelectedColour;

        [HideInInspector]
        public UIButton tabButton;
        [HideInInspector]
        public bool hasScroll;
    }
}
