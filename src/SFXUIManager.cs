/*
 * Applies the saved sound setting on Awake to its own UI source and through SFXManager, and plays
 * one-shot UI clips only while sound is enabled.
 */
using UnityEngine;

public class SFXUIManager : MonoBehaviour
{
    public AudioSource audioSource;

    private void Awake()
    {
        if (!LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
            audioSource.mute = true;
            // Relies on SFXManager.instance already being set by that component's Awake.
            SFXManager.instance.OffSound();
        }
        else
        {
            audioSource.mute = false;
            SFXManager.instance.OnSound();
        }
    }

    public void PlaySound(AudioClip sound)
    {
        if (sound != null && LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
            audioSource.PlayOneShot(sound);
        }
    }
}
