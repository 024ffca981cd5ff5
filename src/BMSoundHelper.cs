using UnityEngine;

/// <summary>
/// Music and sound effects over two audio sources. The music and effect switches are kept in
/// PlayerPrefs, and Sound reads the same switches.
/// </summary>
public static class BMSoundHelper {

	private static AudioSource bgm;
	private static AudioSource sfx;
	private static float volumeMaster = 1;
	private static float volumeSFX = 1;
	private static float volumeBGM = 1;

	public static bool EnableBGM {
		get { return PlayerPrefs.GetInt("EnableBGM", 1) == 1; }
		// Switching the music off stops it; switching it on leaves the caller to start it.
		set {
			PlayerPrefs.SetInt("EnableBGM", value ? 1 : 0);
			if(!value) StopBGM();
		}
	}

	public static bool EnableSFX {
		get { return PlayerPrefs.GetInt("EnableSFX", 1) == 1; }
		set { PlayerPrefs.SetInt("EnableSFX", value ? 1 : 0); }
	}

	public static float VolumeMaster {
		get { return volumeMaster; }
		set { volumeMaster = value; UpdateVolume(); }
	}

	public static float VolumeSFX {
		get { return volumeSFX; }
		set { volumeSFX = value; }
	}

	public static float VolumeBGM {
		get { return volumeBGM; }
		set { volumeBGM = value; UpdateVolume(); }
	}

	/// <summary>
	/// True while the music named clipName plays.
	/// </summary>
	public static bool IsPlaying(string clipName) {
		return bgm != null && bgm.isPlaying && bgm.clip != null && bgm.clip.name == clipName;
	}

	/// <summary>
	/// Starts the music clipName unless music is off or, without restart, it already plays.
	/// </summary>
	public static void PlayBGM(string clipName, float fadeTime = 0, bool loop = true, bool restart = false) {
		if(!EnableBGM || (!restart && IsPlaying(clipName))) return;
		AudioSource source = Source(ref bgm);
		source.Stop();
		source.clip = Resources.Load<AudioClip>(clipName);
		source.loop = loop;
		source.volume = volumeMaster * volumeBGM;
		source.Play();
	}

	public static void StopBGM() {
		if(bgm != null) bgm.Stop();
	}

	/// <summary>
	/// Plays the sound effect clipName once, unless effects are off.
	/// </summary>
	public static void Play(string clipName) {
		if(!EnableSFX) return;
		Source(ref sfx).PlayOneShot(Resources.Load<AudioClip>(clipName), volumeMaster * volumeSFX);
	}

	private static void UpdateVolume() {
		if(bgm != null) bgm.volume = volumeMaster * volumeBGM;
	}

	private static AudioSource Source(ref AudioSource source) {
		if(source == null) source = new GameObject("BMSoundHelper").AddComponent<AudioSource>();
		return source;
	}
}

/// <summary>
/// The sound switches as the settings read them: the same state as BMSoundHelper's.
/// </summary>
public static class Sound {

	public static bool EnableBGM { get { return BMSoundHelper.EnableBGM; } }
	public static bool EnableSFX { get { return BMSoundHelper.EnableSFX; } }
}
