// Stand-in for the Unity engine (UnityEngine.Time): game time advancing a fixed 1/60 s per frame, scaled by timeScale.
namespace UnityEngine {

	public static class Time {

		const double FrameSeconds = 1.0 / 60.0;

		static double now;	// scaled seconds since Engine.Reset
		static double fixedNow;
		static double levelLoadTime;
		static bool inFixedStep;

		/// <summary>1 = real speed, 0 = paused.</summary>
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		/// <summary>Game time of this frame (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime {
			get { return inFixedStep ? fixedDeltaTime : (float)(FrameSeconds * timeScale); }
		}

		/// <summary>Scaled seconds since the start.</summary>
		public static float time {
			get { return (float)now; }
		}

		public static float timeSinceLevelLoad {
			get { return (float)(now - levelLoadTime); }
		}

		public static int frameCount { get; private set; }

		internal static double timeExact {
			get { return now; }
		}

		internal static void Reset() {
			now = 0;
			fixedNow = 0;
			levelLoadTime = 0;
			inFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}

		internal static void NewFrame() {
			frameCount++;
			now += FrameSeconds * timeScale;
		}

		/// <summary>True (and one fixed step further) while a whole fixedDeltaTime of game time is left to simulate.</summary>
		internal static bool NextFixedStep() {
			if (fixedDeltaTime <= 0f || fixedNow + fixedDeltaTime > now + 1e-6) {
				return false;
			}
			fixedNow += fixedDeltaTime;
			inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps() {
			inFixedStep = false;
		}

		internal static void LevelLoaded() {
			levelLoadTime = now;
		}
	}
}
