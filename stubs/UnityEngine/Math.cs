// A plain stand-in for the Unity engine: vectors, maths, time, random numbers and animation curves.
using System;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 positiveInfinity => new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		// A zero vector stays zero
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

		public void Normalize() {
			this = normalized;
		}

		public void Scale(Vector3 scale) {
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector2 {
		public float x;
		public float y;
		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}

		/// <summary>
		/// NextDouble stays below 1, so this reaches the maximum only through float rounding, while
		/// Unity's float Range includes it.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)random.NextDouble();
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;

		public static Vector3 insideUnitSphere {
			get {
				Vector3 point;
				do {
					point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				} while (point.sqrMagnitude > 1);
				return point;
			}
		}
	}

	public struct Keyframe {
		public float time;
		public float value;
		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve {
		private readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys.OrderBy(k => k.time).ToArray();
		}

		/// <summary>
		/// Interpolates between the neighbouring keys with flat tangents, and holds the end values outside them.
		/// </summary>
		public float Evaluate(float time) {
			var next = Array.FindIndex(keys, k => k.time > time);
			// A curve with no keys throws here, where Unity returns 0.
			if (next <= 0) {
				return next == 0 ? keys[0].value : keys[^1].value;
			}
			var (from, to) = (keys[next - 1], keys[next]);
			float s = (time - from.time) / (to.time - from.time);
			return from.value + (to.value - from.value) * s * s * (3 - 2 * s);
		}
	}
}
