// Stand-in for the Unity engine's services (Unity 4 API), only the members the game's scripts call,
// and the Engine class: the stand-in's own scene and frame, which the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime, unscaledDeltaTime, timeScale = 1, realtimeSinceStartup;
	}

	public enum KeyCode { Space = 32 }

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host sets the keys, button and touches for one frame, and holds the axes.
	public static class Input {
		public static List<KeyCode> keysDown = new List<KeyCode>();
		public static List<Touch> touchList = new List<Touch>();
		public static bool mouseButtonDown;
		public static Vector3 mousePosition;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown (KeyCode key) => keysDown.Contains(key);
		public static bool GetMouseButtonDown (int button) => button == 0 && mouseButtonDown;
		public static int touchCount => touchList.Count;
		public static Touch[] touches => touchList.ToArray();
		public static float GetAxis (string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Application {
		public static string persistentDataPath = Path.GetTempPath();
		public static string bundleIdentifier = "com.Company.ProductName";

		// The renderer is not rebuilt: the screenshot is a blank placeholder file.
		public static void CaptureScreenshot (string filename) {
			Directory.CreateDirectory(persistentDataPath);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
		}
	}

	// Kept in a file under Application.persistentDataPath, read back at the next start.
	public static class PlayerPrefs {
		static Dictionary<string, int> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static void SetInt (string key, int value) { Values[key] = value; }
		public static int GetInt (string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

		public static void Save () {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
		}

		internal static void Reload () { values = null; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	// Game Center is not rebuilt: the stand-in logs the request.
	public static class Social {
		public static void ShowLeaderboardUI () { Debug.Log("Social: the leaderboard was asked for"); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class RequireComponent : Attribute {
		public RequireComponent (Type requiredComponent) {}
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) {}
	}

	public class ExecuteInEditMode : Attribute {}

	// The stand-in's own, no engine API: the scene, and the frame that the engine would run.
	public static class Engine {
		public const float fixedStep = 0.02f;
		internal static List<GameObject> scene = new List<GameObject>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double until;
		}

		static List<Routine> routines = new List<Routine>();
		static double time, fixedTime;

		// Clears the scene, the clocks and the input, so that each run starts fresh.
		public static void Reset () {
			scene.Clear();
			routines.Clear();
			time = fixedTime = 0;
			Time.timeScale = 1;
			Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Input.axes.Clear();
			PlayerPrefs.Reload();
			Animator.onPlay = null;
		}

		// Keeps a prefab out of the scene; its copies go into the scene.
		public static GameObject Prefab (GameObject go) {
			Remove(go.transform);
			return go;
		}

		internal static void Remove (Transform transform) {
			transform.gameObject.inScene = false;
			scene.Remove(transform.gameObject);
			foreach (Transform child in transform.children) Remove(child);
		}

		// Runs one frame of the given real length over the scene's active objects.
		public static void Frame (float seconds) {
			List<Routine> resuming = routines;
			routines = new List<Routine>();
			float scaled = seconds * Time.timeScale;
			Time.realtimeSinceStartup += seconds;
			time += scaled;
			for (fixedTime += scaled; fixedTime > fixedStep - 1e-5; fixedTime -= fixedStep) {
				Time.deltaTime = fixedStep;
				Send("FixedUpdate");
				foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.transform.position += body.velocity * fixedStep;
			}
			Time.deltaTime = scaled;
			Time.unscaledDeltaTime = seconds;
			Send("Update");
			foreach (Routine r in resuming) {
				if (!r.owner.gameObject.activeInHierarchy) continue;
				if (time < r.until - 1e-5) routines.Add(r);
				else Step(r.owner, r.routine);
			}
			Send("LateUpdate");
			Send("OnGUI");
			Input.keysDown.Clear();
			Input.touchList.Clear();
			Input.mouseButtonDown = false;
		}

		// Each active, enabled script gets Start once, before its first update.
		static void Send (string message) {
			MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts.Where(s => s.enabled && !s.started)) {
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in scripts) if (script.enabled && script.gameObject.activeInHierarchy) Call(script, message);
		}

		internal static void Call (MonoBehaviour script, string methodName, object value = null) {
			MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		internal static void Step (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) routines.Add(new Routine { owner = owner, routine = routine, until = routine.Current is WaitForSeconds wait ? time + wait.seconds : 0 });
		}
	}
}
