// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): plain playback state (what plays, until when); no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		bool playing;
		float startedAt, oneShotsUntil;
		public AudioClip lastOneShot { get; private set; }
		static float Now { get { return Time.realtimeSinceStartup; } }
		bool Active { get { return enabled && gameObject.activeInHierarchy; } }

		public bool isPlaying
		{
			// Neither pitch nor time scale changes how long a clip counts as playing, unlike
			// Unity, where pitch changes playback speed.
			get { return Active && (playing && clip && (loop || Now - startedAt < clip.length) || Now < oneShotsUntil); }
		}
		public void Play()
		{
			if (!Active || !clip) return;
			playing = true;
			startedAt = Now;
		}
		public void Stop() { playing = false; oneShotsUntil = 0f; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (!Active || !c) return;
			lastOneShot = c;
			oneShotsUntil = Mathf.Max(oneShotsUntil, Now + c.length);
		}
	}
}
