using System;
using UnityEngine;

[Serializable]
public class TouchCollisions : MonoBehaviour {
  private GameObject GameManager;
  private Calculator CalcScript;

  private Collider2D coll2d;
  private Touch thisTouch;

  // Use this for initialization
  public virtual void Start() {
    GameManager = GameObject.Find("GameManager");
    CalcScript = GameManager.GetComponent<Calculator>();

    coll2d = GetComponent<Collider2D>();
  }

  // Update is called once per frame
  public virtual void Update() {
    // Touch bei Integern
    if(Input.touchCount == 1) {
      // Save Touch globally
      thisTouch = Input.GetTouch(0);

      // Konvertiert von Bildschirmkoordinaten zu Weltkoordinaten
      var intTouchPos = Camera.main.ScreenToWorldPoint(thisTouch.position);
      Vector2 touchPos = new Vector2(intTouchPos.x, intTouchPos.y);

      // Wenn der Bildschirm an dieser Kollisionsboxstelle angetippt wird
      if(coll2d == Physics2D.OverlapPoint(touchPos)) {
        // Currently does nothing for touches on objects that are not operators.
        if(gameObject.tag != TagLibrary.@operator) {
        }
      }
    }
  }
}
