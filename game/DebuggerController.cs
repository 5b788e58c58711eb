using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Debug-only progress tools; each action does nothing outside debug builds.
/// </summary>
public class DebuggerController : MonoBehaviour
{
    
    // Private Timer Variables
    private float timer;
    private bool isTimerSet;

    // Clear the Player's progress upon arriving to the lvl select.
    public virtual void ClearLevelReached()
    {
        if (Debug.isDebugBuild)
        {
            MainGameControl.control.ClearReachedLevel();
            // ClearReachedLevel's own effect decides what the reached level becomes; this message
            // only logs.
            Debug.Log("Set Reached Level to 0");
        }
    }

    // Go to latest level that we've built in the game.
    public virtual void GoToLatestLevel()
    {
        if (Debug.isDebugBuild)
        {
            // The scene count is treated as the top reached-level value. LevelSelectCameraMover
            // maps that value to the button labelled count minus 1.
            if (MainGameControl.control.thisPlayerData.reachedLevel < SceneManager.sceneCountInBuildSettings)
            {
                MainGameControl.control.thisPlayerData.reachedLevel = SceneManager.sceneCountInBuildSettings;
                MainGameControl.control.SavePlayerData();

                Debug.Log("Set Reached Level to max");
            }
        }
    }

    // Clear Literally Everything that the game saves.
    public virtual void ClearEverything()
    {
        if (Debug.isDebugBuild)
        {

            // A two-press confirm: the first press arms the timer, and a second press within one
            // second wipes the data and quits.
            if (!isTimerSet)
            {
                // Set up a timer the first time we press this button.
                timer = Time.time;
                // Prevent us from spamming the timer.
                isTimerSet = true;
            }

            else if (timer + 1 > Time.time)
            {
                // Clear the data.
                MainGameControl.control.InitializePlayerData();
                // Send off some jokes for fun. ;)
                Debug.Log("Cleared absolutely everything.");
                Debug.Log("What do you mean everything?");
                Debug.Log("EEEEVEEEEERRYYYYYYTHIIIIIIIING!!!");
                // Application.Quit has no effect in the editor, so the wiped data stays loaded
                // there until play stops.
                Application.Quit();
            }

            else
            {
                // Allow us to reset the timer.
                isTimerSet = false;
            }
        }
    }

}
