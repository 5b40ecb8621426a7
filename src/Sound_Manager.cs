using UnityEngine;

/// <summary>
/// Plays the music and the effects. One object, kept across scene loads; the clips come from the
/// scene. PlayerPrefs "Sound" (1 on, 0 off) mutes or unmutes every source.
/// </summary>
public class Sound_Manager : MonoBehaviour
{
	static Sound_Manager instance = null;

	public AudioClip clip_LobbyBGM;
	public AudioClip clip_InGameBGM;
	public AudioClip clip_InGameBGM2;
	public AudioClip clip_InGameBGM3;
	public AudioClip clip_InGameBGMWin;
	public AudioClip clip_InGameBGMFever;
	/// <summary>
	/// One clip per SoundClipType, in the enum's order.
	/// </summary>
	public AudioClip[] clips_Effect;

	AudioSource source_BGM;
	AudioSource source_BGM2;
	AudioSource source_Effect;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		source_BGM = gameObject.AddComponent<AudioSource>();
		source_BGM2 = gameObject.AddComponent<AudioSource>();
		source_Effect = gameObject.AddComponent<AudioSource>();
		source_BGM.loop = true;
		source_BGM2.loop = true;

		SetMute(PlayerPrefs.GetFloat("Sound", 1) <= 0);
	}

	void SetMute(bool mute)
	{
		source_BGM.mute = mute;
		source_BGM2.mute = mute;
		source_Effect.mute = mute;
	}

	static void PlayBGM(AudioSource source, AudioClip clip)
	{
		source.Stop();
		source.clip = clip;
		source.Play();
	}

	public static void PlaySound_Effect(SoundClipType clipType)
	{
		instance.source_Effect.PlayOneShot(instance.clips_Effect[(int)clipType]);
	}

	public static void PlaySound_LobbyBGM()			{ PlayBGM(instance.source_BGM, instance.clip_LobbyBGM); }
	public static void PlaySound_InGameBGM()		{ PlayBGM(instance.source_BGM, instance.clip_InGameBGM); }
	public static void PlaySound_InGameBGM2()		{ PlayBGM(instance.source_BGM, instance.clip_InGameBGM2); }
	public static void PlaySound_InGameBGM3()		{ PlayBGM(instance.source_BGM, instance.clip_InGameBGM3); }
	public static void PlaySound_InGameBGMWin()		{ PlayBGM(instance.source_BGM, instance.clip_InGameBGMWin); }
	public static void PlaySound_InGameBGMFever()	{ PlayBGM(instance.source_BGM2, instance.clip_InGameBGMFever); }

	public static void Stop_BGM()
	{
		instance.source_BGM.Stop();
	}

	public static void Stop_BGM2()
	{
		instance.source_BGM2.Stop();
	}

	public static void SetVolume_BGM(float volume)
	{
		instance.source_BGM.volume = volume;
	}

	public static float GetVolume()
	{
		return instance.source_BGM.volume;
	}

	/// <summary>
	/// Flips the stored setting, saves it, and mutes or unmutes every source.
	/// </summary>
	public static void SwitchVolume_All()
	{
		float sound = PlayerPrefs.GetFloat("Sound", 1) > 0 ? 0f : 1f;
		PlayerPrefs.SetFloat("Sound", sound);
		PlayerPrefs.Save();
		instance.SetMute(sound <= 0);
	}
}
