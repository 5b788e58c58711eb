using UnityEngine;


public class UIsounds : MonoBehaviour {

    public static UIsounds uiSoundsScript;

    //Audio stuff
    public AudioSource audioSource;
    public AudioClip[] uiSounds;

	void Awake () {
        //keep the same music
        if (uiSoundsScript == null)
        {
            // The first instance survives scene loads; later copies from reloaded scenes destroy
            // themselves so only one player exists.
            DontDestroyOnLoad(gameObject);
            uiSoundsScript = this;
        }
        else
        {
            if (uiSoundsScript != this)
            {
                Destroy(gameObject);
            }
        }
    }

    // Method get sound from array using clip
    public void playUISound(string sound)
    {
        foreach (AudioClip clip in uiSounds)
        {
            // Sound plays only when the stored string is exactly "true"; a missing key gives an
            // empty string, meaning silent. A name matching several clips plays the last one.
            if (sound.Equals(clip.name) == true && PlayerPrefs.GetString ("isSoundOn") == "true")//"isSoundOn" is the key stored in preferences
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }
}
