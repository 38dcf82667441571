// Stand-in for the Unity engine, not the engine: objects and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { World, Self }

	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool dead => destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.dead, bNull = b is null || b.dead;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object o, float seconds = 0) => Engine.destroys.Add((o, Time.time + seconds));

		/// <summary>
		/// Does nothing here; Unity keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be cloned here; Unity also accepts a component and returns its
			// copy.
			GameObject clone = ((GameObject)original).Clone(null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.AwakeAll();
			return clone;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type type in components) {
				AddComponent(type);
			}
		}

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			AwakeAll();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			AwakeAll();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				received |= b.Call(method, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				throw new MissingMethodException(name + " has no " + method);
			}
		}

		/// <summary>
		/// Any tag string works here; Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

		internal void AwakeAll() {
			if (!activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
				b.awoken = true;
				b.Call("Awake");
			}
			foreach (Transform child in transform.children.ToList()) {
				child.gameObject.AwakeAll();
			}
		}

		internal GameObject Clone(Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Where(c => !(c is Transform))) {
				copy.components.Add(c.CopyTo(copy));
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		internal override bool dead => destroyed || gameObject.destroyed;

		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Animation animation => GetComponent<Animation>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions options) => gameObject.SendMessage(method, options);

		// A copy with the same field values, for Instantiate.
		internal Component CopyTo(GameObject owner) {
			// Fields are copied as they are, so references still point at the original's objects,
			// unlike Unity, which points references into the cloned hierarchy at their copies.
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is MonoBehaviour b) {
				b.awoken = b.started = false;
			}
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new();
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

		public void Invoke(string method, float seconds) => StartCoroutine(Later(method, seconds));

		IEnumerator Later(string method, float seconds) {
			yield return new WaitForSeconds(seconds);
			Call(method);
		}

		// Public or not, with the value when it takes one.
		internal bool Call(string method, object value = null) {
			(Type, string) key = (GetType(), method);
			if (!s_methods.TryGetValue(key, out MethodInfo m)) {
				s_methods[key] = m = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
			}
			if (m == null) {
				return false;
			}
			m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return true;
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new();
		Transform m_parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position {
			// The world position is the parents' offsets summed, unlike Unity, which also applies
			// each parent's rotation and scale.
			get => m_parent is null ? localPosition : m_parent.position + localPosition;
			set => localPosition = m_parent is null ? value : value - m_parent.position;
		}

		public Quaternion rotation {
			get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
			set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		// As in Unity, the world position stays where it was.
		public Transform parent {
			get => m_parent;
			set {
				Vector3 p = position;
				m_parent?.children.Remove(this);
				(m_parent = value)?.children.Add(this);
				position = p;
			}
		}

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		public void Rotate(Vector3 axis, float angle, Space space) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (space == Space.Self) {
				localRotation = localRotation * q;
			} else {
				rotation = q * rotation;
			}
		}

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
	}
}
