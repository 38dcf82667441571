// Stand-in for the Unity engine, not the engine: the host loop, time, input and services.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new();
		internal static readonly List<(Object target, float due)> destroys = new();
		static readonly List<Routine> s_routines = new();
		static int s_frame;

		class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; public int frame; }

		// A fresh world, as a new run.
		public static void Reset() {
			objects.ForEach(o => o.destroyed = true);
			objects = new();
			destroys.Clear();
			s_routines.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Input.EndFrame(true);
			PlayerPrefs.ints.Clear();
		}

		// One frame of 0.02 s.
		public static void Step() {
			s_frame++;
			Time.time += Time.deltaTime;
			if (Time.timeScale > 0) {
				Send("FixedUpdate");
				Physics.Step();
			}
			Send("Update");
			foreach (Routine r in s_routines.ToList()) {
				// Coroutines on an inactive object wait here and resume once it is active again,
				// unlike Unity, which stops them when the object is deactivated.
				if (r.owner == null || r.owner.gameObject.activeInHierarchy && r.frame < s_frame && r.due <= Time.time && !Advance(r)) {
					s_routines.Remove(r);
				}
			}
			destroys.RemoveAll(d => d.due <= Time.time && Kill(d.target));
			Input.EndFrame();
		}

		public static void DrawGizmos() {
			Gizmos.drawn.Clear();
			foreach (MonoBehaviour b in Live()) {
				b.Call("OnDrawGizmos");
			}
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Advance(r)) {
				s_routines.Add(r);
			}
		}

		static bool Advance(Routine r) {
			if (!r.body.MoveNext()) {
				return false;
			}
			r.frame = s_frame;
			r.due = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
			return true;
		}

		static IEnumerable<MonoBehaviour> Live() => objects.ToList().Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled);

		// Start comes first, once, also for behaviours that a Start makes.
		static void Send(string method) {
			for (List<MonoBehaviour> due; (due = Live().Where(b => !b.started).ToList()).Count > 0;) {
				foreach (MonoBehaviour b in due) {
					b.started = true;
					b.Call("Start");
				}
			}
			foreach (MonoBehaviour b in Live().Where(b => b.started)) {
				b.Call(method);
			}
		}

		static bool Kill(Object o) {
			if (o == null) {
				return true;
			}
			if (o is GameObject g) {
				g.transform.children.ToList().ForEach(c => Kill(c.gameObject));
				g.transform.parent = null;
				objects.Remove(g);
			} else {
				((Component)o).gameObject.components.Remove((Component)o);
			}
			return o.destroyed = true;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float timeScale = 1;
		/// <summary>
		/// Every frame is a fixed 0.02 s times timeScale here, unlike Unity, where deltaTime is the
		/// measured time of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
	}

	public enum KeyCode { Space, Escape }

	// Set by the host; a key or button is down or up for one frame.
	public static class Input {
		static readonly HashSet<KeyCode> s_held = new(), s_down = new();
		static bool s_mouseDown, s_mouseUp;
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) => s_held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && s_mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_mouseUp;

		public static void SetKey(KeyCode key, bool held) {
			if (!held) {
				s_held.Remove(key);
			} else if (s_held.Add(key)) {
				s_down.Add(key);
			}
		}

		public static void SetMouseButton(bool held) {
			s_mouseDown = held;
			s_mouseUp = !held;
		}

		internal static void EndFrame(bool all = false) {
			s_down.Clear();
			s_mouseDown = s_mouseUp = false;
			if (all) {
				s_held.Clear();
			}
		}
	}

	// Orthographic, on an 800 x 600 pixel screen, 5 units from centre to top.
	public class Camera : Behaviour {
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 400) / 60, (p.y - 300) / 60, p.z);
	}

	public static class Application {
		public static string loadedLevelName;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live in memory only, and Engine.Reset clears them, unlike Unity, which keeps
		/// PlayerPrefs between runs.
		/// </summary>
		internal static readonly Dictionary<string, int> ints = new();

		public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	// Drawings are recorded as text, so the host can show them.
	public static class Gizmos {
		public static Color color;
		public static readonly List<string> drawn = new();

		public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add($"wire cube {center} {size} {color}");
		public static void DrawRay(Vector3 from, Vector3 direction) => drawn.Add($"ray {from} {direction} {color}");
		public static void DrawSphere(Vector3 center, float radius) => drawn.Add($"sphere {center} {radius} {color}");
		public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add($"wire sphere {center} {radius} {color}");
	}

	// No clip plays here.
	public class Animation : Behaviour {
		/// <summary>
		/// Stop does nothing here; Unity's stops the clips that are playing.
		/// </summary>
		public void Stop() { }
	}

	// Kept, so the host can show them.
	public class LineRenderer : Component {
		public Vector3 start, end;
		public Color startColor, endColor;

		public void SetPosition(int index, Vector3 position) {
			if (index == 0) {
				start = position;
			} else {
				end = position;
			}
		}

		public void SetColors(Color start, Color end) {
			startColor = start;
			endColor = end;
		}
	}
}
