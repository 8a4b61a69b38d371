// Stand-in for the Unity engine, which can't be had here: objects, components, bodies and sound.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// True for any non-null reference; Unity also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) => (object)o != null;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Makes an empty object and ignores the rotation, where Unity copies the original's
			// components and children and applies the rotation.
			var clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			Console.WriteLine("spawn " + clone.name + " at " + position);
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Children move with their parent.</summary>
		public Vector3 position
		{
			// Adds the parent's position only; Unity also applies the parent's rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			// Setting null throws here, where Unity unparents, and the old parent keeps the child
			// in its list.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Transform GetChild(int index) => children[index];

		public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();

		/// <summary>No camera culling: visible whenever it draws.</summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}

	public class Material
	{
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>(), offsets = new Dictionary<string, Vector2>();

		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) => scales[propertyName];
		public Vector2 GetTextureOffset(string propertyName) => offsets[propertyName];
	}

	public class Camera : Component
	{
		public static Camera mainCamera => Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public enum ForceMode { Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += mode == ForceMode.Impulse ? force * (1 / mass) : force;
		}

		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

		/// <summary>No rotation in the stand-in: the position is not used.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
	}

	public class Collider : Component { }

	/// <summary>An axis-aligned box of size around the object's position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Console.WriteLine(FormattableString.Invariant($"sound {clip.name} {volume:0.##} at {position}"));
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { PlayClipAtPoint(clip, transform.position, volumeScale); }
	}
}
