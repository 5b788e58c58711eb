/*
 * Animates a planet's face and its hint wobble. Update calls StartWobbling every five seconds, and
 * that wobbles the parent only for a hint planet, after StartHinting, while the level is
 * unfinished. The other methods switch Animator expression parameters, writing each one only when
 * its value would change.
 */
using UnityEngine;

[System.Serializable]
public class PlanetAnimator : MonoBehaviour {
	private float lastAnimation;
	private float nextAnimation;
	private float animationPause = 5;
	private Animator animator;
	private Animator[] animators;
	public bool isHint;
	private bool shouldHint = false;
	private Calculator calc;

	// Use this for initialization
	public void Start () {
		if (GameObject.Find("GameManager") != null)
			calc = GameObject.Find("GameManager").GetComponent<Calculator>();
		animator = GetComponent<Animator>();
		
		SetNextAnimationTime();

	}
	
	// Update is called once per frame
	public void Update () {
		if (nextAnimation < Time.time) {
			StartWobbling();
			SetNextAnimationTime();
		}
	}

	public void SetNextAnimationTime () {
		lastAnimation = Time.time;
		nextAnimation = lastAnimation + animationPause;
	}

	public void StartWobbling() {
		// Update calls this before resetting the timer, so the time check passes there; shouldHint
		// is set only by StartHinting.
		if (nextAnimation < Time.time && isHint && shouldHint) {
			if (!calc.AreAllIntegersActive()) {
				// Wobbles unless zero and a high score are both reached.
				if (!calc.isZeroReached() || !calc.isHighScoreReached()) {
					gameObject.transform.parent.GetComponent<Animator>().SetTrigger("shouldWobble");
				}
			}
		}
	}
	/// <summary>
	/// Wobbles the parent at once and turns on the periodic hints.
	/// </summary>
	public void StartHinting() {
		gameObject.transform.parent.GetComponent<Animator>().SetTrigger("shouldWobble");

		shouldHint = true;
	}

	public void StartBlink() {
		if (!animator.GetBool("shouldBlink")) {
			animator.SetTrigger("shouldBlink");
		}
	}

	public void StartSurprise() {
		if (!animator.GetBool("isSurprised"))
			animator.SetBool("isSurprised", true);
	}
	public void StopSurprise() {
		if (animator.GetBool("isSurprised"))
			animator.SetBool("isSurprised", false);
	}
	public void StartHappy() {
		if (!animator.GetBool("isHappy"))
			animator.SetBool("isHappy", true);
	}
	public void StopHappy() {
		if (animator.GetBool("isHappy"))
			animator.SetBool("isHappy", false);
	}
	public void StartSad() {
		if (!animator.GetBool("isSad"))
			animator.SetBool("isSad", true);
	}
	public void StopSad() {
		if (animator.GetBool("isSad"))
			animator.SetBool("isSad", false);
	}
}
