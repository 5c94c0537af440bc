// Stand-in for the Unity engine (UnityEngine.ParticleSystem): no particles are simulated; it keeps its settings, whether it
// plays, and a particle count worked out from them.
using System;

namespace UnityEngine {

	public class ParticleSystem : Component {

		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public float gravityModifier;
		public bool playOnAwake = true;

		bool? playState;	// null until Play/Stop/Pause: then it plays as playOnAwake says
		bool playing {
			get { return playState ?? playOnAwake; }
			set { playState = value; }
		}
		bool paused;
		float stopTime = float.NegativeInfinity;
		int countAtStop;

		/// <summary>While playing or paused: emissionRate * startLifetime (rounded up). After Stop the count holds until
		/// the last particles' lifetime (startLifetime of game time) is over, then it is 0.</summary>
		public int particleCount {
			get {
				if (playing || paused) {
					return Full();
				}
				return Time.time < stopTime + startLifetime ? countAtStop : 0;
			}
		}

		int Full() {
			return Math.Max(0, (int)Math.Ceiling(emissionRate * startLifetime));
		}

		public void Play() {
			playing = true;
			paused = false;
		}

		/// <summary>Emission ends; the live particles fade out over startLifetime.</summary>
		public void Stop() {
			if (playing || paused) {
				countAtStop = Full();
				stopTime = Time.time;
			}
			playing = false;
			paused = false;
		}

		public void Pause() {
			if (playing) {
				paused = true;
				playing = false;
			}
		}
	}
}
