using UnityEngine;

/// <summary>
/// The top bar kept across scenes: the sound button and the game's sounds. Effects play on two
/// channels so that two can be heard together; a loop plays until StopAllSounds.
/// </summary>
public class TopPanel : MonoBehaviour {
	public static TopPanel instance;

	public GameObject SoundBtn;
	public AudioSource BGMSource;
	public AudioSource ClickSource;
	public AudioSource SoundSource;
	public AudioSource SoundSource2;
	public AudioSource LoopSource;

	public AudioClip BGM2;
	public AudioClip ClickSnd;
	public AudioClip[] Sounds;
	public AudioClip[] Loops;

	void Awake () {
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	public void PlayBGM2 () {
		Play (BGMSource, BGM2, true);
	}

	public void PlayClickSnd () {
		Play (ClickSource, ClickSnd, false);
	}

	public void PlaySound (int n) {
		Play (SoundSource, Sounds [n], false);
	}

	public void PlaySound2 (int n) {
		Play (SoundSource2, Sounds [n], false);
	}

	public void PlayLoop (int n) {
		Play (LoopSource, Loops [n], true);
	}

	/// <summary>
	/// Stops the effects and the loop; the music goes on.
	/// </summary>
	public void StopAllSounds () {
		ClickSource.Stop ();
		SoundSource.Stop ();
		SoundSource2.Stop ();
		LoopSource.Stop ();
	}

	void Play (AudioSource source, AudioClip clip, bool loop) {
		source.clip = clip;
		source.loop = loop;
		source.Play ();
	}
}
