// A plain stand-in for the Unity engine: the objects, components and transform hierarchy of the one scene.
using System.Collections.Generic;
using System.Linq;
using Rotation = System.Numerics.Quaternion;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public string name { get; set; }

		/// <summary>
		/// Destroys at once; a GameObject goes with its children and their components.
		/// </summary>
		public static void Destroy(Object obj) {
			// Unity waits until after the current Update loop before it destroys an object, while
			// this stub takes it out of the scene at once.
			if (obj is GameObject gameObject) {
				foreach (var child in gameObject.transform.children.ToArray()) {
					Destroy(child.gameObject);
				}
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				gameObject.components.ForEach(c => c.destroyed = true);
				Host.objects.Remove(gameObject);
			} else if (obj is Component component) {
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return Host.Components<T>().FirstOrDefault();
		}

		// A destroyed object equals null, as in Unity
		public static bool operator ==(Object a, Object b) {
			return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();
		private static bool Alive(Object obj) => obj is not null && !obj.destroyed;
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public int layer { get; set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Host.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			// Unlike Unity, no Awake or OnEnable runs here and a RequireComponent attribute adds
			// nothing; Host.Frame sends Start on the next frame.
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Calls the method of that name, private ones too, on each component that has it.
		/// </summary>
		public void SendMessage(string methodName) {
			// A message that no component receives passes silently here, while Unity's default
			// logs an error.
			foreach (var component in components.ToArray()) {
				Host.Send(component, methodName);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.children[i].GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Host.invocations.Add(new Host.Invocation { behaviour = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 localPosition;
		private Rotation localRotation = Rotation.Identity;

		// Setting the parent keeps the world position and rotation
		public Transform parent {
			get => parentTransform;
			set {
				var worldPosition = position;
				var worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				rotation = worldRotation;
				position = worldPosition;
			}
		}
		public int childCount => children.Count;

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.TransformVector(localPosition);
			set => localPosition = parent == null ? value : Turn(Rotation.Inverse(parent.rotation), value - parent.position);
		}
		internal Rotation rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Rotation.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles { set => rotation = Euler(value); }
		public Vector3 localEulerAngles { set => localRotation = Euler(value); }

		public void Rotate(Vector3 eulers) {
			localRotation *= Euler(eulers);
		}

		public Vector3 TransformVector(Vector3 vector) => Turn(rotation, vector);

		// Unity's order: Z, then X, then Y
		private static Rotation Euler(Vector3 degrees) {
			const float radians = Mathf.PI / 180;
			return Rotation.CreateFromYawPitchRoll(degrees.y * radians, degrees.x * radians, degrees.z * radians);
		}

		private static Vector3 Turn(Rotation turn, Vector3 vector) {
			var turned = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(vector.x, vector.y, vector.z), turn);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
	}
}
