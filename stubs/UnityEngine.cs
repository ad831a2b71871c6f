// Stand-in for the Unity engine, which can't be had here: only what the scripts in src/ use, plus the
// host's side (Engine) that the example and the tests call. It runs Unity's player loop on plain
// objects: scripts, coroutines, a simple 2D physics step and box triggers. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		// The int form leaves out max, as Unity's does.
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	// A portrait phone screen, in pixels.
	public static class Screen {
		public static int width = 480, height = 800;
	}

	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var copy = new GameObject(original.name + "(Clone)");
			copy.components = original.components.Select(c => c.CopyTo(copy)).ToList();
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			copy.transform.eulerAngles = new Vector3();
			return copy;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			if (obj is GameObject go)
				go.destroyed = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;

		// Like Unity's, a new GameObject is put into the running scene.
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		// Calls the method on each script of the object by name, whatever its visibility, as Unity does.
		public void SendMessage(string methodName, object value = null) {
			foreach (var script in components.OfType<MonoBehaviour>().ToArray())
				Engine.Call(script, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody2D rigidbody2D => gameObject.GetComponent<Rigidbody2D>();
		public ParticleSystem particleSystem => gameObject.GetComponent<ParticleSystem>();
		public Renderer renderer => gameObject.GetComponent<Renderer>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject go) {
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 eulerAngles;

		// Turns by angle degrees about the axis through point; in 2D only the z axis counts.
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			float a = angle * axis.z, r = a * System.MathF.PI / 180, dx = position.x - point.x, dy = position.y - point.y;
			position = new Vector3(point.x + dx * System.MathF.Cos(r) - dy * System.MathF.Sin(r), point.y + dx * System.MathF.Sin(r) + dy * System.MathF.Cos(r), position.z);
			eulerAngles.z += a;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// Orthographic: the screen spans 2 × orthographicSize world units high about the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(transform.position.x + (2 * p.x / Screen.width - 1) * w, transform.position.y + (2 * p.y / Screen.height - 1) * h, p.z);
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;

		// A force acts for one physics step on a mass of 1.
		public void AddForce(Vector2 force) {
			velocity.x += force.x * Time.fixedDeltaTime;
			velocity.y += force.y * Time.fixedDeltaTime;
		}
	}

	// A box of size about the object's position.
	public class Collider2D : Component {
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		internal bool Contains(Vector3 p) => System.MathF.Abs(p.x - transform.position.x) <= size.x / 2 && System.MathF.Abs(p.y - transform.position.y) <= size.y / 2;
	}

	public class ParticleSystem : Component {
	}

	public class Renderer : Component {
		public string sortingLayerName = "Default";
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	// Plays nothing: keeps a record of the clips played.
	public class AudioSource : Component {
		public static readonly List<AudioClip> played = new List<AudioClip>();

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { played.Add(clip); }
	}

	// Kept as key=value lines in a plain file, so a later run sees them; read once for each path.
	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";
		static string loadedPath;
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Load() {
			if (loadedPath != path) {
				prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				loadedPath = path;
			}
			return prefs;
		}

		public static int GetInt(string key) => Load().TryGetValue(key, out int value) ? value : 0;

		public static void SetInt(string key, int value) {
			Load()[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static string loadedLevelName;

		// There are no scene files: the running scene is cleared, and the host builds the next one.
		public static void LoadLevel(string name) {
			Engine.objects.ForEach(o => o.destroyed = true);
			Engine.objects.Clear();
			loadedLevelName = name;
		}
	}

	// The host's side: the running scene, the player loop and taps.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
		static readonly HashSet<(Rigidbody2D, Collider2D)> inside = new HashSet<(Rigidbody2D, Collider2D)>();
		const float gravity = -9.81f;

		// A prefab: an object that the loop does not run, for Instantiate to copy.
		public static GameObject Prefab(string name) {
			var go = new GameObject(name);
			objects.Remove(go);
			return go;
		}

		internal static void Call(MonoBehaviour script, string methodName, object value) {
			var m = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		// Runs the routine to its next yield; a WaitForSeconds holds it for that much scaled time.
		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext())
				coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		static IEnumerable<GameObject> Live() => objects.Where(o => o.activeSelf && !o.destroyed).ToArray();

		static IEnumerable<MonoBehaviour> Scripts() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

		// One frame of 0.02 s: Start, physics and triggers, Update, coroutines, then destroyed objects go.
		public static void Frame() {
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var script in Scripts().Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start", null);
			}
			var triggers = Live().Select(o => o.GetComponent<Collider2D>()).Where(c => c != null && c.isTrigger).ToArray();
			foreach (var body in Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null)) {
				body.velocity.y += gravity * body.gravityScale * Time.deltaTime;
				body.transform.position.x += body.velocity.x * Time.deltaTime;
				body.transform.position.y += body.velocity.y * Time.deltaTime;
				foreach (var trigger in triggers.Where(t => t.gameObject != body.gameObject)) {
					if (!trigger.Contains(body.transform.position))
						inside.Remove((body, trigger));
					else if (inside.Add((body, trigger))) {
						trigger.gameObject.SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>());
						body.gameObject.SendMessage("OnTriggerEnter2D", trigger);
					}
				}
			}
			foreach (var script in Scripts())
				Call(script, "Update", null);
			foreach (var c in coroutines.ToArray()) {
				if (c.owner.gameObject.destroyed)
					coroutines.Remove(c);
				else if (Time.time >= c.at) {
					coroutines.Remove(c);
					Resume(c.owner, c.routine);
				}
			}
			objects.RemoveAll(o => o.destroyed);
		}

		public static void Run(float seconds) {
			for (int i = (int)System.MathF.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
				Frame();
		}

		// A tap on the object's collider: OnMouseDown on its scripts, then the frame it falls in.
		public static void Tap(GameObject go) {
			go.SendMessage("OnMouseDown");
			Frame();
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}
}
