/*
 * Attribute that stores the name of a source field and two flags; both flags stay false unless the
 * second constructor sets them, and the attribute itself only carries these values for inspector
 * code that reads it.
 */
using System;
using UnityEngine;
namespace AudioBubbles {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
	public class ConditionalHideAttribute : PropertyAttribute {
		public string ConditionalSourceField = "";
		public bool HideInInspector;
		public bool Inverted;
		public ConditionalHideAttribute(string conditionalSourceField) {
			this.ConditionalSourceField = conditionalSourceField;
			HideInInspector = false;
			Inverted = false;
		}
		public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverted = false) {
			this.ConditionalSourceField = conditionalSourceField;
			this.HideInInspector = hideInInspector;
			Inverted = inverted;
		}
	}
}
