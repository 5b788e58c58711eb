using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drags the level map camera vertically with momentum, keeping it between a lower bound and
/// maxCamPosition; on scene load it jumps to the relevant level button.
/// </summary>
public class LevelSelectCameraMover : MonoBehaviour
{
    /// <summary>
    /// Only the startup placement clamps to this; while dragging and during the return glide the
    /// lower bound is 0 instead.
    /// </summary>
    public float minCamPosition = -10f;
    public float maxCamPosition = 25f;
    [HideInInspector]
    public bool canMoveCamera;
    /// <summary>
    /// Set by StartGame and cleared on every Update that runs the drag branch, so the return glide
    /// only runs while camera movement is locked.
    /// </summary>
    private bool gameJustStarted;
    private float targetPos;
    private float inertiaYPos;
    /// <summary>
    /// Recomputed every drag frame as pixels-per-second of drag and reset to 0 on release.
    /// </summary>
    private float speed = 2f;
    private float lerpSpeed = 0.075f;
    private Vector3 worldStartPoint = Vector3.zero;
    private GameObject[] lvlBtns;
    private Animator lvlSelectAnimator;
    public MenuRefController menuRefs;
    /// <summary>
    /// Used as the out target of int.TryParse, so it holds the parsed label of the button being
    /// examined.
    /// </summary>
    private int lvlBtnInt = 1;
    private int levelReached = 1;
    private GameObject reachedLvlBtn;

    public virtual void Start()
    {
        // Get all the level buttons
        lvlBtns = GameObject.FindGameObjectsWithTag(TagLibrary.levelBtn);

        // Get Level Reached from save data.
        levelReached = MainGameControl.control.thisPlayerData.reachedLevel;

        // Get the lvl select animator.
        if (GameObject.Find("top_menu_level_select") != null)
        {
            // The animator stays null when this object is missing, and Update would then throw the
            // first time it reads showLvlSelectMenu.
            lvlSelectAnimator = GameObject.Find("top_menu_level_select").GetComponent<Animator>();
        }

        // Move the camera to the latest level reached automatically.
        if (SceneManager.GetActiveScene().name == "level_select")
        {
            //Find all level buttons
            foreach (GameObject btn in lvlBtns)
            {
                // Find the level text in children of the level button transform.
                if (int.TryParse(btn.GetComponentInChildren<Text>().text, out lvlBtnInt))
                {
                    // If we came into the level select unexpected then set camera to the latest level reached.
                    if (MainGameControl.cameFromLevel == 0 || MainGameControl.cameFromLevel == 136)
                    {
                        // If the current int is the latest level reached.
                        if (lvlBtnInt == levelReached || (levelReached == SceneManager.sceneCountInBuildSettings && lvlBtnInt == SceneManager.sceneCountInBuildSettings - 1))
                        {
                            // Set the reachedLvlBtn for when the game starts.
                            reachedLvlBtn = btn;
                            // If the button is too high, then try to set height to max accepted.
                            if (btn.transform.position.y > maxCamPosition)
                            {
                                // Clamps the camera to maxCamPosition so a high button doesn't
                                // scroll the map past its top.
                                transform.position = new Vector3(
                                    transform.position.x, maxCamPosition, transform.position.z);
                            }

                            // Equally if the button is too low, set height to min accepted.
                            else if (btn.transform.position.y < minCamPosition)
                            {
                                transform.position = new Vector3(
                                    transform.position.x, minCamPosition, transform.position.z);
                            }

                            // If not too low nor too high, continue setting camera to the button's height.
                            else
                            {
                                // Within the limits the camera centres on the button height.
                                transform.position = new Vector3(
                                    transform.position.x, btn.transform.position.y, transform.position.z);
                            }
                            // Set inertia to transform height  
                            inertiaYPos = transform.position.y;
                        }
                        // Otherwise go down at the start.
                        transform.position = new Vector3(
                            transform.position.x, minCamPosition, transform.position.z);
                    }
                    // otherwise we came into the level select knowingly.
                    else
                    {
                        // Allow the camera to move.
                        canMoveCamera = true;

                        // Find the button that was in, to mimic choosing from archive to level select.
                        if (lvlBtnInt == MainGameControl.cameFromLevel)
                        {
                            // Set the reachedLvlBtn for when the game starts.
                            reachedLvlBtn = btn;

                            // Do the same height limit checks.
                            if (btn.transform.position.y > maxCamPosition)
                            {
                                // When returning from a known level the lower clamp is 0, not
                                // minCamPosition, matching the drag limits used in Update.
                                transform.position = new Vector3(
                                    transform.position.x, maxCamPosition, transform.position.z);
                            }
                            else if (btn.transform.position.y < 0)
                            {
                                transform.position = new Vector3(
                                    transform.position.x, 0, transform.position.z);
                            }
                            else
                            {
                                transform.position = new Vector3(
                                    transform.position.x, btn.transform.position.y, transform.position.z);
                            }
                            // Set inertia to transform height
                            inertiaYPos = transform.position.y;
                        }
                    }
                }
            }
        }
    }

    // Event for when the game starts via ending screen.
    public virtual void StartGame()
    {
        // Starts the glide in Update towards the reached level; canMoveCamera becomes true only
        // once that glide settles within 0.1 units.
        gameJustStarted = true;
    }

    // Stop the camera from moving.
    public virtual void StopCamera()
    {
        // Making the inertia target the current height means the release lerp has no distance to
        // cover, so the camera stays put.
        inertiaYPos = transform.position.y;
    }

    // Update is called once per frame.
    public virtual void Update()
    {
        // Do some movement
        if (canMoveCamera && !menuRefs.settingsAnimator.GetBool("showMenu"))
        {
            // Returning here skips the return-glide block, so while the camera is free the glide
            // never runs.
            if (SceneManager.GetActiveScene().name == "level_select")
            {
                // gameJustStarted does not equal true when the player enters level select.
                gameJustStarted = false;
                // Drag control
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // Records where the finger landed in world space; later Moved frames measure
                    // their drag from this point.
                    worldStartPoint = GetWorldPoint(Input.GetTouch(0).position);
                    inertiaYPos = transform.position.y;
                }
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Touch myTouch = Input.GetTouch(0);
                    // A zero start point means Began was never seen, so the drag is measured from
                    // the current position and gives no jump.
                    if (worldStartPoint == Vector3.zero) worldStartPoint = GetWorldPoint(myTouch.position);
                    Vector3 dragDistance = GetWorldPoint(myTouch.position) - worldStartPoint;

                    // Min Height of Camera
                    if (transform.position.y - dragDistance.y >= 0)
                    {
                        // Max Height of Camera
                        if (transform.position.y - dragDistance.y <= maxCamPosition)
                        {
                            transform.Translate(0, -dragDistance.y, 0);
                        }
                    }
                    // While dragging, level buttons are disabled so lifting a finger after a
                    // scroll doesn't open a level.
                    foreach (GameObject btn in lvlBtns)
                    {
                        if (btn.GetComponent<LevelNavigator>().GetCanChangeLevel())
                            btn.GetComponent<LevelNavigator>().SetCanChangeLevel(false);
                    }
                    // Speed is drag per second, so the fling distance is dragDistance.y squared
                    // over deltaTime. For example, 0.2 units in 0.02 s gives speed 10 and a 2-unit
                    // target shift.
                    speed = Mathf.Abs(dragDistance.y / Time.deltaTime);
                    inertiaYPos = transform.position.y - (dragDistance.y * speed);

                    // The inertia target is clamped to [0, maxCamPosition].
                    if (inertiaYPos > 0)
                    {
                        if (inertiaYPos >= maxCamPosition)
                            inertiaYPos = maxCamPosition;
                    }
                    else
                    {
                        // Zero and negative targets both fall here.
                        inertiaYPos = 0;
                    }
                }
                else
                {
                    // Automatically scroll when player has let go of the camera.
                    // Lerp to the where the inertia is at.
                    float val = Mathf.Lerp(transform.position.y, inertiaYPos, lerpSpeed);

                    // Camera min height.
                    if (val > 0)
                    {
                        // Camera max height.
                        if (val < maxCamPosition)
                        {
                            // Update the height.
                            transform.position = new Vector3(transform.position.x, val, transform.position.z);
                        }
                    }

                    // Iterate through all level buttons and set them to be interactible again.
                    foreach (GameObject btn in lvlBtns)
                    {
                        // Touch has ended or stayed still, so buttons become clickable again.
                        if (!btn.GetComponent<LevelNavigator>().GetCanChangeLevel())
                            btn.GetComponent<LevelNavigator>().SetCanChangeLevel(true);
                    }

                    // No need to scale further.
                    speed = 0;
                }

                // On enter, fade up the level select menu.
                if (!lvlSelectAnimator.GetBool("showLvlSelectMenu"))
                {
                    // Throws if lvlSelectAnimator was never found in Start.
                    lvlSelectAnimator.SetBool("showLvlSelectMenu", true);
                }
                return;
            }
        }

        // When leaving archive, we set the camera's height to the latest level reached.
        if (gameJustStarted)
        {
            // If the level reached is no longer 1, and reachedLvlBtn isn't null.
            if (levelReached > 1 && reachedLvlBtn != null)
            {
                // Only set the height to lvl btn height, if the button is not on low heights.
                // We want the height restricted so it doesnt show too much on the camera when
                // its too high.
                if (reachedLvlBtn.transform.position.y >= 0) targetPos = reachedLvlBtn.transform.position.y;
                else targetPos = 0;
            }
            else
            {
                // No restrictions on lvl 1's height.
                targetPos = 0;
            }
            // If the transform height and the target height are more than 0.1f apart then continue lerping.
            if (Mathf.Abs(transform.position.y - targetPos) > 0.1f)
                transform.position = new Vector3(transform.position.x,
                    Mathf.Lerp(transform.position.y, targetPos, 0.1f), transform.position.z);  
            // Otherwise lock the scene back to normal.
            else
                canMoveCamera = true;
        }
    }

    // Get the world point as a screen point.
    public virtual Vector3 GetWorldPoint(Vector2 screenPoint)
    {
        // Camera.main must exist. The z of the result comes from the screen point's z of 0, so the
        // same depth is used for every drag sample.
        return Camera.main.ScreenToWorldPoint(screenPoint);
    }

}
