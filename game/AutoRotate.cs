using System;
using UnityEngine;

[Serializable]
public class AutoRotate : MonoBehaviour {
  private float rotateSpeed = 1f;

  public bool alwaysRotateClockwise;
  public bool alwaysRotateCounterClockwise;

  public RotAxes RotAxis;

  public AutoRotate() {
    RotAxis = RotAxes.z;
  }

  // Use this for initialization
  public virtual void Start() {
    //How fast will the object rotate
    if(alwaysRotateClockwise)
      rotateSpeed = UnityEngine.Random.Range(-rotateSpeed, 0);
    else if(alwaysRotateCounterClockwise)
      rotateSpeed = UnityEngine.Random.Range(0, rotateSpeed);
    else
      rotateSpeed = UnityEngine.Random.Range(-rotateSpeed, rotateSpeed);
  }

  // Update is called once per frame
  public virtual void Update() {
    //Rotates the object around the chosen axis every frame by rotateSpeed degree.
    if(RotAxis == RotAxes.z)
      transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + rotateSpeed);
    else if(RotAxis == RotAxes.y)
      transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + rotateSpeed, 0);
    else if(RotAxis == RotAxes.x)
      transform.eulerAngles = new Vector3(transform.eulerAngles.x + rotateSpeed, 0, 0);
  }
}
