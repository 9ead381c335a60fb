/*
 * Runs each component of the package in the stub scene, one behaviour per test: a test places a
 * listener and the objects it needs with helpers inherited from SceneTest, advances time with Run,
 * then asserts on the sources, filters and transforms that the components changed. Most expected
 * numbers follow from values the test sets, worked through the stub's box colliders, ray casts and
 * curve.
 */
using AudioBubbles.Examples;
using UnityEngine;
using Xunit;

namespace AudioBubbles.Tests {
	/// <summary>
	/// One test for each thing the package does, through its components as the example host joins them.
	/// </summary>
	public class ComponentTests : SceneTest {
		[Fact]
		public void AmbientLoopFadesInOutAndPlaysAgain() {
			Listener(Vector3.zero);
			var bubble = Bubble(Ambient());
			bubble.Volume = 0.5f;
			bubble.Pitch = 2;
			// Even though it is deactivated before the first frame, the bubble still makes its
			// looping source under itself, held at volume zero.
			bubble.Active = false;
			Run(0.1f);
			var source = Assert.Single(bubble.ActiveEntities).LinkedAudioSource;
			Assert.True(source.loop);
			Assert.Same(bubble.transform, source.transform.parent);
			Assert.Equal(0, source.volume);

			bubble.Active = true;
			Run(0.5f);
			Assert.True(source.isPlaying);
			Assert.Equal(2, source.pitch);
			// Near 0.2 after half a second and 0.4 after 1.1 seconds fit a fade of about one
			// second toward 0.5 × 0.8, the ambient volume the listener-inside test reaches.
			Assert.InRange(source.volume, 0.18f, 0.22f);
			Run(0.6f);
			Assert.Equal(0.4f, source.volume, 0.001f);

			bubble.Active = false;
			Run(1.1f);
			Assert.Equal(0, source.volume);
			Assert.False(source.isPlaying);
			bubble.Active = true;
			Run(0.1f);
			Assert.True(source.isPlaying);
		}

		[Fact]
		public void OneShotPlaysAroundTheListenerAndGoesWhenItsClipEnds() {
			Listener(new Vector3(1, 2, 3));
			var spatialization = new AudioBubbleProfile.DescriptorSpatializationSettings { MinRadius = 3, MaxRadius = 4, Offset = new Vector3(10, 0, 0), Scale = new Vector3(1, 0, 1) };
			var bubble = Bubble(OneShot(0.5f, 0.3f, spatialization));
			bubble.Volume = 0.5f;
			Run(0.4f);
			Assert.Empty(bubble.ActiveEntities);

			Run(0.2f);
			var source = Assert.Single(bubble.ActiveEntities).LinkedAudioSource;
			Assert.True(source.isPlaying);
			Assert.False(source.loop);
			Assert.Equal(0.3f, source.volume, 0.001f);
			// Offset moves the centre from the listener at (1, 2, 3) to (11, 2, 3), and Scale (1,
			// 0, 1) keeps y at 2, so the source lies between MinRadius 3 and MaxRadius 4 from that
			// centre.
			Assert.Equal(2, source.transform.position.y, 0.001f);
			Assert.InRange(Vector3.Distance(new Vector3(11, 2, 3), source.transform.position), 2.999f, 4.001f);

			Run(0.3f);
			Assert.Empty(bubble.ActiveEntities);
			// The stub's == treats a destroyed object as null, so this checks that the source's
			// object was destroyed when its clip ended.
			Assert.True(source.gameObject == null);
			Run(0.2f);
			Assert.Single(bubble.ActiveEntities);
		}

		[Fact]
		public void StickyOneShotLandsOnTheColliderBelowOrIsNotMade() {
			Listener(new Vector3(0, 5, 0));
			var ground = Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
			var spatialization = new AudioBubbleProfile.DescriptorSpatializationSettings { Scale = new Vector3(1, 0, 1), Sticky = true, StickLayerMask = LayerMask.GetMask("Default") };
			var bubble = Bubble(OneShot(1, 0.5f, spatialization));
			Run(1.1f);
			var landed = Assert.Single(bubble.ActiveEntities).LinkedAudioSource.transform.position;
			Assert.Equal(0, landed.y, 0.001f);

			Object.Destroy(ground);
			// With no collider below, no entity is made and no child is left under the bubble.
			Run(1.5f);
			Assert.Empty(bubble.ActiveEntities);
			Assert.Equal(0, bubble.transform.childCount);
		}

		[Fact]
		public void BubbleVolumePlaysWhileTheListenerIsInside() {
			var listener = Listener(new Vector3(20, 0, 0));
			var bubble = Bubble(Ambient());
			bubble.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
			Run(0.5f);
			var source = bubble.ActiveEntities[0].LinkedAudioSource;
			Assert.False(bubble.ShouldPlay());
			Assert.False(source.isPlaying);

			// Passing at x = 5 and failing at 5.1 fit a box 10 wide about the origin whose face
			// counts as inside; ShouldPlay answers without running a frame.
			listener.transform.position = new Vector3(5, 0, 0);
			Assert.True(bubble.ShouldPlay());
			Run(1.1f);
			Assert.Equal(0.8f, source.volume, 0.001f);

			listener.transform.position = new Vector3(5.1f, 0, 0);
			Run(1.1f);
			Assert.False(source.isPlaying);
		}

		[Fact]
		public void AudioGeometryKeepsItsSourceNearestTheListener() {
			var listener = Listener(new Vector3(10, 0, 3));
			var river = Box(Vector3.zero, new Vector3(2, 2, 20));
			var geometry = river.AddComponent<AudioGeometry>();
			river.SendMessage("Reset");
			Assert.Equal("Audio Source", geometry.AudioSource.gameObject.name);
			Assert.Equal(1, geometry.AudioSource.spatialBlend);
			Assert.True(geometry.AudioSource.loop);
			Run(0.1f);
			// The river box spans x from -1 to 1 and z from -10 to 10, so the point nearest (10,
			// 0, 3) is (1, 0, 3).
			Near(new Vector3(1, 0, 3), geometry.AudioSource.transform.position);

			var lake = new GameObject("Lake");
			lake.AddComponent<MeshCollider>().size = new Vector3(4, 4, 4);
			var child = new GameObject("Existing");
			child.transform.parent = lake.transform;
			var existing = child.AddComponent<AudioSource>();
			// Reset adopts the AudioSource already on the lake's child instead of making its own.
			var lakeGeometry = lake.AddComponent<AudioGeometry>();
			lake.SendMessage("Reset");
			Assert.Same(existing, lakeGeometry.AudioSource);
			listener.transform.position = new Vector3(-5, 1, 0);
			Run(0.1f);
			Near(new Vector3(-2, 1, 0), existing.transform.position);
		}

		[Fact]
		public void SimpleOcclusionLowersTheCutoffBehindAWallInItsMask() {
			Listener(Vector3.zero);
			var occlusion = Radio(AudioOcclusionType.Simple);
			Assert.Equal(LayerMask.GetMask("Default"), occlusion.Mask.value);
			occlusion.OcclusionQueryFrequency = 2;
			var wall = Box(new Vector3(0, 0, 5), new Vector3(4, 4, 1));
			Run(0.1f);
			var filter = occlusion.GetComponent<AudioLowPassFilter>();
			Assert.Equal(3000, filter.cutoffFrequency);

			Object.Destroy(wall);
			// Still 3000 at 0.4 seconds and higher by 0.6 fits queries about half a second apart
			// at OcclusionQueryFrequency 2.
			Run(0.3f);
			Assert.Equal(3000, filter.cutoffFrequency);
			Run(0.2f);
			Assert.True(filter.cutoffFrequency > 3000);
			Run(3);
			Assert.InRange(filter.cutoffFrequency, 21900, 22000);

			// A wall on layer 2 is outside the Default-only mask and changes nothing; the same
			// wall on layer 0 closes the filter again.
			Box(new Vector3(0, 0, 5), new Vector3(4, 4, 1)).layer = 2;
			Run(1);
			Assert.InRange(filter.cutoffFrequency, 21900, 22000);
			Box(new Vector3(0, 0, 5), new Vector3(4, 4, 1));
			Run(1);
			Assert.InRange(filter.cutoffFrequency, 3000, 3100);
		}

		[Fact]
		public void DoubleOcclusionFollowsTheCurveAtTheWallThickness() {
			Listener(Vector3.zero);
			Box(new Vector3(0, 0, 5), new Vector3(4, 4, 2));
			var occlusion = Radio(AudioOcclusionType.Double);
			occlusion.OccludedLowPassCurve = new AnimationCurve(new Keyframe(0, 22000), new Keyframe(4, 2000));
			// The wall spans z from 4 to 6, a thickness of 2, halfway along the curve: smoothstep
			// at s = 0.5 gives 22000 + (2000 - 22000) × 0.5 = 12000.
			Run(0.1f);
			Assert.Equal(12000, occlusion.GetComponent<AudioLowPassFilter>().cutoffFrequency, 1f);
		}

		[Fact]
		public void MainListenerIsTheCamerasElseAnyElseTheOneSet() {
			var loose = new GameObject("Loose").AddComponent<AudioListener>();
			var onCamera = Listener(Vector3.zero);
			Assert.Same(onCamera.GetComponent<AudioListener>(), AudioVars.MainListener);

			Object.Destroy(onCamera);
			Assert.Same(loose, AudioVars.MainListener);
			var set = new GameObject("Set").AddComponent<AudioListener>();
			AudioVars.MainListener = set;
			Assert.Same(set, AudioVars.MainListener);
		}

		[Fact]
		public void OnValidateGivesBlankDescriptorsTheDefaults() {
			var profile = ScriptableObject.CreateInstance<AudioBubbleProfile>();
			var blank = new AudioBubbleProfile.Descriptor { Name = "", Ambient = true, Priority = 5 };
			var named = new AudioBubbleProfile.Descriptor { Name = "Named", Priority = 5 };
			var withClip = new AudioBubbleProfile.Descriptor { Name = "", AudioClips = { Clip(1) }, Priority = 5 };
			profile.Descriptors.AddRange(new[] { blank, named, withClip });
			// Only the descriptor with an empty name and no clips counts as blank, and a
			// StickLayerMask of -1 sets every layer bit.
			Host.Send(profile, "OnValidate");
			Assert.Equal("Audio", blank.Name);
			Assert.False(blank.Ambient);
			Assert.Equal(128, blank.Priority);
			Assert.Equal(-1, blank.Spatialization.StickLayerMask.value);
			Assert.Equal(20, blank.Spatialization.MaxRadius);
			Assert.Equal(5, named.Priority);
			Assert.Equal(5, withClip.Priority);
		}

		[Fact]
		public void BasicMovementSwingsAndTurns() {
			var platform = new GameObject("Platform");
			platform.transform.position = new Vector3(1, 0, 0);
			var movement = platform.AddComponent<BasicMovement>();
			movement.Movement = new Vector3(0, 2, 0);
			movement.Torque = new Vector3(0, 90, 0);
			Run(0.5f);
			Near(new Vector3(1, 2, 0), platform.transform.position);
			// At 90 degrees a second, half a second turns forward (0, 0, 1) by 45 degrees about y.
			Near(new Vector3(0.707f, 0, 0.707f), platform.transform.TransformVector(new Vector3(0, 0, 1)));
			Run(1);
			Near(new Vector3(1, 0, 0), platform.transform.position);
		}

		[Fact]
		public void PlayerLooksWalksAndFallsOntoTheGround() {
			Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
			var body = new GameObject("Player");
			body.transform.position = new Vector3(0, 1, 0);
			var controller = body.AddComponent<CharacterController>();
			var camera = new GameObject("Camera");
			camera.transform.parent = body.transform;
			var player = body.AddComponent<Player>();
			player.Camera = camera.AddComponent<Camera>();
			Run(1);
			Assert.True(controller.isGrounded);
			Near(Vector3.zero, body.transform.position);
			Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
			Assert.False(Cursor.visible);

			Host.SetAxis("Mouse X", 90);
			Host.SetAxis("Mouse Y", 200);
			// One zero-length frame reads the mouse once before the axes go back to 0; asking for
			// 200 upward still leaves the camera looking straight up.
			Run(0);
			Host.SetAxis("Mouse X", 0);
			Host.SetAxis("Mouse Y", 0);
			Near(new Vector3(0, 1, 0), camera.transform.TransformVector(new Vector3(0, 0, 1)));
			Host.SetAxis("Vertical", 1);
			Run(1);
			// Walking forward ends at (5, 0, 0), so Mouse X has turned the body a quarter turn
			// while the pitch stays on the camera.
			Near(new Vector3(5, 0, 0), body.transform.position);
		}
	}
}
