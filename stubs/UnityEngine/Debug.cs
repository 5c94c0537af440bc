// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to Engine.Out.
using System;

namespace UnityEngine {

	public static class Debug {

		public static void Log(object message) {
			Engine.Out.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message) {
			Log(message);
		}

		/// <summary>Logs an exception (type, message, stack) and records it in Engine.Errors.</summary>
		public static void LogException(Exception exception) {
			Engine.Errors.Add(exception);
			Engine.Out.WriteLine(exception.GetType().Name + ": " + exception.Message);
			if (exception.StackTrace != null) {
				Engine.Out.WriteLine(exception.StackTrace);
			}
		}
	}
}
