/*
 * Spawns a ripple where the player first touches this object. When a single touch begins over this
 * collider, the child circle_wave moves to the touch point, keeping its depth, and its startWave
 * trigger fires.
 */
using UnityEngine;

[System.Serializable]
public class CircleWaveMover : MonoBehaviour {

	private Collider2D coll2d;
	private Touch thisTouch;
	/// <summary>
	/// Set once a wave starts and cleared only when the touch count is no longer one, so holding or
	/// dragging does not restart the wave.
	/// </summary>
	private bool isWaving = false;

	private GameObject circleWave;

	// Use this for initialization
	public void Start () {
		coll2d = GetComponent<Collider2D>();
		circleWave = transform.Find("circle_wave").gameObject;
	}
	
	// Update is called once per frame
	public void Update () {
		if (Input.touchCount == 1 && circleWave != null) {
			thisTouch = Input.GetTouch(0);
			var touchPos = Camera.main.ScreenToWorldPoint(thisTouch.position);
			var touchPoint = new Vector2(touchPos.x, touchPos.y);

			if (coll2d == Physics2D.OverlapPoint(touchPoint) && !isWaving && thisTouch.phase == TouchPhase.Began) {
				circleWave.transform.position = new Vector3(touchPoint.x, circleWave.transform.position.y, circleWave.transform.position.z);
				circleWave.transform.position = new Vector3(circleWave.transform.position.x, touchPoint.y, circleWave.transform.position.z);

				circleWave.GetComponent<Animator>().SetTrigger("startWave");
				isWaving = true;
			}
		}
		else {
			isWaving = false;
		}
	}
}
