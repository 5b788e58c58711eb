using System;
using UnityEngine;

[Serializable]
public class BGItemController : MonoBehaviour {
  private Vector3 startPos;

  public Vector3 targetPos;

  [Tooltip("Should the object rotate to face the targetPos?")]
  public bool shouldRotate = true;
  [Tooltip("This number equals the animation's halfway-point in Camera.y.\nE.g. if the animation should be halfway at Camera.y 31, then this number is 31")]
  public float halfwayCamPos = 31;

  // Use this for initialization
  public virtual void Start() {
    // Lerp runs from this stored start position, so moving the object afterwards has no effect on
    // it.
    startPos = transform.position;

    if(shouldRotate)
      FaceTarget();

    // Double the halfway number to make controlling the object easier
    halfwayCamPos *= 2;
  }

  // Update is called once per frame
  public virtual void Update() {
    // Set the object's position
    Vector3 newPos = Vector3.Lerp(startPos, targetPos, Camera.main.transform.position.y / halfwayCamPos);
    transform.position = newPos;
  }

  // Calculate and apply the rotation of the object to face the target
  public virtual void FaceTarget() {
    Vector3 vectorToTarget = targetPos - transform.position;
    float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
    // Subtracting 90 degrees turns the object's local up axis, rather than its right axis, towards
    // the target.
    Quaternion q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
    transform.rotation = q;
  }
}
