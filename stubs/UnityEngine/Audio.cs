// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): play state is kept, nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public bool loop { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public float pitch { get; set; }
		public float volume { get; set; }
		[NonSerialized] bool playing;
		/// Every one-shot played, newest last.
		[NonSerialized] internal List<AudioClip> oneShots = new List<AudioClip>();

		public AudioSource() { volume = 1f; pitch = 1f; minDistance = 1f; maxDistance = 500f; }

		/// <summary>
		/// Stays true after a non-looping clip would end; Unity's turns false then.
		/// </summary>
		public bool isPlaying { get { return playing && clip != null && enabled && go.activeInHierarchy; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
		/// <summary>
		/// volumeScale is ignored.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
