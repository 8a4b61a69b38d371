// Stand-in for the Unity engine, which can't be had here: the frame loop, a plain physics step and
// the engine's static services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side: levels, frames and the physics step. One fixed step of 1/60 s a frame.</summary>
	public static class Engine
	{
		const float step = 1f / 60;
		public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		public static bool quit;
		public static readonly List<GameObject> scene = new List<GameObject>();
		internal static int? loading;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Starts afresh with the given level built.</summary>
		public static void Start(int level)
		{
			Time.frameCount = 0;
			quit = false;
			Load(level);
		}

		static void Load(int level)
		{
			scene.Clear();
			touching.Clear();
			loading = null;
			levels[level]();
		}

		/// <summary>Start where due, FixedUpdate, the physics step, OnGUI; a level load at the end.</summary>
		public static void Frame()
		{
			var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy).ToList()) {
				b.started = true;
				Send(b, "Start");
			}
			behaviours.ForEach(b => Send(b, "FixedUpdate"));
			Physics();
			GUI.labels.Clear();
			behaviours.ForEach(b => Send(b, "OnGUI"));
			Time.frameCount++;
			if (loading != null) Load(loading.Value);
		}

		/// <summary>Calls the message by name, as Unity does, on a started behaviour of an active object.</summary>
		static void Send(MonoBehaviour target, string message, params object[] args)
		{
			if (!target.started || !target.gameObject.activeInHierarchy) return;
			var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static void Physics()
		{
			var active = scene.Where(o => o.activeInHierarchy).ToList();
			foreach (var body in active.Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic)) {
				body.velocity += new Vector3(0, -9.81f, 0) * step;
				body.transform.position += body.velocity * step;
			}
			var boxes = active.Select(o => o.GetComponent<BoxCollider>()).Where(c => c != null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			var messages = new List<(Collider, Collision, string)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (Separate(boxes[i], boxes[j], out Vector3 normal, out Vector3 point)) {
						string message = touching.Contains((boxes[i], boxes[j])) ? "OnCollisionStay" : "OnCollisionEnter";
						now.Add((boxes[i], boxes[j]));
						messages.Add((boxes[i], Hit(boxes[i], boxes[j], normal, point), message));
						messages.Add((boxes[j], Hit(boxes[j], boxes[i], -normal, point), message));
					}
			foreach (var (a, b) in touching.Except(now)) {
				messages.Add((a, new Collision { collider = b }, "OnCollisionExit"));
				messages.Add((b, new Collision { collider = a }, "OnCollisionExit"));
			}
			touching = now;
			foreach (var (to, collision, message) in messages)
				to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, collision));
		}

		/// <summary>
		/// Where two boxes overlap and one of them moves: pushes them apart along the axis of least
		/// overlap and stops their approach along it. The normal points from b toward a.
		/// </summary>
		static bool Separate(BoxCollider a, BoxCollider b, out Vector3 normal, out Vector3 point)
		{
			normal = point = Vector3.zero;
			Rigidbody bodyA = Moving(a), bodyB = Moving(b);
			float shareA = bodyA == null ? 0 : 1 / bodyA.mass, shareB = bodyB == null ? 0 : 1 / bodyB.mass;
			if (shareA + shareB == 0) return false;
			Vector3 gap = a.transform.position - b.transform.position;
			int axis = 0;
			float depth = float.MaxValue;
			for (int k = 0; k < 3; k++) {
				float overlap = (a.size[k] + b.size[k]) / 2 - Math.Abs(gap[k]);
				if (overlap <= 0) return false;
				if (overlap < depth) { depth = overlap; axis = k; }
			}
			normal[axis] = gap[axis] < 0 ? -1 : 1;
			shareA /= shareA + shareB;
			a.transform.position += normal * (depth * shareA);
			b.transform.position -= normal * (depth * (1 - shareA));
			point = a.transform.position - normal * (a.size[axis] / 2);
			float approach = Vector3.Dot(Velocity(a) - Velocity(b), normal);
			if (approach < 0) {
				if (bodyA != null) bodyA.velocity -= normal * (approach * shareA);
				if (bodyB != null) bodyB.velocity += normal * (approach * (1 - shareA));
			}
			return true;
		}

		static Rigidbody Moving(Collider c)
		{
			var body = c.GetComponent<Rigidbody>();
			return body != null && !body.isKinematic ? body : null;
		}

		static Vector3 Velocity(Collider c) => c.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero;

		/// <summary>The normal points toward self; the relative velocity is the other's less self's.</summary>
		static Collision Hit(Collider self, Collider other, Vector3 normal, Vector3 point) => new Collision
		{
			collider = other,
			contacts = new[] { new ContactPoint { point = point, normal = normal } },
			relativeVelocity = Velocity(other) - Velocity(self)
		};
	}

	public static class Application
	{
		/// <summary>Done at the end of the frame.</summary>
		public static void LoadLevel(int index)
		{
			Console.WriteLine("load level " + index);
			Engine.loading = index;
		}

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	public static class Time
	{
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
		public static bool showCursor = true;
	}

	public enum KeyCode { Escape }

	/// <summary>Answers what the host says is held and plugged; keys by Unity's key names.</summary>
	public static class Input
	{
		public static readonly HashSet<string> held = new HashSet<string>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static string[] joystickNames = new string[0];

		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKey(KeyCode key) => GetKey(key.ToString().ToLowerInvariant());
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
		public static string[] GetJoystickNames() => joystickNames;
	}

	public enum FontStyle { Normal, Bold }

	public class GUIStyle
	{
		public FontStyle fontStyle;
	}

	/// <summary>Keeps this frame's labels, placed under GUI.matrix.</summary>
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static readonly List<(string text, Vector3 position, FontStyle fontStyle)> labels = new List<(string, Vector3, FontStyle)>();

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add((text, matrix.MultiplyPoint(new Vector3(position.x, position.y, 0)), style.fontStyle));
		}
	}

	public static class Debug
	{
		/// <summary>An editor aid: draws nothing.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class HideInInspector : Attribute { }
}
