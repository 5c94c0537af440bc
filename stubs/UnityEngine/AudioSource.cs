// Stand-in for the Unity engine (UnityEngine.AudioSource): no sound is made; it keeps its settings and plays for the clip's
// length of game time.
namespace UnityEngine {

	public class AudioSource : Behaviour {

		public AudioClip clip;
		public bool loop;
		public bool mute;

		float vol = 1f;
		bool playing;
		float startTime;

		/// <summary>Clamped to 0..1, as Unity.</summary>
		public float volume {
			get { return vol; }
			set { vol = Mathf.Clamp01(value); }
		}

		/// <summary>True from Play() until clip.length seconds of Time.time have passed (for ever when looping), false after Stop().</summary>
		public bool isPlaying {
			get {
				if (playing && (ReferenceEquals(clip, null) || (!loop && Time.time - startTime >= clip.length))) {
					playing = false;
				}
				return playing;
			}
		}

		public void Play() {
			playing = !ReferenceEquals(clip, null);
			startTime = Time.time;
		}

		public void Stop() {
			playing = false;
		}
	}
}
