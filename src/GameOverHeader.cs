/*
 * Button handlers for the game-over header. They open the stats or scores panel and tell the
 * matching window it opened. Back handlers reset the panel's TabbedMenu and then hide the panel.
 * Start caches components from the same object; the scores menu is assigned in the inspector
 * instead.
 */
using UnityEngine;

public class GameOverHeader : MonoBehaviour
{
    public GameObject showStatsBtnObj;
    public GameObject statsMenuPanelObj;
    public GameObject scoresmenuPanelObj;

    private StatisticsWindow statsWindowScript;
    private HighscoresManager highscores;
    private AchievementsWindow achievements;
    private TabbedMenu statsMenuScript;
    public TabbedMenu scoresMenuScript;

    // Use this for initialization
    void Start()
    {
        statsWindowScript = GetComponent<StatisticsWindow>();
        highscores = GetComponent<HighscoresManager>();
        achievements = GetComponent<AchievementsWindow>();
        statsMenuScript = GetComponent<TabbedMenu>();
    }

    public void ShowStatsPressed()
    {
        GoogleAnalyticsManager.LogScreenView("Highscores_GameOver");
        statsMenuPanelObj.SetActive(true);
        statsWindowScript.RefreshStats();
        achievements.StatsScreenOpened();
    }

    public void StatsBackPressed()
    {
        statsMenuScript.ResetAll();
        statsMenuPanelObj.SetActive(false);
    }

    public void ShowScoresPressed()
    {
        scoresmenuPanelObj.SetActive(true);
        highscores.ScoresScreenOpened();
    }

    public void ScoresBackPressed()
    {
        scoresMenuScript.ResetAll();
        scoresmenuPanelObj.SetActive(false);
    }
}
