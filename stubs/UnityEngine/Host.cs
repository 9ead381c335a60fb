// A plain stand-in for the Unity engine: its host part. The whole class is the stand-in's host part, which no Unity
// API has: the one scene, the frame loop, the input axes and the editor's messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invocations = new List<Invocation>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal class Invocation {
			public MonoBehaviour behaviour;
			public string method;
			public float next;
			public float rate;
		}

		internal static IEnumerable<T> Components<T>() => objects.SelectMany(o => o.components).OfType<T>();

		/// <summary>
		/// Runs one frame of dt seconds: Start on each new MonoBehaviour, then Update on each, then the due
		/// InvokeRepeating calls, then the playing audio sources.
		/// </summary>
		public static void Frame(float dt) {
			Time.deltaTime = dt;
			Time.time += dt;
			var behaviours = Components<MonoBehaviour>().ToArray();
			foreach (var behaviour in behaviours.Where(b => !b.started)) {
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (var behaviour in behaviours.Where(b => !b.destroyed)) {
				Send(behaviour, "Update");
			}
			invocations.RemoveAll(i => i.behaviour.destroyed);
			foreach (var invocation in invocations.ToArray()) {
				for (; invocation.next <= Time.time; invocation.next += invocation.rate) {
					Send(invocation.behaviour, invocation.method);
				}
			}
			foreach (var source in Components<AudioSource>()) {
				source.Advance(dt);
			}
		}

		/// <summary>
		/// Calls a method with no parameters by name, private ones too, as Unity sends its messages (Start, Update, and
		/// the editor's Reset and OnValidate).
		/// </summary>
		public static void Send(object target, string method) {
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		/// <summary>
		/// Empties the scene and resets the time and the input.
		/// </summary>
		public static void Clear() {
			objects.ToList().ForEach(Object.Destroy);
			invocations.Clear();
			axes.Clear();
			Time.time = Time.deltaTime = 0;
		}
	}
}
