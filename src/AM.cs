using UnityEngine;

/// <summary>
/// The audio of the game: bgm plays the music and sfx the effects, each on its own AudioSource.
/// </summary>
public class AM : MonoBehaviour {
	public static AM bgm;
	public static AM sfx;

	public bool 		isMusic;
	public AudioClip 	buyClip;

	void Awake() {
		if (isMusic) {
			bgm = this;
		} else {
			sfx = this;
		}
	}

	public void Play() {
		audio.Play();
	}

	public void Pause() {
		audio.Pause();
	}

	public void PlayOneShot(AudioClip clip) {
		audio.PlayOneShot(clip);
	}

	public void BuySound() {
		PlayOneShot(buyClip);
	}
}
