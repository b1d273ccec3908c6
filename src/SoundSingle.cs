/*
 * One named effect: a clip, its volume, and the shared source it plays through.
 */
using UnityEngine;

public class SoundSingle : MonoBehaviour
{
    public string name;
    public string id;
    public Sprite icon;
    public AudioClip audioClip;
    public AudioSource audioSource;
    public TypeSound typeSound;
    public float volumn = 1;

    public void PlaySound()
    {
        // The volume is set on the shared source even when playback is skipped, so it also applies
        // to the next clip played there.
        audioSource.volume = volumn;
        if (audioClip != null && LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }
}
