// Stand-in for the Unity engine (UnityEngine): it renders and plays nothing, but a small frame loop
// (Host) really runs the game's scripts: lifecycle messages, coroutines, Invoke, game time, input
// and PlayerPrefs. Only the members that the game and its start call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    string objectName;
    internal bool destroyed;

    public virtual string name { get { return objectName; } set { objectName = value; } }

    // As in the engine, a destroyed object tests false and compares equal to null.
    public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
    public static bool operator == (Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
    public static bool operator != (Object a, Object b) { return !(a == b); }
    public override bool Equals (object o) { return ReferenceEquals(this, o); }
    public override int GetHashCode () { return base.GetHashCode(); }
  }

  public class GameObject : Object {
    internal List<Component> components = new List<Component>();

    public GameObject (string name) {
      this.name = name;
      activeSelf = true;
      Host.objects.Add(this);
      transform = AddComponent<Transform>();
    }

    public Transform transform { get; private set; }
    public bool activeSelf { get; private set; }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }

    /// <summary>
    /// Only the flag changes in this stub: components of an inactive object still get Update and
    /// every message, where Unity stops them and sends OnDisable.
    /// </summary>
    public void SetActive (bool value) { activeSelf = value; }

    public T AddComponent<T> () where T : Component, new() {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T GetComponent<T> () where T : Component { return GetComponents<T>().FirstOrDefault(); }
    public T[] GetComponents<T> () where T : Component { return components.OfType<T>().ToArray(); }

    /// <summary>
    /// Inactive objects are found too in this stub, unlike Unity, whose Find returns only active
    /// ones.
    /// </summary>
    public static GameObject Find (string name) { return Host.objects.FirstOrDefault(o => o.name == name); }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }

    public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
  }

  public class MonoBehaviour : Component {
    internal bool woken;

    public void StartCoroutine (IEnumerator routine) { Host.Resume(routine); }
    public void Invoke (string methodName, float time) { Host.invokes.Add(Tuple.Create(Host.now + time, this, methodName)); }
    public static void print (object message) { Console.WriteLine(message); }
  }

  /// <summary>
  /// The engine's side for the program that hosts the scene: runs frames, sends messages and
  /// unloads the scene.
  /// </summary>
  public static class Host {
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Tuple<double, MonoBehaviour, string>> invokes = new List<Tuple<double, MonoBehaviour, string>>();
    static List<Tuple<IEnumerator, int, double>> routines = new List<Tuple<IEnumerator, int, double>>();
    internal static double now;
    static int frame;

    public static bool quitRequested { get; internal set; }

    /// <summary>
    /// One frame of the given length: Awake, OnEnable and Start for components not yet woken,
    /// Update on all, then the Invokes and coroutines that are due.
    /// </summary>
    public static void Frame (float seconds, bool click = false, KeyCode key = KeyCode.None) {
      frame++;
      now += seconds;
      Time.time = (float)now;
      Time.deltaTime = seconds;
      Input.click = click;
      Input.key = key;
      // Awake and OnEnable wait for the next frame in this stub, whereas Unity calls them as soon
      // as a component is added to an active object.
      List<MonoBehaviour> fresh = Behaviours().Where(b => !b.woken).ToList();
      fresh.ForEach(b => b.woken = true);
      foreach (string message in new[] { "Awake", "OnEnable", "Start" }) {
        fresh.ForEach(b => Call(b, message));
      }
      Send("Update");
      foreach (var due in invokes.Where(i => i.Item1 <= now).ToList()) {
        invokes.Remove(due);
        Call(due.Item2, due.Item3);
      }
      foreach (var due in routines.Where(r => r.Item2 < frame && r.Item3 <= now).ToList()) {
        routines.Remove(due);
        Resume(due.Item1);
      }
      Input.click = false;
      Input.key = KeyCode.None;
    }

    /// <summary>
    /// Sends a message, such as OnApplicationPause, to every woken component that has the method.
    /// </summary>
    public static void Send (string message, params object[] args) {
      foreach (MonoBehaviour b in Behaviours().Where(b => b.woken)) {
        Call(b, message, args);
      }
    }

    /// <summary>
    /// Disables and destroys every object, and starts game time again, for a fresh scene.
    /// </summary>
    public static void Unload () {
      // Unloading sends no OnDestroy in this stub, unlike Unity, which sends it to each component
      // of an unloaded scene.
      Send("OnDisable");
      foreach (GameObject o in objects) {
        o.destroyed = true;
        o.components.ForEach(c => c.destroyed = true);
      }
      objects.Clear();
      invokes.Clear();
      routines.Clear();
      now = frame = 0;
      Time.time = 0;
      quitRequested = false;
    }

    static List<MonoBehaviour> Behaviours () {
      return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
    }

    static void Call (object target, string method, params object[] args) {
      MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (m != null) {
        m.Invoke(target, args);
      }
    }

    // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time.
    internal static void Resume (IEnumerator routine) {
      if (routine.MoveNext()) {
        WaitForSeconds wait = routine.Current as WaitForSeconds;
        routines.Add(Tuple.Create(routine, frame, now + (wait == null ? 0 : wait.seconds)));
      }
    }
  }

  public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds (float seconds) { this.seconds = seconds; }
  }

  public class Transform : Component {
    /// <summary>
    /// Setting this field keeps the local position, so the world position moves; Unity's parent
    /// setter keeps the world position instead.
    /// </summary>
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation;

    public Vector3 position {
      // Parent rotation and scale are ignored here, unlike Unity.
      get { return parent ? parent.position + localPosition : localPosition; }
      set { localPosition = parent ? value - parent.position : value; }
    }
  }

  public struct Vector2 {
    public float x, y;
    public Vector2 (float x, float y) { this.x = x; this.y = y; }
    public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
  }

  public struct Quaternion {
    public float x, y, z, w;
  }

  public static class Mathf {
    public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
  }

  public static class Random {
    static System.Random generator = new System.Random();
    public static int Range (int min, int max) { return generator.Next(min, max); }
  }

  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
  }

  public enum KeyCode { None, Escape, Alpha8 }

  public static class Input {
    internal static bool click;
    internal static KeyCode key;
    public static bool GetKeyDown (KeyCode code) { return code == key; }
    public static bool GetMouseButtonDown (int button) { return button == 0 && click; }
  }

  /// <summary>
  /// Kept in memory, and in a file once the host names one with Load.
  /// </summary>
  public static class PlayerPrefs {
    static Dictionary<string, float> values = new Dictionary<string, float>();
    static string file;

    public static void Load (string path) {
      file = path;
      values.Clear();
      if (File.Exists(path)) {
        foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('='))) {
          values[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
        }
      }
    }

    public static void Save () {
      if (file != null) {
        File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
      }
    }

    public static bool HasKey (string key) { return values.ContainsKey(key); }
    public static float GetFloat (string key) { float value; values.TryGetValue(key, out value); return value; }
    public static void SetFloat (string key, float value) { values[key] = value; }
    /// <summary>
    /// One store serves both types in this stub: GetInt truncates a value set with SetFloat, and
    /// GetFloat reads one set with SetInt; Unity keeps the types apart and gives the default on a
    /// mismatch.
    /// </summary>
    public static int GetInt (string key) { return (int)GetFloat(key); }
    public static void SetInt (string key, int value) { values[key] = value; }
    public static void DeleteAll () { values.Clear(); }
  }

  public static class Debug {
    public static void Log (object message) { Console.WriteLine(message); }
  }

  public static class Application {
    public static string loadedLevelName { get; set; }
    public static void OpenURL (string url) { Console.WriteLine("Open URL " + url); }
    /// <summary>
    /// Only the flag is set here, for the program's loop to read, while Unity ends the player.
    /// </summary>
    public static void Quit () { Host.quitRequested = true; }
  }

  public class AudioClip : Object { }

  public class AudioSource : Component {
    public float volume = 1f;
    public bool loop;
    public AudioClip clip;
    /// <summary>
    /// Stays true until Stop in this stub, whereas in Unity it turns false once the clip ends.
    /// </summary>
    public bool isPlaying { get; private set; }

    public void Play () {
      isPlaying = true;
      Console.WriteLine("Sound " + (clip ? clip.name : "none"));
    }

    public void PlayOneShot (AudioClip clip) { Console.WriteLine("Sound " + clip.name); }
    public void Stop () { isPlaying = false; }
  }

  public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }
    public void Play (bool withChildren) { isPlaying = true; }
    public void Stop (bool withChildren) { isPlaying = false; }
  }

  public class Material : Object {
    public Vector2 mainTextureOffset;
    public void SetTextureOffset (string propertyName, Vector2 offset) { mainTextureOffset = offset; }
  }

  public class Camera : Component {
    public float fieldOfView = 60f;
  }

  public class AnimationState : Object { }

  public class Animation : Component {
    // The stand-in loads no clips, so it has no states to look up.
    public AnimationState this[string name] { get { return null; } }
    public void Play (string animation) { Console.WriteLine("Animation " + animation); }
  }

  public class ExecuteInEditMode : Attribute { }
  public class HideInInspector : Attribute { }
}
