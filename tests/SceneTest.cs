/*
 * Shared setup for the scene tests. Before each test, the constructor clears the host scene and
 * the static audio settings and seeds the random generator. The static helpers build listeners,
 * colliders, clips, bubbles, descriptors and occluded sources, which the tests then advance with
 * Run. Run steps the host in fixed 1/60 s frames, so durations become frame counts and spawn
 * timings repeat exactly.
 */
using System.Linq;
using AudioBubbles;
using UnityEngine;
using Xunit;

// The stand-in's scene is one static world: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AudioBubbles.Tests {
	/// <summary>
	/// Each test starts on an empty scene, with repeatable random numbers.
	/// </summary>
	public abstract class SceneTest {
		protected SceneTest() {
			Host.Clear();
			AudioVars.MainListener = null;
			// Static values set by one test would otherwise carry into the next, so each test
			// starts with the same limit of 16 tries.
			AudioVars.MaxStickTries = 16;
			// A fixed seed makes random positions and range picks repeat from run to run.
			UnityEngine.Random.InitState(7);
		}

		protected static void Run(float seconds) {
			// The frame count is seconds times 60, rounded and at least 1. For example, 0.6 s
			// gives 36 frames and 2.05 s gives 123, and even a tiny duration still steps once.
			for (int frame = 0; frame < System.Math.Max(1, System.MathF.Round(seconds * 60)); frame++) {
				Host.Frame(1 / 60f);
			}
		}

		protected static GameObject Listener(Vector3 position) {
			var listener = new GameObject("Listener");
			listener.transform.position = position;
			listener.AddComponent<Camera>();
			listener.AddComponent<AudioListener>();
			return listener;
		}

		protected static GameObject Box(Vector3 position, Vector3 size) {
			var box = new GameObject("Box");
			box.transform.position = position;
			box.AddComponent<BoxCollider>().size = size;
			return box;
		}

		/// <summary>
		/// One sample per millisecond at 1000 Hz mono makes the clip last the given seconds, so 5
		/// gives 5000 samples.
		/// </summary>
		protected static AudioClip Clip(float seconds) => AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);

		protected static AudioBubble Bubble(params AudioBubbleProfile.Descriptor[] descriptors) {
			var bubble = new GameObject("Bubble").AddComponent<AudioBubble>();
			bubble.Profile = ScriptableObject.CreateInstance<AudioBubbleProfile>();
			// The descriptors are copied into a new list on a fresh profile, so each bubble owns
			// its own.
			bubble.Profile.Descriptors = descriptors.ToList();
			return bubble;
		}

		protected static AudioBubbleProfile.Descriptor OneShot(float delay, float clipSeconds, AudioBubbleProfile.DescriptorSpatializationSettings spatialization) {
			// Equal range ends fix the delay and the 0.6 volume, which the timing and fade checks
			// rely on.
			return new AudioBubbleProfile.Descriptor {
				Name = "Bird", AudioClips = { Clip(clipSeconds) }, DelayRange = new AudioRange(delay, delay),
				VolumeRange = new AudioRange(0.6f, 0.6f), Spatialization = spatialization
			};
		}

		protected static AudioBubbleProfile.Descriptor Ambient() {
			return new AudioBubbleProfile.Descriptor {
				Name = "Wind", Ambient = true, AudioClips = { Clip(10) }, VolumeRange = new AudioRange(0.8f, 0.8f), PitchRange = new AudioRange(1, 1)
			};
		}

		// A source at (0, 0, 10) whose occlusion mask is set by the editor's Reset
		protected static AudioOcclusion Radio(AudioOcclusionType type) {
			var radio = new GameObject("Radio");
			radio.transform.position = new Vector3(0, 0, 10);
			radio.AddComponent<AudioSource>();
			var occlusion = radio.AddComponent<AudioOcclusion>();
			occlusion.OcclusionType = type;
			radio.SendMessage("Reset");
			return occlusion;
		}

		/// <summary>
		/// Passes when the two vectors lie within 0.02 units of each other, and the failure message
		/// shows both.
		/// </summary>
		protected static void Near(Vector3 expected, Vector3 actual) {
			Assert.True(Vector3.Distance(expected, actual) < 0.02f, $"expected {expected}, got {actual}");
		}
	}
}
