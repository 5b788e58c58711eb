/*
 * Scrolls the credits container "scrolling_container" with one finger while the settings animator
 * shows credits. Each step is refused if it would take the container's local y outside minY to
 * maxY. The needed objects are looked up by name in Start.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class MenuScroller : MonoBehaviour
{
    public float minY;
    public float maxY;
    private float speed;
    private Touch thisTouch;
    private Calculator calcScript;
    private bool shouldMoveMenu;
    [HideInInspector]
    public Transform scrollCont;
    private MenuRefController menuRefs;

    public MenuScroller()
    {
        // Vertical bounds for the container's local y, checked before each step.
        minY = 2.25f;
        maxY = 8.5f;
        speed = 0.05f;
        // Set when a touch begins on "credits_mask" while credits show, and cleared when all
        // fingers lift.
        shouldMoveMenu = true;
    }

    public virtual void Start()
    {
        if (GameObject.Find("GameManager") != null)
            calcScript = GameObject.Find("GameManager").GetComponent<Calculator>();
        if (GameObject.Find("scrolling_container") != null)
            scrollCont = GameObject.Find("scrolling_container").GetComponent<Transform>();
        if (GameObject.Find("light_and_menu_controller") != null)
            menuRefs = GameObject.Find("light_and_menu_controller").GetComponent<MenuRefController>();
    }

    public virtual void Update()
    {
        if (Input.touchCount == 1)
        {
            thisTouch = Input.GetTouch(0);
            Vector3 mouse = Camera.main.ScreenToWorldPoint(thisTouch.position);
            Vector2 mousePos = new Vector2(mouse.x, mouse.y);
            // All colliders under the touch are checked, so the mask is found even beneath other
            // colliders.
            Collider2D[] touchedColliders = Physics2D.OverlapPointAll(mousePos);
            for (int i = 0; i < touchedColliders.Length; i++)
            {
                Collider2D hitCollider = touchedColliders[i];
                // menuRefs and its settingsAnimator are dereferenced without a null check.
                if (hitCollider != null && hitCollider.gameObject.name == "credits_mask" &&
                    thisTouch.phase == TouchPhase.Began && menuRefs.settingsAnimator.GetBool("showCredits"))
                    shouldMoveMenu = true;
            }

            if (shouldMoveMenu)
                MoveMenu();
        }
        else if (Input.touchCount == 0)
            shouldMoveMenu = false;
    }

    public virtual void MoveMenu()
    {
        Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
        // The whole step is rejected rather than clamped. For example, at y 8.4 a 4-pixel swipe
        // adds 0.2, which would give 8.6, above 8.5, so the container doesn't move.
        if (scrollCont.localPosition.y + touchDeltaPosition.y * speed < minY)
            return;
        if (scrollCont.localPosition.y + touchDeltaPosition.y * speed > maxY)
            return;
        //移动
        scrollCont.Translate(0, touchDeltaPosition.y * speed, 0);
    }
}
