/*
 * Drives short scenes frame by frame through SceneTest and checks timing, placement and occlusion
 * rules by their visible results: entity counts, source volume, landed positions and a low-pass
 * cutoff. Each test builds its own listener, colliders and bubble or occluded source, runs a set
 * number of seconds, then changes one setting and runs again.
 */
using UnityEngine;
using Xunit;

namespace AudioBubbles.Tests {
	/// <summary>
	/// The rules and branches that the components rest on and that ComponentTests does not take.
	/// </summary>
	public class RuleTests : SceneTest {
		[Fact]
		public void InactiveBubbleFadesOneShotsAwayAndHoldsItsDelays() {
			Listener(Vector3.zero);
			var bubble = Bubble(OneShot(0.5f, 5, new AudioBubbleProfile.DescriptorSpatializationSettings()));
			Run(0.6f);
			// After 0.6 s the fixed 0.5 s delay has passed once and the 5 s clip is still playing,
			// so exactly one entity exists.
			var source = Assert.Single(bubble.ActiveEntities).LinkedAudioSource;

			bubble.Active = false;
			Run(0.5f);
			// Half a second after deactivation the volume is about 0.3, half of the fixed 0.6, so
			// the fade takes roughly one second.
			Assert.Equal(0.3f, source.volume, 0.02f);
			Run(0.6f);
			Assert.Empty(bubble.ActiveEntities);
			Run(3);
			Assert.Empty(bubble.ActiveEntities);

			bubble.Active = true;
			// After reactivation no entity appears at 0.3 s, but one does by 0.5 s, the full
			// configured delay.
			Run(0.3f);
			Assert.Empty(bubble.ActiveEntities);
			Run(0.2f);
			Assert.Single(bubble.ActiveEntities);
		}

		[Fact]
		public void StickyPlacementTriesAgainUntilItHitsACollider() {
			Listener(new Vector3(0, 5, 0));
			// The top face of this box lies at y = 0 and spans x from 2.5 to 4.5, and only part of
			// the 3 to 4 radius ring around the listener overlaps it.
			Box(new Vector3(3.5f, -0.5f, 0), new Vector3(2, 1, 100));
			var spatialization = new AudioBubbleProfile.DescriptorSpatializationSettings { MinRadius = 3, MaxRadius = 4, Scale = new Vector3(1, 0, 1), Sticky = true, StickLayerMask = LayerMask.GetMask("Default") };
			var bubble = Bubble(OneShot(0.1f, 5, spatialization));
			Run(2.05f);
			// 123 frames at a 0.1 s delay give about 20 spawns, and the lower bound allows for
			// spawns that never land within MaxStickTries.
			Assert.InRange(bubble.ActiveEntities.Count, 15, 20);
			foreach (var entity in bubble.ActiveEntities) {
				var landed = entity.LinkedAudioSource.transform.position;
				Assert.InRange(landed.x, 2.5f, 4.5f);
				Assert.Equal(0, landed.y, 0.001f);
			}
		}

		[Fact]
		public void OcclusionRules() {
			// A wall that only one of the two line casts hits has no thickness
			var listener = Listener(Vector3.zero);
			var occlusion = Radio(AudioOcclusionType.Double);
			var wall = Box(Vector3.zero, new Vector3(4, 4, 4));
			Run(0.1f);
			var filter = occlusion.GetComponent<AudioLowPassFilter>();
			Assert.Equal(22000, filter.cutoffFrequency);

			// The cutoff falls at OcclusionUpdateSpeedDown and rises at OcclusionUpdateSpeedUp
			occlusion.OcclusionType = AudioOcclusionType.Simple;
			// At z = -5 the wall stands whole between the listener and the radio at z = 10.
			listener.transform.position = new Vector3(0, 0, -5);
			occlusion.OcclusionUpdateSpeedDown = 0;
			Run(1);
			Assert.Equal(22000, filter.cutoffFrequency);
			occlusion.OcclusionUpdateSpeedDown = 10;
			Run(1);
			// A down speed of 10 brings the cutoff to about 3000 within one second.
			Assert.InRange(filter.cutoffFrequency, 3000, 3100);
			Object.Destroy(wall);
			occlusion.OcclusionUpdateSpeedUp = 0;
			Run(1);
			// With the wall gone and a zero up speed, the cutoff stays where it fell.
			Assert.InRange(filter.cutoffFrequency, 3000, 3100);
		}
	}
}
