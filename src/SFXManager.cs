/*
 * Persistent sound-effect hub. It holds a list of SoundSingle children that all share the one
 * sfxAudio source, and plays them by TypeSound or by string id. OffSound and OnSound toggle
 * effects across this source, some MusicManager sources and DoozyUI's Soundy master volume, and
 * save the setting to the profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFXManager : MonoBehaviour
{
	public static SFXManager instance;
	public AudioSource sfxAudio;
	public int maxMultiSoundJump;

	public List<SoundSingle> sounds;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
	}

	public void OffSound()
	{
		sfxAudio.mute = true;
		MusicManager.instance.timerMusic.mute = true;
		MusicManager.instance.resultMusic.mute = true;
		MusicManager.instance.OffSFXBonus();

		LocalPlayerProfile.Instance.gameData.SoundStatus = false;
		LocalPlayerProfile.Instance.SaveCommonData();

		DoozyUI.UIManager.Soundy.masterVolume = 0f;
	}

	public void OnSound()
	{
		DoozyUI.UIManager.Soundy.masterVolume = 1f;

		sfxAudio.mute = false;
		MusicManager.instance.timerMusic.mute = false;
		MusicManager.instance.resultMusic.mute = false;
		MusicManager.instance.OnSFXBonus();

		LocalPlayerProfile.Instance.gameData.SoundStatus = true;
		LocalPlayerProfile.Instance.SaveCommonData();
	}

	/// <summary>
	/// Creates a child named Sound_n with a SoundSingle wired to sfxAudio. n is the count before
	/// adding, so the names run 0, 1, 2.
	/// </summary>
	public void AddSoundSingle()
	{
		if (sounds == null)
		{
			sounds = new List<SoundSingle>();
		}

		GameObject soundObject = new GameObject();
		SoundSingle sound = soundObject.AddComponent<SoundSingle>();
		sound.audioSource = sfxAudio;

		soundObject.name = "Sound_" + sounds.Count;
		soundObject.transform.SetParent(transform);
		soundObject.transform.localPosition = transform.position;
		sounds.Add(sound);
	}

	/// <summary>
	/// DestroyImmediate removes each child at once, and then the list is emptied.
	/// </summary>
	public void ClearAllSound()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			DestroyImmediate(sounds[i].gameObject);
		}

		sounds.Clear();
	}

	/// <summary>
	/// FindSound returns null when nothing matches. The resulting exception is caught and only
	/// logged, so a missing sound plays nothing.
	/// </summary>
	public void PlaySound(TypeSound soundIndex)
	{
		try
		{
			FindSound(soundIndex).PlaySound();
		}
		catch
		{
			LoggerUtils.Log("Sound Index:" + soundIndex);
		}
	}

	public void PlaySound(string soundID)
	{
		try
		{
			FindSound(soundID).PlaySound();
		}
		catch
		{
			LoggerUtils.LogError("Missing sound: " + soundID);
		}
	}

	/// <summary>
	/// Linear search; if several sounds share a type, the first one wins.
	/// </summary>
	private SoundSingle FindSound(TypeSound soundIndex)
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			if (sounds[i].typeSound == soundIndex)
			{
				return sounds[i];
			}
		}

		return null;
	}

	private SoundSingle FindSound(string soundID)
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			if (sounds[i].id == soundID)
			{
				return sounds[i];
			}
		}

		return null;
	}
}
