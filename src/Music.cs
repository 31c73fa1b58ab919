/*
 * Switches this object's audio source on or off to match Game.soundsEnabled.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    public void SoundToggled()
    {
        audio.enabled = Game.soundsEnabled;
    }
}
