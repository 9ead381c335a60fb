using UnityEngine;

namespace AudioBubbles {
	/// <summary>
	/// Attach to a single Collider and give it an AudioSource child with the correct settings to fake 3D audio geometry
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class AudioGeometry : MonoBehaviour {
		private Collider Collider;

		[Tooltip("The audio source to use for dynamic positioning inside the defined geometry of the attached Collider")]
		[SerializeField]
		private AudioSource audioSource;
		public AudioSource AudioSource { get => audioSource; set => audioSource = value; }
		private void Start() {
			// RequireComponent guarantees a collider, but it is only cached once, at Start.
			Collider = GetComponent<Collider>();
		}
		/// <summary>
		/// AudioSource must be assigned. Reset fills it in when the component is added in the
		/// editor.
		/// </summary>
		private void Update() {
			// Move the audio source to the point of the collider closest to the main listener. A non-convex mesh
			// collider uses the closest point on its bounds instead.
			if (Collider is MeshCollider mesh && !mesh.convex) {
				AudioSource.transform.position = Collider.ClosestPointOnBounds(AudioVars.MainListener.transform.position);
			} else {
				AudioSource.transform.position = Collider.ClosestPoint(AudioVars.MainListener.transform.position);
			}
		}

		/// <summary>
		/// Creates a fully 3D looping child source when there are no children. Otherwise it takes
		/// the first AudioSource found on this object or its children, which may be none.
		/// </summary>
		private void Reset() {
			if (transform.childCount <= 0) {
				GameObject newChild = new GameObject("Audio Source");
				newChild.transform.parent = transform;
				newChild.transform.position = transform.position;
				AudioSource = newChild.AddComponent<AudioSource>();
				AudioSource.spatialBlend = 1;
				AudioSource.loop = true;
			} else {
				AudioSource = transform.GetComponentInChildren<AudioSource>();
			}
		}
	}
}
