using UnityEngine;

// Plays the short game sounds on the AudioSource beside it.
public class SoundHandler : MonoBehaviour {
	public static SoundHandler self = null;

	public AudioClip clip_button;
	public AudioClip clip_pop;
	public AudioClip clip_touch;
	public AudioClip clip_stall;
	public AudioClip clip_gear_up;
	public AudioClip clip_gear_down;

	private AudioSource source;

	void Awake() {
		self = this;
		source = GetComponent<AudioSource>();
	}

	// With overlap the clip plays over whatever is sounding; otherwise it replaces it.
	public static void playClip(AudioClip clip, bool overlap = false) {
		if (self == null || self.source == null || clip == null) {
			return;
		}
		if (overlap) {
			self.source.PlayOneShot(clip);
		}
		else {
			self.source.clip = clip;
			self.source.Play();
		}
	}
}
