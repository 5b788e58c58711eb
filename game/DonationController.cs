/*
 * On scene start, opens the donation menu on the level_select scene if at least 13 scenes have
 * passed since the last request, the player has not donated, the last level was above 9 and an IAP
 * controller exists.
 */
using UnityEngine;

public class DonationController : MonoBehaviour
{
    private SmartMenuController smartMenuController;
    private IAPController iapController;

    public void Start()
    {
        if (Camera.main.gameObject.GetComponent<SmartMenuController>() != null)
            smartMenuController = Camera.main.gameObject.GetComponent<SmartMenuController>();
        if (MainGameControl.control != null)
            iapController = MainGameControl.control.GetComponent<IAPController>();

        if (smartMenuController != null && MainGameControl.control.thisPlayerData.scenesSinceDonationRequest >= 13 && !MainGameControl.control.thisPlayerData.userHasDonated && MainGameControl.cameFromLevel > 9)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "level_select" && iapController != null && iapController.controller != null)
            {
                smartMenuController.MakeDonationMenu();
                // Resetting the counter before saving means the menu waits another 13 scenes
                // before it can show again.
                MainGameControl.control.thisPlayerData.scenesSinceDonationRequest = 0;
                MainGameControl.control.SavePlayerData();
            }
        }
    }
}
