// A plain stand-in for the Unity engine: input axes, the cursor and cameras. Nothing is drawn.
using System.Linq;

namespace UnityEngine {
	public static class Input {
		/// <summary>
		/// An axis never set gives 0 here; Unity throws for an axis name it does not define.
		/// </summary>
		public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out var value) ? value : 0;
	}

	public enum CursorLockMode {
		None,
		Locked,
		Confined
	}

	public static class Cursor {
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public class Camera : Component {
		// No renderer draws here, so no camera is current
		public static Camera current => null;
		public static Camera[] allCameras => Host.Components<Camera>().ToArray();
	}
}
