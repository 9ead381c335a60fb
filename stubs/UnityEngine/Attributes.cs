// A plain stand-in for the Unity engine: the inspector attributes that src/ carries. No editor reads them here.
using System;

namespace UnityEngine {
	public abstract class PropertyAttribute : Attribute {
	}

	public class TooltipAttribute : PropertyAttribute {
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) {
			this.tooltip = tooltip;
		}
	}

	public class SpaceAttribute : PropertyAttribute {
	}

	public class RangeAttribute : PropertyAttribute {
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	public class SerializeField : Attribute {
	}

	public class CreateAssetMenuAttribute : Attribute {
	}

	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}
}
