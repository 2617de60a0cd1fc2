/*
 * An asset of sound settings, created from the asset menu. It holds one delay value and a
 * SoundInfo for each screen or reward event.
 */
namespace Assets.Code.Sounds
{
    using ScriptableObject = UnityEngine.ScriptableObject;

    using AdvancedInspector;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Build/Sound module")]
    [AdvancedInspector]
    public class SoundModule : ScriptableObject
    {
        public float startSoundDelay;
        public SoundInfo
            startScreenSound, carScreenSound, levelScreenSound, levelSelectedSound,
            boxShownSound, coinsCountedSound, wonCoinsSound, wonCarSound;
    }

}
