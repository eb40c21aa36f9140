// A plain stand-in for the Unity engine (not Unity's code): the player loop, input, and components kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class PlayerLoop
{
    public const float frameTime = 0.02f;
    public static List<GameObject> objects = new();
    internal static List<GameObject> destroyed = new();
    internal static List<Coroutine> coroutines = new();
    internal static List<(MonoBehaviour owner, string method, double time)> invokes = new();
    internal static double gameTime;
    static double realTime;
    static HashSet<(BoxCollider, BoxCollider)> touching = new();
    static Dictionary<(Type, string, int), MethodInfo> methods = new();

    internal class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public bool realtime;
        public double time;
    }

    public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

    public static MethodInfo FindMethod(Type type, string name, int arguments)
    {
        if (!methods.TryGetValue((type, name, arguments), out MethodInfo method))
        {
            method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            methods[(type, name, arguments)] = method;
        }
        return method;
    }

    // A message to a script on an active object; an exception is not caught.
    static void Send(MonoBehaviour script, string message, params object[] arguments)
    {
        if (script.gameObject.activeInHierarchy)
        {
            FindMethod(script.GetType(), message, arguments.Length)?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    internal static void Awake(MonoBehaviour script)
    {
        if (!script.awoken && script.gameObject.activeInHierarchy)
        {
            script.awoken = true;
            Send(script, "Awake");
        }
    }

    internal static void Step(Coroutine coroutine)
    {
        if (!coroutine.steps.MoveNext())
        {
            coroutines.Remove(coroutine);
            return;
        }
        object wait = coroutine.steps.Current;
        coroutine.realtime = wait is WaitForSecondsRealtime;
        coroutine.time = wait switch
        {
            WaitForSecondsRealtime real => realTime + real.seconds,
            WaitForSeconds game => gameTime + game.seconds,
            _ => gameTime,
        };
    }

    static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    // One frame of frameTime: Awake and Start of new scripts; when time runs, FixedUpdate, bodies, agents and
    // triggers; then Update, coroutines and Invokes; last, Destroy and a pending scene load.
    public static void Frame()
    {
        realTime += frameTime;
        gameTime += frameTime * Time.timeScale;
        List<MonoBehaviour> scripts = Live<MonoBehaviour>();
        scripts.ForEach(Awake);
        foreach (MonoBehaviour script in scripts.Where(s => !s.started))
        {
            script.started = true;
            Send(script, "Start");
        }
        if (Time.timeScale > 0)
        {
            Time.deltaTime = frameTime;
            scripts.ForEach(s => Send(s, "FixedUpdate"));
            // Bodies move only by their velocity. This stub adds no gravity and no collisions,
            // unlike Unity, where a non-kinematic body falls under gravity by default.
            foreach (Rigidbody body in Live<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * frameTime;
            }
            // Agents walk a straight line to the destination at full speed, with none of the
            // navmesh path or acceleration of Unity's NavMeshAgent.
            foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>())
            {
                Vector3 way = agent.destination - agent.transform.position;
                float reach = agent.speed * frameTime;
                agent.transform.position = way.magnitude <= reach ? agent.destination : agent.transform.position + way.normalized * reach;
            }
            Triggers();
        }
        Time.deltaTime = frameTime * Time.timeScale;
        scripts.ForEach(s => Send(s, "Update"));
        foreach (Coroutine coroutine in coroutines.ToList())
        {
            if (coroutines.Contains(coroutine) && coroutine.time <= (coroutine.realtime ? realTime : gameTime) + 1e-6)
            {
                Step(coroutine);
            }
        }
        foreach (var invoke in invokes.Where(i => i.time <= gameTime + 1e-6).ToList())
        {
            invokes.Remove(invoke);
            Send(invoke.owner, invoke.method);
        }
        foreach (GameObject gone in destroyed)
        {
            gone.transform.parent?.children.Remove(gone.transform);
            foreach (Transform part in gone.GetComponentsInChildren<Transform>())
            {
                objects.Remove(part.gameObject);
                coroutines.RemoveAll(c => c.owner.gameObject == part.gameObject);
            }
        }
        destroyed.Clear();
        Input.pressed.Clear();
        if (SceneManagement.SceneManager.next != null)
        {
            string scene = SceneManagement.SceneManager.next;
            SceneManagement.SceneManager.next = null;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            SceneManagement.SceneManager.loader(scene);
        }
    }

    // Enter for a new overlapping pair of enabled boxes, Stay for a kept one, Exit for a lost one.
    static void Triggers()
    {
        // Every enabled box counts as a trigger here, with no isTrigger flag and no Rigidbody
        // needed, as Unity requires both. The overlap test also ignores rotation.
        List<BoxCollider> boxes = Live<BoxCollider>().Where(b => b.enabled).ToList();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Count; i++)
        {
            for (int j = i + 1; j < boxes.Count; j++)
            {
                Vector3 d = boxes[i].transform.position - boxes[j].transform.position;
                Vector3 reach = boxes[i].size + boxes[j].size;
                if (MathF.Abs(d.x) * 2 < reach.x && MathF.Abs(d.y) * 2 < reach.y && MathF.Abs(d.z) * 2 < reach.z)
                {
                    now.Add((boxes[i], boxes[j]));
                }
            }
        }
        foreach (var pair in now)
        {
            Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
        }
        foreach (var pair in touching.Except(now).ToList())
        {
            Touch(pair, "OnTriggerExit");
        }
        touching = now;
    }

    static void Touch((BoxCollider a, BoxCollider b) pair, string message)
    {
        foreach (MonoBehaviour script in pair.a.gameObject.GetComponents<MonoBehaviour>())
        {
            Send(script, message, pair.b);
        }
        foreach (MonoBehaviour script in pair.b.gameObject.GetComponents<MonoBehaviour>())
        {
            Send(script, message, pair.a);
        }
    }
}

public static class Time
{
    public static float deltaTime;
    public static float timeScale = 1;
}

public enum KeyCode { Escape }

// Set by the host: the axes held, and the buttons and keys pressed in this frame.
public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> pressed = new();

    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
    /// <summary>
    /// GetButton is true only in the frame the host pressed the button, unlike Unity, where it
    /// stays true while the button is held.
    /// </summary>
    public static bool GetButton(string buttonName) => pressed.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;
}

public class Collider : Component
{
    public bool enabled = true;
}

public class BoxCollider : Collider
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Texture : Object { }

public class Material : Object
{
    public Texture mainTexture;

    public override string ToString() => name + " " + mainTexture;
}

public class Renderer : Component
{
    public Material material;
}

public class Animator : Component
{
    Dictionary<string, bool> bools;

    public void SetBool(string name, bool value) => (bools ??= new())[name] = value;

    public bool GetBool(string name) => bools?.GetValueOrDefault(name) ?? false;
}

public class AudioSource : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public record struct Resolution(int width, int height);

public static class Screen
{
    public static Resolution[] resolutions = { new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080) };
    public static Resolution currentResolution = resolutions[2];
    public static bool fullScreen = true;

    public static void SetResolution(int width, int height, bool fullscreen)
    {
        currentResolution = new Resolution(width, height);
        fullScreen = fullscreen;
    }
}

public static class QualitySettings
{
    static int level;

    public static void SetQualityLevel(int index) => level = index;
    public static int GetQualityLevel() => level;
}

public static class PlayerPrefs
{
    static Dictionary<string, float> values = new();

    /// <summary>
    /// Values live only in memory for this process, unlike Unity, which keeps them between runs.
    /// </summary>
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;

    public static int GetInt(string key, int defaultValue = 0) => (int)values.GetValueOrDefault(key, defaultValue);
    public static float GetFloat(string key) => values.GetValueOrDefault(key);
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// Quit only raises quitting and the process keeps running, unlike a Unity player, which exits.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}
