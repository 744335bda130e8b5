using UnityEngine;
using UnityEngine.SceneManagement;

public class AndroidQuit : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        // if in-level, check if game is paused
        if (SceneManager.GetActiveScene().buildIndex > (int)Levels.MainMenu)
        {
            onMainLevel = true;

            // Get pause script
            pauseScript = GameObject.Find("Scripts").GetComponent<Pause>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Escape, which is the Android back key, is ignored while the quit box is open. Only
        // NoPressed closes it.
        if (!showingQuitBox)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // turn on quit box
                quitBoxObj.SetActive(true);
                showingQuitBox = true;

                // get whether already paused
                alreadyPaused = Pause.paused;

                // check if on main level
                if (onMainLevel && !alreadyPaused)
                {
                    pauseScript.SetPaused(true);
                }
            }
        }
    }

    public void YesPressed()
    {
        Application.Quit();
    }

    public void NoPressed()
    {
        quitBoxObj.SetActive(false);
        showingQuitBox = false;

        // check if on main level
        if (onMainLevel && !alreadyPaused)
        {
            pauseScript.SetPaused(false);
        }

        alreadyPaused = false;
    }

    public GameObject quitBoxObj;

    private bool showingQuitBox = false;

    private bool onMainLevel = false;

    private Pause pauseScript;

    private bool alreadyPaused;
}
