using UnityEngine;

/// <summary>
/// Menu and in-game music and the one-shot effects. Kept across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour {
	public enum Sounds
	{
		BG,
		INGAMEBG,
		BUTTON,
		POPUP,
		NEC,
		INGAMEPOPUP,
		LCSOUND,
		LFSOUND,
		WHEELROTATE
	}
	public static SoundManager instance;
	public GameObject BgSound;
	public GameObject InGameBgSound;
	public AudioSource effectsSource;
	// One clip a sound, in the order of Sounds; the two music entries are not used.
	public AudioClip[] clips = new AudioClip[9];

	void Awake () {
		DontDestroyOnLoad (gameObject);
		instance = this;
	}

	/// <summary>
	/// BG and INGAMEBG unmute and play that music and mute the other; any other sound plays once.
	/// </summary>
	public void PlayOneShot(Sounds sound) {
		if (sound == Sounds.BG || sound == Sounds.INGAMEBG) {
			AudioSource music = Music (sound);
			Music (sound == Sounds.BG ? Sounds.INGAMEBG : Sounds.BG).mute = true;
			music.mute = false;
			if (!music.isPlaying)
				music.Play ();
		} else {
			effectsSource.PlayOneShot (clips [(int)sound]);
		}
	}

	public void muteSound(Sounds sound) {
		Music (sound).mute = true;
	}

	AudioSource Music(Sounds sound) {
		return (sound == Sounds.BG ? BgSound : InGameBgSound).GetComponent<AudioSource> ();
	}
}
