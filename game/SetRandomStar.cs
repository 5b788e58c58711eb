/*
 * Gives a star a random sprite and starts its twinkle after a random delay.
 */
using UnityEngine;

[System.Serializable]
public class SetRandomStar : MonoBehaviour {

	public Sprite[] spritesToChooseFrom;
	private SpriteRenderer sprRenderer;

	public float animDelay = 3;
	private Animator anim;

	// Use this for initialization
	public void Start () {
		// animDelay becomes an absolute time: with the default of 3, the twinkle starts between 0
		// and 3 seconds after Start.
		animDelay = Time.time + Random.Range(0f, animDelay);
		anim = GetComponent<Animator>();
		sprRenderer = GetComponent<SpriteRenderer>();
		sprRenderer.sprite = spritesToChooseFrom[Random.Range(0, spritesToChooseFrom.Length)];

	}
	
	// Update is called once per frame
	public void Update () {
		if (Time.time > animDelay && !anim.GetBool("shouldTwinkle"))
			anim.SetBool("shouldTwinkle", true);
	}
}
