using UnityEngine;

public class NumberSounds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void PlayHintSound()
    {
        // Goes through the static UIsounds instance, so it relies on a UIsounds Awake having run
        // first; the name must match a clip's name exactly.
        UIsounds.uiSoundsScript.playUISound("UIhint");
    }
}
