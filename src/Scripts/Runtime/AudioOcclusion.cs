/*
 * Muffles this object's AudioSource with a low-pass filter when geometry lies between it and the
 * main listener. Start runs one Query, adds an AudioLowPassFilter already set to that target, then
 * repeats Query on a timer. Query only sets targetLowPass, while Update eases the filter's cutoff
 * toward it every frame, so the timer sets how often occlusion is sampled and the speeds set how
 * smoothly it sounds. Simple mode switches between occludedLowPass and 22000 Hz; Double mode reads
 * the cutoff from a curve keyed by blocking thickness.
 */
using UnityEngine;
namespace AudioBubbles {
	[RequireComponent(typeof(AudioSource))]
	public class AudioOcclusion : MonoBehaviour {
		[Tooltip("The occlusion type for this AudioOcclusion.")]
		[SerializeField]
		private AudioOcclusionType occlusionType;
		public AudioOcclusionType OcclusionType { get => occlusionType; set => occlusionType = value; }

		[Tooltip("The layer mask to use to check for occlusion.")]
		[SerializeField]
		private LayerMask mask;
		public LayerMask Mask { get => mask; set => mask = value; }

		[Space]
		[Tooltip("The frequency low pass to use if this AudioSource is occluded.")]
		[Range(0, 22000)]
		[SerializeField]
		private float occludedLowPass = 3000;
		public float OccludedLowPass { get => occludedLowPass; set => occludedLowPass = value; }

		[Tooltip("The frequency low pass curve to use. X axis is the occlusion thickness, Y axis is the frequency low pass.")]
		[SerializeField]
		private AnimationCurve occludedLowPassCurve = new AnimationCurve(new Keyframe(0, 22000), new Keyframe(10, 1000));
		public AnimationCurve OccludedLowPassCurve { get => occludedLowPassCurve; set => occludedLowPassCurve = value; }

		[Space]
		[Tooltip("How many times per second to query for occlusion checking.")]
		[Range(1, 60)]
		[SerializeField]
		private float occlusionQueryFrequency = 10;
		public float OcclusionQueryFrequency { get => occlusionQueryFrequency; set => occlusionQueryFrequency = value; }

		[Tooltip("How fast should the final frequency low pass filter update when the target low pass needs to be higher.")]
		[SerializeField]
		private float occlusionUpdateSpeedUp = 3.0f;
		public float OcclusionUpdateSpeedUp { get => occlusionUpdateSpeedUp; set => occlusionUpdateSpeedUp = value; }

		[Tooltip("How fast should the final frequency low pass filter update when the target low pass needs to be lower.")]
		[SerializeField]
		private float occlusionUpdateSpeedDown = 10.0f;
		public float OcclusionUpdateSpeedDown { get => occlusionUpdateSpeedDown; set => occlusionUpdateSpeedDown = value; }

		/// <summary>
		/// Starts fully open at 22000 Hz and is only changed by Query.
		/// </summary>
		private float targetLowPass = 22000;
		private AudioLowPassFilter filter;
		private void Start() {
			// Setup
			Query();
			filter = gameObject.AddComponent<AudioLowPassFilter>();
			filter.cutoffFrequency = targetLowPass;

			// Invoke repeating a query
			InvokeRepeating("Query", 1.0f / occlusionQueryFrequency, 1.0f / occlusionQueryFrequency);
		}

		private void Update() {
			// Calculate the speed by checking if the current frequency is less than the target or not, and then using
			// the correct speed for updating based on that
			float speed = filter.cutoffFrequency < targetLowPass ? occlusionUpdateSpeedUp : occlusionUpdateSpeedDown;

			// Update the cutoff frequency
			filter.cutoffFrequency = Mathf.Lerp(filter.cutoffFrequency, targetLowPass, speed * Time.deltaTime);
		}
		public void Query() {
			switch (occlusionType) {
				case AudioOcclusionType.Simple: {
					bool occluded = Physics.Linecast(AudioVars.MainListener.transform.position, transform.position, mask, QueryTriggerInteraction.Ignore);
					targetLowPass = occluded ? occludedLowPass : 22_000;
					break;
				}
				// Uses only the curve, not occludedLowPass.
				case AudioOcclusionType.Double: {
					// Get listener to object distance
					float listenerObjectDistance = Vector3.Distance(AudioVars.MainListener.transform.position, transform.position);

					// Linecast to transform
					bool hittingListener = Physics.Linecast(
						AudioVars.MainListener.transform.position,
						transform.position,
						out var listenerHit,
						Mask,
						QueryTriggerInteraction.Ignore
					);

					// Linecast from transform
					bool hittingTransform = Physics.Linecast(
						transform.position,
						AudioVars.MainListener.transform.position,
						out var transformHit,
						Mask,
						QueryTriggerInteraction.Ignore
					);

					// If both are hit, calculate the occlusion thickness
					float thickness = 0;
					// Each cast stops at the first surface seen from its own end, so with a
					// distance of 10 and hits at 3 and 4 the blocking thickness is 10 - (3 + 4) =
					// 3; if either cast misses, thickness stays 0.
					if (hittingListener && hittingTransform) {
						thickness = listenerObjectDistance - (listenerHit.distance + transformHit.distance);
					}

					// Evaluate at the current thickness
					targetLowPass = occludedLowPassCurve.Evaluate(thickness);
					break;
				}
			}
		}

		/// <summary>
		/// Unity calls this when the component is added or reset in the editor, so new components
		/// check only the Default layer.
		/// </summary>
		private void Reset() {
			mask = LayerMask.GetMask("Default");
		}
	}
}
