/*
 * Scrolls the camera vertically with a one-finger drag in scenes whose name contains "scene_".
 * Once a touch is over a collider tagged as an integer, scrolling is blocked until every finger
 * lifts. No scrolling happens while the Calculator on GameManager reports a pause.
 */
using UnityEngine;

public class LevelCameraMover : MonoBehaviour
{
    /// <summary>
    /// Upper limit for the camera's y; the lower limit is 0.
    /// </summary>
    public float maxCamPosition;
    /// <summary>
    /// World units moved per pixel of finger movement.
    /// </summary>
    private float speed = 0.025f;
    private Touch thisTouch;
    private Calculator calcScript;
    private bool shouldMoveCamera = true;

    public void Start()
    {
        if (GameObject.Find("GameManager") != null)
            calcScript = GameObject.Find("GameManager").GetComponent<Calculator>();
    }

    public void Update()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("scene_"))
        {
            if (Input.touchCount == 1)
            {
                thisTouch = Input.GetTouch(0);

                Vector3 pos = Camera.main.ScreenToWorldPoint(thisTouch.position);
                Vector2 pos2D = new Vector2(pos.x, pos.y);
                Collider2D[] hit = Physics2D.OverlapPointAll(pos2D);

                if (hit.Length > -1)
                {
                    foreach (Collider2D hitCollider in hit)
                    {
                        if (hitCollider.gameObject.tag == TagLibrary.integer)
                            shouldMoveCamera = false;
                    }
                }

                if (shouldMoveCamera)
                {
                    if (calcScript != null && !calcScript.GetPauseStatus())
                    {
                        MoveCamera();
                    }
                }
            }
            else if (Input.touchCount == 0)
            {
                shouldMoveCamera = true;
            }
        }
    }

    public void MoveCamera()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("scene_"))
        {
            Touch touch = Input.GetTouch(0);

            // A step that would take y below 0 or above maxCamPosition is dropped rather than
            // clamped. At y 0.1, a 10-pixel drag up gives 0.1 - 0.25 = -0.15, so the camera stays
            // put.
            if (!(transform.position.y - touch.deltaPosition.y * speed < 0))
            {
                if (!(transform.position.y - touch.deltaPosition.y * speed > maxCamPosition))
                {
                    transform.Translate(0, -touch.deltaPosition.y * speed, 0);
                }
            }
        }
    }
}
