/*
 * AudioRange holds a min/max pair that AudioBubble feeds to Random.Range; the two
 * PropertyAttribute types only carry limits and display flags for the inspector.
 */
using System;
using UnityEngine;

namespace AudioBubbles {
	[Serializable]
	public class AudioRange {
		public float Min;
		public float Max;
		public AudioRange(float min, float max) {
			Min = min;
			Max = max;
		}
	}

	public class AudioRangeAttribute : PropertyAttribute {
		public float MinLimit;
		public float MaxLimit = 1;
		public bool ShowEditRange;
		public bool ShowDebugValues;
		public AudioRangeAttribute(float min, float max) {
			MinLimit = min;
			MaxLimit = max;
		}
	}

	public class AudioRangeSimpleAttribute : PropertyAttribute {
		public bool ShowEditRange;
		public bool ShowDebugValues;
	}
}
