/*
 * Drives one planet's reaction to touches and its voice. Each frame it asks the Calculator on
 * GameManager whether this planet is hit, active, the first integer or part of a finished set.
 * From those answers it switches the child ring's visibility and the PlanetAnimator's surprised,
 * happy or sad faces. Touching an integer planet sends a hit message and, when the planet joins
 * the chain, vibrates once. Other scripts request sound by setting the public voice flags or
 * calling FadeOutVoice and SetFailVoice; Update then plays the clips and ramps the volume.
 */
using UnityEngine;

using System;

[System.Serializable]
public class ColorDecider : MonoBehaviour {
	private GameObject GameManager;
	private Calculator CalcScript;

	private SpriteRenderer[] sprRenderers;
	private SpriteRenderer sprRenderer;
	private SpriteRenderer planetRing;
	private Animator planetRingAnim;

	private Sprite activeSprite;
	private Sprite inactiveSprite;

	private AudioSource audioSrc;
	/// <summary>
	/// Set from outside; Update plays the calculator's current voice clip once and clears the flag.
	/// </summary>
	[HideInInspector] public bool shouldPlayVoice = false;
	[HideInInspector] public bool shouldPlayFailVoice = false;
	private bool shouldFadeOut = false;
	private float standardVolume = .5f;
	    
	private Animator anim;
	private PlanetAnimator animScript;

	public Color planetColor;

	private Collider2D coll2d;
	/// <summary>
	/// Allows one vibration per touch that lands on the planet; it resets when the touch moves off
	/// or lifts.
	/// </summary>
	private bool shouldVibrate = true;
	/// <summary>
	/// Set by MakeNexus and cleared by MakeInactive; while it is set, Update keeps the ring visible
	/// instead of hiding it.
	/// </summary>
	private bool isNexus = false;




	// Use this for initialization
	public void Start () {
		GameManager = GameObject.Find("GameManager");
		CalcScript = GameManager.GetComponent<Calculator>();
		anim = GetComponent<Animator>();
		animScript = GetComponent<PlanetAnimator>();

		audioSrc = GetComponent<AudioSource>();
		standardVolume = audioSrc.volume;

		sprRenderers = GetComponentsInChildren<SpriteRenderer>();
		// The renderer on this object is the planet body, and a child tagged activeRing is the
		// ring.
		foreach (SpriteRenderer renderer in sprRenderers) {
			if (renderer.gameObject.GetInstanceID() == gameObject.GetInstanceID())
				sprRenderer = renderer;
			else if (renderer.gameObject.GetInstanceID() != gameObject.GetInstanceID() && renderer.gameObject.tag == TagLibrary.activeRing)
				planetRing = renderer;
		}
		var animators = GetComponentsInChildren<Animator>();
		foreach (Animator animtr in animators) {
			if (animtr.gameObject.GetInstanceID() != gameObject.GetInstanceID() && animtr.gameObject.tag == TagLibrary.activeRing)
				planetRingAnim = animtr;
		}


		coll2d = GetComponent<Collider2D>();
		
		inactiveSprite = sprRenderer.sprite;

		// Seeding with the instance ID gives the same face index for the same ID; Range(0, 5)
		// yields a value from 0 to 4.
		UnityEngine.Random.InitState(gameObject.GetInstanceID());
		anim.SetInteger("spriteIndex", UnityEngine.Random.Range(0, 5));
		anim.SetTrigger("readyForFacechange");
	}
	


	// Update is called once per frame
	public void Update () {
		if (Input.touchCount == 1 && !CalcScript.GetPauseStatus()) {
			Touch thisTouch = Input.GetTouch(0);
			var touchPos = Camera.main.ScreenToWorldPoint(thisTouch.position);
			var touchPoint = new Vector2(touchPos.x, touchPos.y);

			if (coll2d == Physics2D.OverlapPoint(touchPoint)) {
				if (gameObject.tag == TagLibrary.integer) {
			    	shouldFadeOut = false;
			    	CalcScript.SendHitMessage(gameObject);

			    	if (shouldVibrate && CalcScript.GetFirstInt() != null) {
			    		// && binds before ||, so the planet activates in two cases. One is when it
			    		// is the first integer. The other is when it is inactive, the set is
			    		// incomplete, an operator lies between it and the first integer, and no
			    		// integer does.
			    		if (!CalcScript.CheckIfIntegerIsActive(gameObject) && !CalcScript.AreAllIntegersActive() && CalcScript.CheckForInBetweenOperator(gameObject.transform.position, CalcScript.GetFirstInt().transform.position) && !CalcScript.CheckForInBetweenInteger(gameObject, CalcScript.GetFirstInt()) || gameObject.GetInstanceID() == CalcScript.GetFirstInt().GetInstanceID()) {
			    			MakeActive();
			    			animScript.StartSurprise();
			    			Vibrator vibe = GameManager.GetComponent<Vibrator>();
			    			vibe.VibrateDuration(100);
			    			shouldVibrate = false;
			    		}
			    	}
			    	if (CalcScript.AreAllIntegersActive()) {
			    		planetRingAnim.SetBool("isActive", true);
			    	}
			    			

			    }
			}
			else {
				if (!shouldVibrate)
					shouldVibrate = true;
				// The touch is elsewhere. Active planets other than the first show the ring and a
				// happy face. A completed set shows happy or sad by the result, and the first
				// integer stays active.
				if (CalcScript.CheckIfIntegerIsActive(gameObject)) {
					if (CalcScript.GetFirstInt() != null && gameObject.GetInstanceID() != CalcScript.GetFirstInt().GetInstanceID()) {
						MakeActive();
					 	planetRingAnim.SetBool("isActive", true);
			    		animScript.StartHappy();
					}

				}
				else if (CalcScript.AreAllIntegersActive()) {
					if (gameObject.tag == TagLibrary.integer) {
						MakeActive();
						if (CalcScript.isZeroReached() || CalcScript.isHighScoreReached())
							animScript.StartHappy();
						else
							animScript.StartSad();
						planetRingAnim.SetBool("isActive", true);


					}
				}
				else if (gameObject == CalcScript.GetFirstInt()) {
					MakeActive();
				}
				else {
					if (isNexus) {
						MakeNexus();
					}
					else {
						animScript.StopSurprise();
						MakeInactive();
					}
				}
			}
		}
		else if (Input.touchCount == 0) {
			// With no touch, a calculator result approximately equal to -9999 fades this planet's
			// voice.
			if (Mathf.Approximately(CalcScript.GetCalcResult(), -9999))
				FadeOutVoice();
			animScript.StopSurprise();
			if (!shouldVibrate)
				shouldVibrate = true;
			if (CalcScript.CheckIfIntegerIsActive(gameObject)) {
					MakeActive();
					animScript.StartHappy();

					if (CalcScript.AreAllIntegersActive()) {
						if (CalcScript.isZeroReached() || CalcScript.isHighScoreReached())
							animScript.StartHappy();
						else
							animScript.StartSad();
						planetRingAnim.SetBool("isActive", true);
					}
				}
			else if (CalcScript.AreAllIntegersActive()) {
				if (gameObject.tag == TagLibrary.integer) {
					MakeActive();
					planetRingAnim.SetBool("isActive", true);


				}
			}
			else if (gameObject == CalcScript.GetFirstInt()) {
				MakeActive();
			}
			else {
				if (isNexus) {
					MakeNexus();
				}
				else {
					MakeInactive();
				}
			}

		}

		if (shouldPlayVoice && PlayerPrefs.GetString("isSoundOn") == "true") {
			audioSrc.clip = CalcScript.voices[CalcScript.voiceIndex];
			audioSrc.Play();
			shouldPlayVoice = false;
		}
		if (shouldPlayFailVoice && PlayerPrefs.GetString("isSoundOn") == "true") {
			audioSrc.volume = standardVolume;
			audioSrc.Play();
			shouldPlayFailVoice = false;
		}
		// Volume moves 0.05 per frame: from 0.5 a fade-out reaches zero in ten frames, and
		// otherwise it climbs back in 0.05 steps toward standardVolume.
		if (shouldFadeOut)
			audioSrc.volume = audioSrc.volume - 0.05f;
		else {
			if (audioSrc.volume < standardVolume)
				audioSrc.volume = audioSrc.volume + 0.05f;
		}
	}

	public void FadeOutVoice () {
		shouldFadeOut = true;
	}

	/// <summary>
	/// Stops playback and loads the fail clip at the same voiceIndex. Playback then waits for
	/// shouldPlayFailVoice, which also restores the volume.
	/// </summary>
	public void SetFailVoice () {
		audioSrc.Stop();
		audioSrc.clip = CalcScript.failVoices[CalcScript.voiceIndex];
	}

	public void MakeActive () {
		if (gameObject.tag == TagLibrary.integer)
			planetRingAnim.SetBool("isVisible", true);
	}

	public void MakeNexus () {
		if (!isNexus) 
			isNexus = true;

		if (gameObject.tag == TagLibrary.integer && planetRing.enabled)
			planetRingAnim.SetBool("isVisible", true);
	}

	public void MakeInactive () {
		if (isNexus) 
			isNexus = false;
		if (gameObject.tag == TagLibrary.integer && planetRing.enabled)
			planetRingAnim.SetBool("isVisible", false);
	}

	public Color GetPlanetColor () {
		return planetColor;
	}
}
