using UnityEngine;

public class getUiSounds : MonoBehaviour
{
    //UIsounds reference
    public UIsounds uiSoundsRef;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up by object name each Start, so renaming MainGameControl or removing its
        // UIsounds component leaves this reference null.
        uiSoundsRef = GameObject.Find("MainGameControl").GetComponent<UIsounds>();
    }
    private void playUiSoundRef(string sound)
    {
        uiSoundsRef.playUISound(sound);
    }
}
