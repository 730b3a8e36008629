// Stand-in for the Unity engine: AudioClip and AudioSource. Nothing is heard; a playing source's
// time runs with the frames.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		internal float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_playing;
		float m_delay;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1.0f;

		/// <summary>Playing position in seconds.</summary>
		public float time { get; set; }

		/// <summary>True from Play or PlayDelayed (the delay included) until Stop, Pause or the clip's end.</summary>
		public bool isPlaying => m_playing;

		/// <summary>
		/// Plays from the current time: from the start after Stop, on from where Pause left it. A playing
		/// source starts again from the start.
		/// </summary>
		public void Play()
		{
			PlayDelayed(0.0f);
		}

		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			if (m_playing) time = 0.0f;
			m_playing = true;
			m_delay = delay;
		}

		public void Stop()
		{
			m_playing = false;
			time = 0.0f;
		}

		public void Pause()
		{
			m_playing = false;
		}

		/// <summary>
		/// Plays the clip once at the position on a new "One shot audio" object, destroyed after the
		/// clip's length.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1.0f)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}

		/// <summary>
		/// One frame: the delay runs out first, then the time; at the clip's end a looping source wraps
		/// and another stops.
		/// </summary>
		internal void Advance(float deltaTime)
		{
			if (!m_playing || clip == null) return;
			m_delay -= deltaTime;
			if (m_delay > 0.0f) return;
			time -= m_delay;
			m_delay = 0.0f;
			if (time < clip.length) return;
			if (loop && clip.length > 0.0f)
			{
				time %= clip.length;
			}
			else
			{
				Stop();
			}
		}
	}
}
