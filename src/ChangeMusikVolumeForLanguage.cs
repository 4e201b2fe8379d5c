/*
 * Sets the music volume once at start: minVolume when the language is Portuguese or Spanish, and
 * maxVolume for every other language.
 */
using UnityEngine;

public class ChangeMusikVolumeForLanguage : MonoBehaviour
{
    [SerializeField] private float maxVolume;
    [SerializeField] private float minVolume;


	void Start () {
        float volume = maxVolume;
        switch(Languages.GetLanguage()) {
            case Languages.Language.Portuguese: volume = minVolume; break;
            case Languages.Language.Spanish: volume = minVolume; break;
        }
        GameSettings.SetMusicVol(volume);
    }
    
}
