/*
 * Keeps one loading overlay alive across scene loads. FadeOut raises the overlay through its
 * animator, moves the GameManager's audio to the no-celebration snapshot over one second and
 * animates the Loading dots; FadeIn lowers the overlay again. isFadingOut stays true until the
 * overlay rectangle's width drops below 0.5, and that ends the dots loop.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityEngine.Audio;

[System.Serializable]
public class LevelTransitioner : MonoBehaviour {
    [NonSerialized]
    public static LevelTransitioner transitioner;
    [HideInInspector] public bool isFadingOut;
    private Animator animator;
    public string[] loadingTxts;
    private int loadingTxtCount;

    private int currentStep = 1;
    private Text dotsUI;

    [HideInInspector] public RectTransform thisRect;
    [HideInInspector] public RectTransform loadingText;
    [HideInInspector] public RectTransform loadingContainer;

    public void Awake () {
        // The first instance survives scene loads and becomes the shared transitioner; later
        // copies are destroyed.
        if (transitioner == null) {
            DontDestroyOnLoad(gameObject);
            transitioner = this;
        }
        else if (transitioner != this) {
            Destroy(gameObject);
        }

        animator = GetComponentInChildren<Animator>();
        var rects = GetComponentsInChildren<RectTransform>();
        foreach (var rect in rects) {
            // Children are matched by exact object name; a name that is not found leaves its field
            // null.
            if (rect.gameObject.name == "lvl_transition")
                thisRect = rect;
            else if (rect.gameObject.name == "loading_text")
                loadingText = rect;
            else if (rect.gameObject.name == "loading_stuff")
                loadingContainer = rect;
        }
        loadingTxtCount = UnityEngine.Random.Range(0, loadingTxts.Length - 1);
    }

    public void Update () {
        if (thisRect.sizeDelta.x < .5f)
            isFadingOut = false;
    }

    public void FadeIn () {
        animator.SetBool("showMenu", false);
    }

    public void FadeOut () {
        isFadingOut = true;
        StartCoroutine(UpdateLoadDots());
        animator.SetBool("showMenu", true);

        if (GameObject.Find("GameManager") != null) {
            AudioMixerSnapshot snap = GameObject.Find("GameManager").GetComponent<Celebration>().snapNoCelebrate;
            snap.TransitionTo(1);
        }
    }

    /// <summary>
    /// Steps through loadingTxts and wraps to the start after the last entry.
    /// </summary>
    public void ChangeLoadingText () {
        if (loadingTxtCount < loadingTxts.Length - 1)
            loadingTxtCount++;
        else
            loadingTxtCount = 0;
        loadingText.GetComponent<Text>().text = loadingTxts[loadingTxtCount];
    }

    /// <summary>
    /// The dots animation runs only when a loading_text_02 object exists.
    /// </summary>
    public IEnumerator UpdateLoadDots() {
        if (GameObject.Find("loading_text_02") != null) {
            dotsUI = GameObject.Find("loading_text_02").GetComponent<Text>();
            yield return StartCoroutine(UpdateLoadDotsCoroutine());
        }
    }
    public IEnumerator UpdateLoadDotsCoroutine() {
        while (isFadingOut) {
            var dotText = string.Empty;
            // currentStep cycles 1, 2, 3, showing Loading., Loading.., Loading... one every 0.4
            // seconds, and it keeps its value between fades.
            for (int i = 0; i < currentStep; i++)
                dotText += ".";

            dotsUI.text = "Loading" + dotText;

            if (currentStep < 3)
                currentStep++;
            else
                currentStep = 1;

            yield return new WaitForSeconds(.4f);
        }
    }
}
