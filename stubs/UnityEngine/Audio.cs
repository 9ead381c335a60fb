// A plain stand-in for the Unity engine: audio clips and sources that play out in time. No sound leaves the machine.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		/// <summary>
		/// Makes a silent clip of lengthSamples / frequency seconds.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			// channels and stream are ignored here; Unity's clip reports channels through its
			// channels property.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public enum AudioRolloffMode {
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioListener : Component {
	}

	public class AudioLowPassFilter : Component {
		public float cutoffFrequency { get; set; } = 5000;
	}

	public class AudioSource : Component {
		private float sourceVolume = 1;
		private float played;

		public AudioClip clip { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public int priority { get; set; } = 128;
		public float volume { get => sourceVolume; set => sourceVolume = Mathf.Clamp(value, 0, 1); }
		public float pitch { get; set; } = 1;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1;
		public float spread { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public bool isPlaying { get; private set; }

		// Plays from where it was paused, or from the start
		public void Play() {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}

		// Host part: plays on by dt seconds at this source's pitch; one that does not loop stops at the end of its clip
		internal void Advance(float dt) {
			if (!isPlaying || clip == null) {
				return;
			}
			played += dt * pitch;
			if (played >= clip.length) {
				played = loop ? played % clip.length : 0;
				isPlaying = loop;
			}
		}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object {
	}
}
