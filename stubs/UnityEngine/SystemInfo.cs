// Stand-in of the Unity engine: SystemInfo, facts about the device (a headless stand-in device).
using System;
using System.IO;

namespace UnityEngine {

	public static class SystemInfo {

		public static string deviceModel {
			get { return "Headless Device"; }
		}

		public static string operatingSystem {
			get { return "Android OS (headless)"; }
		}

		/// <summary>A random id made once per data folder and kept in it.</summary>
		public static string deviceUniqueIdentifier {
			get {
				string path = Path.Combine(Headless.DataPath, "DeviceId.txt");
				if (!File.Exists(path)) {
					Directory.CreateDirectory(Headless.DataPath);
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}
	}
}
