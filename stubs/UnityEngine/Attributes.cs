// A plain stand-in for the Unity engine: the inspector attributes that src/ carries. No editor reads them here.
using System;

namespace UnityEngine {
	public abstract class PropertyAttribute : Attribute {
	}

	public class TooltipAttribute : PropertyAttribute {
		public TooltipAttribute(string tooltip) {
		}
	}

	public class SpaceAttribute : PropertyAttribute {
	}

	/// <summary>
	/// Unity's RangeAttribute keeps min and max; here both are dropped.
	/// </summary>
	public class RangeAttribute : PropertyAttribute {
		public RangeAttribute(float min, float max) {
		}
	}

	public class SerializeField : Attribute {
	}

	public class CreateAssetMenuAttribute : Attribute {
	}

	public class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) {
		}
	}
}
