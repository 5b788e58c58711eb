// Stand-in for the engine's audio mixer (UnityEngine.Audio): snapshots that only record which one
// the game last moved to.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot the game last transitioned to.</summary>
        public static AudioMixerSnapshot Current;

        public AudioMixerSnapshot(string name) { this.name = name; }

        public void TransitionTo(float timeToReach) { Current = this; }
    }
}
