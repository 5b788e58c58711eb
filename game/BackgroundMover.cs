/*
 * Moves the object toward the device tilt in alternating 50-frame phases: following the
 * accelerometer, then holding still.
 */
using UnityEngine;

public class BackgroundMover : MonoBehaviour
{
    float posX;
    float posY;
    bool shouldLerp;
    int counter;

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
        // Starts idle, so for the first 50 frames the object stays at the origin.
        if(counter == 50)
        {
            shouldLerp = !shouldLerp;
            counter = 0;
        }

        counter++;

        if (shouldLerp)
        {
            posX = Mathf.Lerp(posX, Input.acceleration.x, 0.5f);
            posY = Mathf.Lerp(posY, Input.acceleration.y, 0.5f);
        }
        transform.position = new Vector3(posX, posY, transform.position.z);
    }
}
