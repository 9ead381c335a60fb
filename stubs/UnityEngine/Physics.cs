// A plain stand-in for the Unity engine: colliders as boxes along the world axes, ray casts against them, layers and
// a character controller. There are no triggers, rigid bodies or other shapes.
using System;
using System.Linq;

namespace UnityEngine {
	public enum QueryTriggerInteraction {
		UseGlobal,
		Ignore,
		Collide
	}

	public struct LayerMask {
		public int value { get; set; }
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };

		// The only layer here is "Default"
		public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
	}

	public struct Ray {
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	/// <summary>
	/// Every collider of the stand-in is a box along the world axes: its transform's position plus center, of size.
	/// </summary>
	public abstract class Collider : Component {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		private Vector3 min => transform.position + center - size * 0.5f;
		private Vector3 max => transform.position + center + size * 0.5f;

		// The point itself when it is inside
		public Vector3 ClosestPoint(Vector3 position) {
			Vector3 low = min, high = max;
			return new Vector3(Mathf.Clamp(position.x, low.x, high.x), Mathf.Clamp(position.y, low.y, high.y), Mathf.Clamp(position.z, low.z, high.z));
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) => ClosestPoint(position);

		// A ray that starts inside the box does not hit it
		internal bool Raycast(Ray ray, out float distance) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 low = min, high = max, origin = ray.origin, direction = ray.direction;
			Slab(origin.x, direction.x, low.x, high.x, ref near, ref far);
			Slab(origin.y, direction.y, low.y, high.y, ref near, ref far);
			Slab(origin.z, direction.z, low.z, high.z, ref near, ref far);
			distance = near;
			return near >= 0 && near <= far;
		}

		private static void Slab(float origin, float direction, float low, float high, ref float near, ref float far) {
			if (direction == 0) {
				far = origin < low || origin > high ? float.NegativeInfinity : far;
				return;
			}
			float a = (low - origin) / direction, b = (high - origin) / direction;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
		}
	}

	public class BoxCollider : Collider {
	}

	public class MeshCollider : Collider {
		public bool convex { get; set; }
	}

	public static class Physics {
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		/// <summary>
		/// Finds the nearest collider within maxDistance whose object's layer is in layerMask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
			hitInfo = default;
			float nearest = float.PositiveInfinity;
			foreach (var collider in Host.Components<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
				if (collider.Raycast(ray, out float distance) && distance <= maxDistance && distance < nearest) {
					nearest = distance;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance };
				}
			}
			return nearest <= maxDistance;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
			return Linecast(start, end, out _, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask, queryTriggerInteraction);
		}
	}

	public class CharacterController : Component {
		public float stepOffset { get; set; } = 0.3f;
		public bool isGrounded { get; private set; }

		/// <summary>
		/// Moves by motion; a downward move stops on top of the first collider below, looked for from stepOffset above
		/// the feet, and then the controller is grounded.
		/// </summary>
		public void Move(Vector3 motion) {
			// Sideways and upward moves pass through colliders here; Unity's controller collides
			// with them and slides.
			var target = transform.position + motion;
			var from = new Vector3(target.x, transform.position.y + stepOffset, target.z);
			RaycastHit hit = default;
			isGrounded = motion.y < 0 && Physics.Raycast(new Ray(from, Vector3.down), out hit, from.y - target.y, ~0, QueryTriggerInteraction.Ignore);
			transform.position = isGrounded ? hit.point : target;
		}
	}
}
