/*
 * Owns the music tracks and the bonus-event audio sources and survives scene loads. Awake
 * publishes a static instance and applies the saved background-music setting. The four Run methods
 * switch between the background, in-game, fortune and result tracks so only the chosen one plays,
 * and leave it running if it already was. OffSound and OnSound mute or unmute the music and save
 * the choice, while the SFX bonus methods and StopSoundBonus act on the six event sources.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [Header("Sound duy trì, sẽ loop liên tục trong thời gian có Tsunami")]
    public AudioSource tsunamiSound;
    [Header("Sound khi khè lửa")]
    public AudioSource fireGiantSound;
    [Header("Sound khi đang có sự kiện bay lên")]
    public AudioSource balloonExistSound;
    [Header("Sound khi xuất hiện đĩa bay")]
    public AudioSource ufoExistSound;
    [Header("Sound chạy xe")]
    public AudioSource riderExistSound;
    [Header("Sound khi Dragon buoc di")]
    public AudioSource GaintMovingSound;
    [Header("Sound background")]
    public AudioSource bgMusic;
    [Header("Sound ingame")]
    public AudioSource igMusic;
    [Header("Sound fortune")]
    public AudioSource fortuneMusic;
    [Header("Sound result")]
    public AudioSource resultMusic;
    [Header("Sound timer")]
    public AudioSource timerMusic;

    [Header("Sound init zombie when Start app")]
    public AudioSource sfxInitZombie;

    /// <summary>
    /// Set to the most recently awakened MusicManager. Other classes, such as SFXManager and
    /// IngameView, read it directly.
    /// </summary>
    public static MusicManager instance;

    private void Awake()
    {
        instance = this;
        // Calling OffSound or OnSound here also writes BGMStatus back and saves the profile, even
        // though the value was just read.
        if (!LocalPlayerProfile.Instance.gameData.BGMStatus)
        {
            OffSound();
        }
        else
        {
            OnSound();
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Starts the source only if it is not already playing, so repeated calls do not restart the
    /// clip. A null source is ignored.
    /// </summary>
    public void PlaySound(AudioSource audioSource)
    {
        if (audioSource != null && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void StopSound(AudioSource audioSource)
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// The chosen track is started only if silent, so returning to the same state does not restart
    /// it; the other tracks are stopped outright.
    /// </summary>
    public void RunSoundBG()
    {
        if (!bgMusic.isPlaying)
        {
            bgMusic.Play();
        }

        igMusic.Stop();
        fortuneMusic.Stop();
        resultMusic.Stop();
    }

    public void RunSoundIG()
    {
        bgMusic.Stop();
        if (!igMusic.isPlaying)
        {
            igMusic.Play();
        }

        fortuneMusic.Stop();
        resultMusic.Stop();
    }

    public void RunSoundFortune()
    {
        bgMusic.Stop();
        igMusic.Stop();

        if (!fortuneMusic.isPlaying)
        {
            fortuneMusic.Play();
        }

        resultMusic.Stop();
    }

    public void RunSoundResult()
    {
        bgMusic.Stop();
        igMusic.Stop();
        fortuneMusic.Stop();

        if (!resultMusic.isPlaying)
        {
            resultMusic.Play();
        }
    }

    /// <summary>
    /// Stops only the four music tracks; the bonus-event sounds and the timer keep playing.
    /// </summary>
    public void MuteAll()
    {
        bgMusic.Stop();
        igMusic.Stop();
        fortuneMusic.Stop();
        resultMusic.Stop();
    }

    public void OffSFXBonus()
    {
        tsunamiSound.mute = true;
        fireGiantSound.mute = true;
        balloonExistSound.mute = true;
        ufoExistSound.mute = true;
        riderExistSound.mute = true;
        GaintMovingSound.mute = true;
    }

    public void OnSFXBonus()
    {
        tsunamiSound.mute = false;
        fireGiantSound.mute = false;
        balloonExistSound.mute = false;
        ufoExistSound.mute = false;
        riderExistSound.mute = false;
        GaintMovingSound.mute = false;
    }

    /// <summary>
    /// Mutes the startup zombie sound and three music tracks. resultMusic and timerMusic are muted
    /// by SFXManager's sound toggle instead.
    /// </summary>
    public void OffSound()
    {
        sfxInitZombie.mute = true;
        bgMusic.mute = true;
        igMusic.mute = true;
        fortuneMusic.mute = true;

        LocalPlayerProfile.Instance.gameData.BGMStatus = false;
        LocalPlayerProfile.Instance.SaveCommonData();
    }

    public void OnSound()
    {
        sfxInitZombie.mute = false;
        bgMusic.mute = false;
        igMusic.mute = false;
        fortuneMusic.mute = false;

        LocalPlayerProfile.Instance.gameData.BGMStatus = true;
        LocalPlayerProfile.Instance.SaveCommonData();
    }

    /// <summary>
    /// Stops the bonus sources rather than muting them; IngameView.ShowNotify calls this before its
    /// fade.
    /// </summary>
    public void StopSoundBonus()
    {
        tsunamiSound.Stop();
        fireGiantSound.Stop();
        balloonExistSound.Stop();
        ufoExistSound.Stop();
        riderExistSound.Stop();
        GaintMovingSound.Stop();
    }
}
