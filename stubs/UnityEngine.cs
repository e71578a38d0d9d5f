// Stand-in for the Unity engine: scene objects, components, the frame loop, messages by name and
// coroutines. The renderer, audio, navigation and input devices are not here: their calls are
// kept, printed or recorded, and nothing is drawn, heard or moved by them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }
    public override string ToString() => name;
}

public class GameObject : Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    bool shown = true;
    public Transform transform;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public bool active {
        get => shown;
        set {
            // Printing each change while playing is this stub's own; Unity's setter prints
            // nothing.
            if (shown != value && Application.isPlaying) Console.WriteLine(name + (value ? " active" : " inactive"));
            shown = value;
        }
    }

    public void SetActiveRecursively(bool state) {
        active = state;
        foreach (var child in transform.children) child.gameObject.SetActiveRecursively(state);
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    /// <summary>
    /// A message no behaviour takes is dropped silently here; Unity's SendMessage logs an error for
    /// it by default.
    /// </summary>
    public void SendMessage(string method, object arg = null) {
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Send(method, arg);
    }

    /// <summary>
    /// Finds inactive objects too, unlike Unity's GameObject.Find, which returns only active ones.
    /// </summary>
    public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public Animation animation => GetComponent<Animation>();
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    Transform up;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Vector3 position {
        get => up == null ? localPosition : up.position + up.rotation * localPosition;
        set => localPosition = up == null ? value : up.rotation.inverse * (value - up.position);
    }

    public Quaternion rotation {
        get => up == null ? localRotation : up.rotation * localRotation;
        set => localRotation = up == null ? value : up.rotation.inverse * value;
    }

    // Keeps the world pose, as Unity does; the parent's scale is not carried.
    public Transform parent {
        get => up;
        set {
            Vector3 p = position;
            Quaternion r = rotation;
            up?.children.Remove(this);
            up = value;
            up?.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public Vector3 forward => rotation * Vector3.forward;
    public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z);
    public void LookAt(Vector3 point) => LookAt(point, Vector3.up);
    public void LookAt(Vector3 point, Vector3 worldUp) => rotation = Quaternion.LookRotation(point - position, worldUp);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    readonly Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

    MethodInfo Method(string name) =>
        GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

    // Messages reach private methods by name; surplus arguments are dropped.
    internal void Send(string name, params object[] args) {
        var m = Method(name);
        m?.Invoke(this, args.Take(m.GetParameters().Length).ToArray());
    }

    public void StartCoroutine(string name) => Step((IEnumerator)Method(name).Invoke(this, null));
    public void StopAllCoroutines() => routines.Clear();

    void Step(IEnumerator routine) {
        if (routine.MoveNext()) routines[routine] = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        else routines.Remove(routine);
    }

    internal void Resume() {
        foreach (var r in routines.Where(r => r.Value < Time.time).ToList()) Step(r.Key);
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class RequireComponent : Attribute
{
    public RequireComponent(Type type) { }
}

public class ExecuteInEditMode : Attribute { }

// The loop: one call is one frame of the given length with the given keys down.
public static class Engine
{
    public static void Reset() {
        GameObject.all.Clear();
        Time.time = 0;
        Application.isPlaying = false;
        Application.quit = false;
    }

    public static void Frame(float length, params KeyCode[] keys) {
        Application.isPlaying = true;
        Time.deltaTime = length;
        Time.time += length;
        Input.down = keys;
        foreach (var b in Live().Where(b => !b.started)) {
            b.started = true;
            b.Send("Start");
        }
        Each("Update");
        foreach (var b in Live()) b.Resume();
        Each("LateUpdate");
        foreach (var b in Live().Where(b => b.GetComponent<Camera>() != null))
            b.Send("OnRenderImage", new RenderTexture(), new RenderTexture());
        Event.current = new Event { type = EventType.Repaint };
        Graphics.drawn.Clear();
        Each("OnGUI");
        Input.down = new KeyCode[0];
    }

    static List<MonoBehaviour> Live() =>
        GameObject.all.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

    static void Each(string message) {
        foreach (var b in Live()) b.Send(message);
    }
}

public static class Time
{
    public static float time, deltaTime;
}

public enum KeyCode { B, L, R, Escape }

public static class Input
{
    internal static KeyCode[] down = new KeyCode[0];
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class Application
{
    internal static bool quit;
    /// <summary>
    /// Always true here; Unity gives true only inside the Editor.
    /// </summary>
    public static bool isEditor => true;
    public static bool isPlaying;
    public static void Quit() {
        quit = true;
        Console.WriteLine("quit");
    }
}

public static class Screen
{
    public static int width = 800, height = 600;
    public static bool showCursor = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum EventType { Repaint }

public class Event
{
    public static Event current;
    public EventType type;
}

// The renderer's part: what is drawn is recorded, nothing is rendered.
public static class Graphics
{
    public static List<Rect> drawn = new List<Rect>();
    public static void DrawTexture(Rect rect, Texture texture, Material material = null) => drawn.Add(rect);
    /// <summary>
    /// An empty body: Unity's Blit copies source into destination.
    /// </summary>
    public static void Blit(RenderTexture source, RenderTexture destination) { }
}

public class Collider : Component { }

public class Camera : Component
{
    public float fov = 60, nearClipPlane = 0.3f;
    public float aspect => (float)Screen.width / Screen.height;
    public static Camera mainCamera =>
        GameObject.all.Where(g => g.active).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public float volume = 1, pitch = 1;
    /// <summary>
    /// Prints the clip's name; Unity plays the clip and prints nothing.
    /// </summary>
    public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
}

public class GUIText : Component
{
    string shown;
    public string text {
        get => shown;
        set {
            shown = value;
            // Printing the text is the stub's own; Unity shows it on screen.
            Console.WriteLine((name + ": " + Regex.Replace(value, @"\s+", " ").Trim()).TrimEnd());
        }
    }
}

public enum WrapMode { Default, PingPong }

public class AnimationClip : Object
{
    public WrapMode wrapMode;
}

public class Animation : Component
{
    readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
    public string playing;
    public void AddClip(AnimationClip clip, string name) => clips[name] = clip;
    public AnimationClip GetClip(string name) => clips.GetValueOrDefault(name);
    /// <summary>
    /// Records any name, even one with no such clip; Unity's Play returns false then and plays
    /// nothing.
    /// </summary>
    public void Play(string name) => playing = name;
}

// Navigation is the engine's: the agent keeps its destination and moves nothing.
public class NavMeshAgent : Component
{
    public float baseOffset;
    public Vector3 destination;
    public void SetDestination(Vector3 target) => destination = target;
}

public class Texture : Object { }
public class Texture2D : Texture { }
public class RenderTexture : Texture { }
public class Shader : Object { }

public class Material : Object
{
    public Shader shader;
    public Color color;
}

public class LightmapData
{
    public Texture2D lightmapFar, lightmapNear;
}

public static class LightmapSettings
{
    public static LightmapData[] lightmaps;
}
