// Stand-in for the Unity engine's objects and components (Unity 4 API): only the members the game's
// scripts call, and what the console host needs to build a scene and drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies the whole hierarchy with its components' field values; references that point
		// inside it point at the copy.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			Transform root = Copy(original is Component component ? component.transform : ((GameObject)original).transform, null, copies);
			root.position = position;
			root.rotation = rotation;
			foreach (Component copy in copies.Values.OfType<Component>())
				for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out Object inside)) field.SetValue(copy, inside);
			return copies[original];
		}

		static Transform Copy (Transform original, Transform parent, Dictionary<Object, Object> copies) {
			GameObject go = new GameObject(original.gameObject.name) { activeSelf = original.gameObject.activeSelf };
			copies[original.gameObject] = go;
			copies[original] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.localPosition;
			go.transform.localRotation = original.localRotation;
			go.transform.localScale = original.localScale;
			foreach (Component component in original.gameObject.components.Where(c => !(c is Transform))) {
				Component copy = (Component)component.MemberwiseClone();
				copy.Cloned();
				go.components.Add(copy);
				copies[component] = copy;
			}
			foreach (Transform child in original.children) Copy(child, go.transform, copies);
			return go.transform;
		}

		public static void Destroy (Object obj) {
			if (obj is GameObject go) Engine.Remove(go.transform);
			else if (obj is Component component) component.gameObject.components.Remove(component);
		}

		public static T[] FindObjectsOfType<T> () where T : Component =>
			Engine.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool inScene = true;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T> () where T : Component =>
			GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

		// Calls the method of that name, private or public, on each script of this object.
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(script, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		internal virtual void Cloned () {}
	}

	// Scale stays with its own object: in this stand-in it does not carry to the children.
	public class Transform : Component {
		Transform mParent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get => mParent;
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				mParent?.children.Remove(this);
				mParent = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform root => parent == null ? this : parent.root;

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 up => rotation * new Vector3(0, 1, 0);
		public Transform GetChild (int index) => children[index];
		public void Translate (float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void Rotate (float xAngle, float yAngle, float zAngle) { localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine (IEnumerator routine) { Engine.Step(this, routine); }
		internal override void Cloned () { started = false; }
	}

	public class Material : Object {
		public Color color = Color.white;
	}

	// Each renderer has its own material copies.
	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material => materials[0];
		internal override void Cloned () { materials = materials.Select(m => new Material { color = m.color }).ToArray(); }
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	// The clips are scene data and are not rebuilt: the stand-in keeps the state last played, and
	// hands each play to the host's onPlay hook.
	public class Animator : Behaviour {
		public string state;
		public static Action<Animator> onPlay;

		public void Play (string stateName, int layer = -1, float normalizedTime = 0) {
			state = stateName;
			onPlay?.Invoke(this);
		}
	}

	public class AudioClip : Object {}

	// Keeps the clips played, for the host and the tests to read.
	public class AudioSource : Behaviour {
		public List<AudioClip> clipsPlayed = new List<AudioClip>();
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) { clipsPlayed.Add(clip); }
		internal override void Cloned () { clipsPlayed = new List<AudioClip>(); }
	}

	// No gravity and no collision detection: each fixed step moves a body by its velocity, and the
	// host reports contacts. A force or torque acts over one fixed step on a mass of 1.
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public void AddForce (Vector3 force) { velocity += force * Engine.fixedStep; }
		public void AddTorque (float x, float y, float z) { angularVelocity += new Vector3(x, y, z) * Engine.fixedStep; }
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collision {
		public Collider collider;
	}

	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

		// A plain orthographic projection through the camera's pose, size and rect onto the screen.
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float pixelsPerUnit = rect.height * Screen.height / (2 * orthographicSize);
			return new Vector3((rect.x + rect.width / 2) * Screen.width + local.x * pixelsPerUnit,
				(rect.y + rect.height / 2) * Screen.height + local.y * pixelsPerUnit, local.z);
		}
	}
}
