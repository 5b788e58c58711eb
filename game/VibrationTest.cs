using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class VibrationTest : MonoBehaviour
{
    /// <summary>
    /// Not used by Update, which always vibrates for a fixed 100 ms.
    /// </summary>
    public long[] Pattern = {200,100,300,200,200};//vibration pattern
    private bool isVibrating;


    void Update () {
        // check for user's touch input to trigger a vibration
        if (Input.touchCount > 0)
        {
           // Fires once per touch: the flag stays set until every finger lifts, so holding does
           // not re-trigger each frame.
           if (!isVibrating)
            {               
                VibrationManager.Vibrate(100);//vibrate, parameter in miliseconds (200= 1/5s)
                isVibrating = true;
            }
        }
        else
        {            
            isVibrating = false;
        }
    }
}
