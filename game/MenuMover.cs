/*
 * Lets a single touch that begins on the collider at "<this name>/menu_bg/menu_bg_title" drag this
 * panel vertically. Once all touches lift, the panel eases back toward startPos.y each frame.
 * MenuController sets startPos and canCreateSettingsMenu for the settings panel.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class MenuMover : MonoBehaviour
{
    private Collider2D coll2d;
    private Touch thisTouch;
    private RectTransform rect;
    [HideInInspector]
    public Vector2 startPos;
    private  float speed;
    private bool canMoveMenu;
    [HideInInspector]
    public bool canCreateSettingsMenu;

    public  MenuMover()
    {
        // Scales touch movement into world movement.
        speed = 0.03f;
    }

    public virtual void Start()
    {
        coll2d = GameObject.Find(gameObject.name + "/menu_bg/" + "menu_bg_title").GetComponent<Collider2D>();
        rect = GetComponent<RectTransform>();
         // The settings parent gets its rest position from MenuController when settings open.
         if (gameObject.name != "settings_menu_parent")
            startPos.y = rect.anchoredPosition.y;
    }

    public virtual void Update()
    {
        if (Input.touchCount == 1)
        {
            thisTouch = Input.GetTouch(0);
            Vector3 mouse = Camera.main.ScreenToWorldPoint(thisTouch.position);
            Vector2 mousePos = new Vector2(mouse.x, mouse.y);
            // Dragging is armed only when the touch begins on the title collider. It stays armed
            // until all fingers lift.
            if (coll2d == Physics2D.OverlapPoint(mousePos) && thisTouch.phase == TouchPhase.Began)
                canMoveMenu = true;
            if (thisTouch.phase == TouchPhase.Moved && canMoveMenu)
            {
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                // A 100-pixel swipe moves the panel 100 × 0.03 = 3 units.
                rect.Translate(0, touchDeltaPosition.y * speed, 0);
            }
        }
        else if (Input.touchCount == 0)
        {
            canMoveMenu = false;
            if (gameObject.name != "settings_menu_parent")
            {
                // Each frame closes a quarter of the remaining gap, so a gap of 8 becomes 6, then
                // 4.5, which makes the easing frame-rate dependent.
                var newPosY =
                    Mathf.Lerp(rect.anchoredPosition.y, startPos.y, 0.25f);
                var pos = rect.anchoredPosition;
                pos.y = newPosY;
                rect.anchoredPosition = pos;
            }
            else if (canCreateSettingsMenu)
            {
                var newPosY =
                    Mathf.Lerp(rect.anchoredPosition.y, startPos.y, 0.25f);
                var pos = rect.anchoredPosition;
                pos.y = newPosY;
                rect.anchoredPosition = pos;
            }
        }
    }
}
