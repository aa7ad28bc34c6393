// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; playing prints the clip's name.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		bool Audible { get { return enabled && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (!Audible) return;
			Console.WriteLine("[sound] " + (clip != null ? clip.name : "(no clip)"));
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (Audible && clip != null) Console.WriteLine("[sound] " + clip.name);
		}
	}
}
