/*
 * Static state shared by the audio components: the listener they measure from, cached on first
 * read, and the retry limit for sticky placement.
 */
using UnityEngine;
namespace AudioBubbles {
	public static class AudioVars {
		private static AudioListener mainListener = null;
		public static AudioListener MainListener {
			get {
				// A destroyed listener compares equal to null under Unity's object equality, so
				// the lookup reruns.
				if (mainListener == null) {
					mainListener = FindMainListener();
				}
				return mainListener;
			}
			set => mainListener = value;
		}
		private static int maxStickTries = 16;
		public static int MaxStickTries { get => maxStickTries; set => maxStickTries = value; }

		/// <summary>
		/// Prefers Camera.current, then the first camera in allCameras with a listener, then any
		/// listener; can return null.
		/// </summary>
		public static AudioListener FindMainListener() {
			if (Camera.current?.GetComponent<AudioListener>() != null) {
				return Camera.current.GetComponent<AudioListener>();
			}

			foreach (var camera in Camera.allCameras) {
				if (camera.GetComponent<AudioListener>() != null) {
					return camera.GetComponent<AudioListener>();
				}
			}

			return UnityEngine.Object.FindObjectOfType<AudioListener>();
		}
	}
}
