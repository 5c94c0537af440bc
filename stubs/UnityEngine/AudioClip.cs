// Stand-in for the Unity engine (UnityEngine.AudioClip): a sound asset; no samples are kept, only the name and the length.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {

	public class AudioClip : Object {

		float lengthSeconds;

		/// <summary>Seconds.</summary>
		public float length { get { return lengthSeconds; } }

		/// <summary>A clip whose length is read from the RIFF/WAVE header (data bytes / bytes per second);
		/// null if the file is no readable wav.</summary>
		public static AudioClip FromWav(string path) {
			try {
				using (BinaryReader r = new BinaryReader(File.OpenRead(path))) {
					if (Id(r) != "RIFF") {
						return null;
					}
					r.ReadInt32();
					if (Id(r) != "WAVE") {
						return null;
					}
					int byteRate = 0;
					while (r.BaseStream.Position + 8 <= r.BaseStream.Length) {
						string id = Id(r);
						int size = r.ReadInt32();
						long next = r.BaseStream.Position + size + (size & 1);
						if (id == "fmt ") {
							r.ReadInt16();	// format
							r.ReadInt16();	// channels
							r.ReadInt32();	// sample rate
							byteRate = r.ReadInt32();
						} else if (id == "data") {
							AudioClip clip = new AudioClip();
							clip.lengthSeconds = byteRate > 0 ? (float)size / byteRate : 0f;
							return clip;
						}
						r.BaseStream.Position = next;
					}
				}
			} catch (IOException) {
			} catch (UnauthorizedAccessException) {
			}
			return null;
		}

		static string Id(BinaryReader r) {
			return Encoding.ASCII.GetString(r.ReadBytes(4));
		}
	}
}
