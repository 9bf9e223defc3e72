// Stand-in for the Unity engine: audio. Nothing is heard; a source keeps its clip, volume, pitch,
// loop and whether it plays, and the names of the clips played are kept for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		/// <summary>Names of the clips played, in order; the host clears it when it prints them.</summary>
		public static List<string> played = new List<string>();

		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		bool playing;

		public bool isPlaying { get { return playing; } }

		/// <summary>A disabled source stops, as in Unity.</summary>
		public override bool enabled
		{
			get { return base.enabled; }
			set { base.enabled = value; if (!value) playing = false; }
		}

		bool CanPlay { get { return enabled && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (!CanPlay) return;
			playing = true;
			if (clip != null) played.Add(clip.name);
		}

		/// <summary>The clip is counted as playing from the call; the delay is not kept.</summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (CanPlay && clip != null) played.Add(clip.name); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
	}
}
