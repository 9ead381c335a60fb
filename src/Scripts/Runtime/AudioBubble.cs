using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AudioBubbles {
	/// <summary>
	/// Plays the descriptors of Profile. Ambient descriptors loop from Start, and the others fire
	/// one-shot entities after random delays. Toggling Active fades the sources instead of cutting
	/// them.
	/// </summary>
	public class AudioBubble : MonoBehaviour {
		[Tooltip("The AudioBubbleProfile to use for this AudioBubble.")]
		[SerializeField]
		private AudioBubbleProfile profile = default;
		public AudioBubbleProfile Profile {
			get => profile;
			set => profile = value;
		}
		/// <summary>
		/// Holds both looping ambient entities and one-shot entities. One-shots are removed here
		/// once they stop playing.
		/// </summary>
		private List<Entity> activeEntities { get; } = new List<Entity>();
		public List<Entity> ActiveEntities { get => activeEntities; }
		/// <summary>
		/// Keyed by descriptor Name, so two descriptors with the same name make Setup's Add throw.
		/// </summary>
		private Dictionary<string, float> activeDelays { get; set; } = new Dictionary<string, float>();
		private Dictionary<string, float> ActiveDelays { get => activeDelays; }
		[Space]
		[Tooltip("Dictates if this AudioBubble is active. Use this instead of the active properties of GameObject or MonoBehaviour to nicely fade in and out as it is enabled/disabled.")]
		[SerializeField]
		private bool active = true;
		public bool Active {
			get => active;
			set => active = value;
		}
		[Tooltip("The overall volume of this AudioBubble.")]
		[SerializeField]
		[Range(0, 1)]
		private float volume = 1.0f;
		public float Volume {
			get => volume;
			set => volume = value;
		}
		[Tooltip("The overall pitch of this AudioBubble.")]
		[SerializeField]
		[Range(0, 4)]
		private float pitch = 1.0f;
		public float Pitch {
			get => pitch;
			set => pitch = value;
		}
		[Space]
		[Tooltip("The fading time of this AudioBubble.")]
		[SerializeField]
		private float fadeTime = 1;
		public float FadeTime {
			get => fadeTime;
			set => fadeTime = value;
		}
		private void Start() {
			// Init system method
			Setup();
		}

		private void Update() {
			// If we are currently playing
			if (ShouldPlay()) {
				// Loop through all ambient audio, should only loop once per descriptor since ambient do not need to be regenerated
				foreach (var entity in ActiveEntities.Where(e => e.Ambient)) {
					// Get the audio source
					var source = entity.LinkedAudioSource;

					// Set the pitch for the audio source
					source.pitch = entity.Pitch * Pitch;

					// If the volume is less than the descriptor volume, mix it up according to fade time
					if (source.volume < (entity.Volume * Volume)) {
						// Linear ramp that takes about FadeTime seconds to rise from silence. For
						// example, a target of 0.8 with FadeTime 2 adds 0.4 per second. Any
						// overshoot is snapped back by the else branch on the next frame.
						source.volume += (Time.deltaTime / FadeTime) * (entity.Volume * Volume);
					} else {
						source.volume = entity.Volume * Volume;
					}

					// If it is not playing the play the audio
					if (!source.isPlaying) {
						source.Play();
					}
				}
				// Loop through all the active delays
				foreach (var key in ActiveDelays.Keys.ToArray()) {
					// Get delay
					var delay = ActiveDelays[key];

					// Decrease delay
					delay -= Time.deltaTime;

					// If the delay is done
					if (delay <= 0) {
						// Get the descriptor from the first item in the profile that passes the check
						var descriptor = Profile.Descriptors.First(i => i.Name == key);

						// Create the entity, which plays the audio
						CreateEntity(descriptor);

						// Reset the delay
						delay = UnityEngine.Random.Range(descriptor.DelayRange.Min, descriptor.DelayRange.Max);
					}

					// Set the delay in the dictionary
					ActiveDelays[key] = delay;
				}
			} else {
				// Loop through all the active entities
				foreach (var entity in ActiveEntities) {
					// Get the source from the entity
					var source = entity.LinkedAudioSource;

					// Set the pitch to descriptor pitch * our own pitch
					source.pitch = entity.Pitch * Pitch;

					// If the audio source has more than 0 volume, decrease the audio source volume
					if (source.volume > 0.0f) {
						// This fades one-shots too. Pausing one stops isPlaying, so the cleanup
						// below destroys it this same frame.
						source.volume -= (Time.deltaTime / FadeTime) * (entity.Volume * Volume);
					} else {
						source.volume = 0;
					}

					// If the audio source is playing and the volume is 0, then we can pause
					if (source.isPlaying && source.volume <= 0.0f) {
						source.Pause();
					}
				}
			}

			// Destroy sources that are not ambient and finished playing
			foreach (var entity in ActiveEntities.Where(e => !e.Ambient).ToArray()) {
				// If the source is not playing, then destroy it and its game object
				if (!entity.LinkedAudioSource.isPlaying) {
					Destroy(entity.LinkedAudioSource.gameObject);
					ActiveEntities.Remove(entity);
				}
			}
		}
		/// <summary>
		/// Only called from Start, so assigning Profile later has no effect until the component
		/// restarts. Profile must be set before Start.
		/// </summary>
		private void Setup() {
			// Clear delays
			ActiveDelays.Clear();

			// Clear entities
			ActiveEntities.Clear();

			// For every descriptor in the profile
			foreach (var item in Profile.Descriptors) {
				// If the item is ambient generate it immediately, else add it to the active delays as we need to wait to
				// generate
				if (item.Ambient) {
					CreateEntity(item);
				} else {
					ActiveDelays.Add(item.Name, UnityEngine.Random.Range(item.DelayRange.Min, item.DelayRange.Max));
				}
			}
		}
		/// <summary>
		/// Returns null and adds nothing when sticky placement fails. AudioClips must not be empty,
		/// or the clip index is out of range.
		/// </summary>
		private Entity CreateEntity(AudioBubbleProfile.Descriptor item) {
			// Create entity ourselves
			Entity entity = new Entity();
			entity.Ambient = item.Ambient;

			// Randomly choose a clip from the full list of clips for this descriptor
			AudioClip audioClip = item.AudioClips[UnityEngine.Random.Range(0, item.AudioClips.Count)];

			// Create the AudioSource game object
			GameObject go = new GameObject(item.Name + " - " + audioClip.name);
			go.transform.parent = transform;

			// Setup the AudioSource component
			var source = entity.LinkedAudioSource = go.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.outputAudioMixerGroup = item.Output;
			source.priority = item.Priority;
			source.bypassEffects = item.BypassEffects;
			source.bypassListenerEffects = item.BypassListenerEffects;
			source.bypassReverbZones = item.BypassReverbZones;

			// If we are an ambient source, make us loop, if not loop set to false
			source.loop = entity.Ambient;

			// Set the clip
			source.clip = audioClip;

			// Set the volume
			entity.Volume = source.volume = UnityEngine.Random.Range(item.VolumeRange.Min, item.VolumeRange.Max);

			// Set the pitch
			entity.Pitch = source.pitch = UnityEngine.Random.Range(item.PitchRange.Min, item.PitchRange.Max);

			// Set the stereo pan
			source.panStereo = UnityEngine.Random.Range(item.StereoPanRange.Min, item.StereoPanRange.Max);

			// Set spatial blend to 0 when we are ambient
			source.spatialBlend = item.Ambient ? 0 : item.SpatialBlend;

			// Set spatial values
			source.dopplerLevel = item.DopplerLevel;
			source.spread = item.Spread;
			source.rolloffMode = item.VolumeRolloff;
			source.minDistance = item.MinDistance;
			source.maxDistance = item.MaxDistance;

			// If not ambient
			if (!entity.Ambient) {
				// Initialize generate position
				Vector3 generatePos = Vector3.zero;

				// Set the try count to 0
				int tryCount = 0;

				// Try to generate a valid position
				do {
					// Get the center to generate audio from by using the main listener position with the offset applied
					var center = AudioVars.MainListener.transform.position + item.Spatialization.Offset;

					// Get the generation position by taking a random unit direction and then randomising a radius for that
					// direction, applying the scale and then adding to the center
					generatePos = UnityEngine.Random.insideUnitSphere.normalized;
					generatePos.Scale(item.Spatialization.Scale);
					generatePos.Normalize();
					generatePos *= UnityEngine.Random.Range(item.Spatialization.MinRadius, item.Spatialization.MaxRadius);
					generatePos += center;

					// If we do not stick, the generated position is used as it is
					if (!item.Spatialization.Sticky) {
						break;
					}

					// Raycast from the generation position to the target sticking direction to the maximum distance and with
					// the selected layers
					if (Physics.Raycast(new Ray(generatePos, item.Spatialization.StickDirection), out RaycastHit hit, item.Spatialization.StickMaxDistance, item.Spatialization.StickLayerMask, QueryTriggerInteraction.Ignore)) {
						// If we hit something, then stop: we use the hit point as our position
						generatePos = hit.point;
						break;
					}

					// If we did not hit anything, then we try again up to [AudioVars.MaxStickTries] times until we
					// have a valid position, then we discard our selection if we didn't find one
					generatePos = Vector3.positiveInfinity;
				} while (tryCount++ < AudioVars.MaxStickTries);

				// If we actually found one, then set position accordingly
				if (generatePos.sqrMagnitude < float.MaxValue) {
					go.transform.position = generatePos;
					// One-shots start at full scaled volume without a fade. They are only created
					// while ShouldPlay is true.
					source.volume = entity.Volume * Volume;
					source.pitch = entity.Pitch * Pitch;
					source.Play();
				} else {
					// Cannot play sound, we are going to erase it

					// If we could not find a spot after all those tries, then we skip this descriptor until the next delay
					// comes around
					Destroy(entity.LinkedAudioSource.gameObject);
					entity = null;
				}
			} else {
				// If we are ambient and we should play, then we use our volume values
				//
				// Else if we are ambient and we shouldn't play, then we default to 0 for the volume as we will
				// fade into this audio source
				if (ShouldPlay()) {
					source.volume = entity.Volume * Volume;
				} else {
					// Starts silent so Update fades it in once the bubble becomes playable.
					source.volume = 0;
				}
			}

			// If we didn't fail to find a place, then add the entity to the list
			if (entity != null) {
				ActiveEntities.Add(entity);
			}

			return entity;
		}

		/// <summary>
		/// Is this AudioBubble able to play right now?
		/// </summary>
		public bool ShouldPlay() {
			// If it isn't active, then we do not play
			if (!Active) {
				return false;
			}

			// If we have a collider then we check if the main listener is in the volume, else we just default to play
			// when active
			Collider collider = GetComponent<Collider>();
			// With a collider, the bubble plays only while the main listener is inside it. A
			// listener must exist.
			if (collider != null) {
				return IsPointWithinCollider(collider, AudioVars.MainListener.transform.position);
			} else {
				return true;
			}
		}

		private bool IsPointWithinCollider(Collider collider, Vector3 point) {
			// Mathf.Epsilon squared is zero in float, so this is true only when ClosestPoint
			// returns the point itself, that is, inside or on the collider.
			return (collider.ClosestPoint(point) - point).sqrMagnitude <= Mathf.Epsilon * Mathf.Epsilon;
		}
		/// <summary>
		/// Volume and Pitch are the random base values, and each frame multiplies them by the
		/// bubble's own Volume and Pitch.
		/// </summary>
		public class Entity {
			public AudioSource LinkedAudioSource { get; set; }
			public bool Ambient { get; set; }
			public float Volume { get; set; }
			public float Pitch { get; set; }
		}
	}
}
