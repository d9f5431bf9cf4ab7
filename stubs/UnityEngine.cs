// A plain stand-in for the Unity engine, the host of src/ (the engine is not rebuilt): only the
// members that src/, GoKit and the example call, with a translation-only scene, a box physics step
// and the host surface Engine (a new scene, a tap at a pixel, one frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool gone;
		internal virtual bool Gone => gone;
		public virtual string name { get; set; }
		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public static Object Instantiate(Object original)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)");
			// Only the root's components are copied, onto a fresh Transform at the origin, and no
			// Awake is sent. Unity's Instantiate copies the whole hierarchy, keeps the position
			// and awakes the copies.
			foreach (var c in source.components.Skip(1)) copy.Add((Component)c.MemberwiseClone());
			return copy;
		}
		/// <summary>
		/// Only a GameObject can be passed here; a Component throws InvalidCastException, where
		/// Unity's Destroy removes just that component.
		/// </summary>
		public static void Destroy(Object o) => Engine.destroyed.Add((GameObject)o);
		public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;
		readonly bool inScene;
		public int layer;
		public GameObject(string name) : this(name, true) { }
		// Out of the scene: a Resources placeholder.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			Add(new Transform());
			if (inScene) Engine.scene.Add(this);
		}
		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		internal bool live => !gone && inScene && active && (transform.parent == null || transform.parent.gameObject.live);
		public void SetActive(bool value)
		{
			active = value;
			// Unity also sends OnEnable and OnDisable. This stub sends only Awake, and only to
			// behaviours that were never awoken.
			if (value) Engine.Wake(this);
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Add(c);
			Engine.Wake(this);
			return c;
		}
		internal void Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal override bool Gone => gameObject.gone;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}

	/// <summary>Translation only: position is the parent's position plus localPosition.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Transform parent
		{
			get => _parent;
			set
			{
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}
		Vector3 origin => parent == null ? Vector3.zero : parent.position;
		public Vector3 position { get => origin + localPosition; set => localPosition = value - origin; }
		/// <summary>
		/// The world rotation here is the local one, with parents ignored; Unity composes the
		/// parents' rotations.
		/// </summary>
		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// This finds direct children by exact name only; Unity's Find also follows paths such as
		/// a/b.
		/// </summary>
		public Transform FindChild(string name) => children.Find(c => c.name == name);
		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero => new Vector3(0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Bounds { public Vector3 size; }
	public class Sprite : Object { public Bounds bounds; }
	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	/// <summary>Orthographic; the first live camera is the main one.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth, pixelHeight;
		/// <summary>
		/// Unity's Camera.main is the first enabled camera tagged MainCamera. Here any live camera
		/// counts, and there are no tags.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
			(p.x / pixelWidth - 0.5f) * 2 * orthographicSize * pixelWidth / pixelHeight,
			(p.y / pixelHeight - 0.5f) * 2 * orthographicSize, p.z);
		public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = ScreenToWorldPoint(p) };
	}

	public class Rigidbody : Component { public Vector3 velocity; }
	public class Collider : Component { public bool isTrigger; }
	public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }
	public class Collision { public Collider collider; }
	/// <summary>A ray along +z.</summary>
	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			// The ray is a box of no width from its origin to maxDistance along +z.
			var along = new Vector3(0, 0, maxDistance);
			hit = new RaycastHit { collider = Engine.Boxes().Where(b => (layerMask >> b.gameObject.layer & 1) == 1
				&& Engine.Overlap(ray.origin + along * 0.5f, along, b.transform.position, b.size)).OrderBy(b => b.transform.position.z).FirstOrDefault() };
			return hit.collider != null;
		}
	}

	public static class Input
	{
		internal static bool fire;
		public static Vector3 mousePosition;
		public static bool GetButtonDown(string button) => fire && button == "Fire1";
	}
	public static class Application { public static int targetFrameRate = 60; }
	/// <summary>
	/// This stays fixed at 1/targetFrameRate, where Unity measures the real time of the last frame.
	/// </summary>
	public static class Time { public static float deltaTime => 1f / Application.targetFrameRate; }
	public static class Mathf { public static float Abs(float f) => Math.Abs(f); }
	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}
	/// <summary>A device: the stand-in prints a line.</summary>
	public static class Handheld { public static void Vibrate() => Console.WriteLine("vibrate"); }

	/// <summary>Ints kept in a small text file in the working directory.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		internal static Dictionary<string, int> prefs;
		static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();
		public static int GetInt(string key) => Prefs.TryGetValue(key, out var value) ? value : 0;
		/// <summary>
		/// The file is rewritten on every SetInt, where Unity writes PlayerPrefs on quit or on
		/// Save.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>The art is missing: each path loads a blank placeholder, kept out of the scene.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		/// <summary>
		/// A path with no asset gives a placeholder here, the same object each time, where Unity's
		/// Load returns null.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (!loaded.TryGetValue(path, out var placeholder))
			{
				var name = path.Split('/').Last();
				loaded[path] = placeholder = new GameObject(name, false);
				placeholder.Add(new SpriteRenderer { sprite = new Sprite { name = name } });
			}
			return (T)(Object)placeholder;
		}
	}

	/// <summary>The host's part: a new scene, a tap at a pixel, one frame.</summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool tap;
		public static int frame;

		/// <summary>Empties the scene and forgets the PlayerPrefs read so far, as at program start.</summary>
		public static void NewScene()
		{
			foreach (var g in scene) g.gone = true;
			scene.Clear();
			destroyed.Clear();
			touching.Clear();
			PlayerPrefs.prefs = null;
			frame = 0;
		}
		/// <summary>Fire1 is down at this pixel during the next frame.</summary>
		public static void Tap(Vector3 pixel)
		{
			Input.mousePosition = pixel;
			tap = true;
		}
		public static void Frame()
		{
			Input.fire = tap;
			tap = false;
			var all = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in all)
				if (!b.started && b.gameObject.live)
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (var b in all)
				if (b.started && b.gameObject.live) Call(b, "Update");
			// Unity steps physics and sends the trigger and collision messages before Update. Here
			// the step follows every Update, so a velocity set in Update moves the body in that
			// same frame.
			Step();
			foreach (var g in destroyed)
			{
				g.transform.parent = null;
				foreach (var d in Tree(g)) d.gone = true;
			}
			destroyed.Clear();
			scene.RemoveAll(g => g.gone);
			Input.fire = false;
			frame++;
		}

		internal static IEnumerable<GameObject> Live() => scene.Where(g => g.live);
		internal static IEnumerable<BoxCollider> Boxes() => Live().SelectMany(g => g.components).OfType<BoxCollider>().ToList();
		static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(g);
		internal static bool Overlap(Vector3 a, Vector3 sizeA, Vector3 b, Vector3 sizeB) =>
			Math.Abs(a.x - b.x) * 2 < sizeA.x + sizeB.x && Math.Abs(a.y - b.y) * 2 < sizeA.y + sizeB.y && Math.Abs(a.z - b.z) * 2 < sizeA.z + sizeB.z;

		/// <summary>Awake, once, for each behaviour that has just become live.</summary>
		internal static void Wake(GameObject g)
		{
			foreach (var b in Tree(g).Where(t => t.live).SelectMany(t => t.components).OfType<MonoBehaviour>().ToList())
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
		}
		static void Call(MonoBehaviour b, string message, params object[] args) =>
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		static void Send(GameObject g, string message, object arg)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, message, arg);
		}

		/// <summary>Moves each live Rigidbody by its velocity, then reports the pairs of boxes that begin to overlap.</summary>
		static void Step()
		{
			var boxes = Boxes();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var body in Live().Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList())
			{
				body.transform.position += body.velocity * Time.deltaTime;
				foreach (var a in boxes.Where(x => x.gameObject == body.gameObject))
					foreach (var b in boxes.Where(x => x.gameObject != body.gameObject && Overlap(a.transform.position, a.size, x.transform.position, x.size)))
						if (now.Add((a, b)) && !touching.Contains((a, b)))
						{
							// Unity sends OnCollisionEnter to both objects. Here only the stepped
							// Rigidbody's object gets it, so a box without a Rigidbody never does.
							// No Stay or Exit messages are sent.
							if (a.isTrigger || b.isTrigger)
							{
								Send(a.gameObject, "OnTriggerEnter", b);
								Send(b.gameObject, "OnTriggerEnter", a);
							}
							else Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						}
			}
			touching = now;
		}
	}
}
