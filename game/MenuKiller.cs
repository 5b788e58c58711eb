/*
 * Destroys its own game object once its child smart_menu_one_parent has shrunk to zero width and
 * more than 2 seconds have passed since Start.
 */
using UnityEngine;

public class MenuKiller : MonoBehaviour
{
    private Transform childRect;
    private float startTime;

    public void Start()
    {
        startTime = Time.time;
        childRect = GameObject.Find(gameObject.name + "/smart_menu_one_parent").GetComponent<Transform>();
    }

    public void Update()
    {
        if (childRect.localScale.x == 0)
        {
            if (Time.time > startTime + 2f)
            {
                if (gameObject != null)
                    Destroy(gameObject);
            }
        }
    }
}
