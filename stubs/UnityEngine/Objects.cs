// A plain stand-in for the Unity engine (not Unity's code): objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public override string ToString() => name ?? GetType().Name;

    /// <summary>
    /// Only a GameObject can be destroyed here; a component throws InvalidCastException, while
    /// Unity's Destroy also takes components.
    /// </summary>
    public static void Destroy(Object obj) => PlayerLoop.destroyed.Add((GameObject)obj);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);

    // Copies the hierarchy; references to objects inside it point at the copy's, then Awake runs.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var copies = new Dictionary<Object, Object>();
        GameObject copy = Copy(original, parent, copies);
        copy.name = original.name + "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Object Map(Object obj) => obj != null && copies.TryGetValue(obj, out Object found) ? found : obj;
        foreach (Component component in copies.Values.OfType<Component>())
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(component);
                if (value is Object[] array)
                {
                    var mapped = (Object[])array.Clone();
                    for (int i = 0; i < mapped.Length; i++)
                    {
                        mapped[i] = Map(mapped[i]);
                    }
                    field.SetValue(component, mapped);
                }
                else if (value is Object single)
                {
                    field.SetValue(component, Map(single));
                }
            }
        }
        foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>().ToList())
        {
            PlayerLoop.Awake(script);
        }
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.SetActive(original.activeSelf);
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        copy.transform.SetParent(parent);
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        foreach (Component component in original.components.Where(c => c != original.transform))
        {
            // MemberwiseClone copies every field, private ones too, and a copied List is shared
            // with the original. Unity's Instantiate instead copies only serialized fields.
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            copies[component] = clone;
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copy.transform, copies);
        }
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        PlayerLoop.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// SetActive only sets the flag here. No OnEnable or OnDisable is sent and Awake waits for the
    /// next frame, whereas Unity runs them at once.
    /// </summary>
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake waits for the next frame here, unlike Unity, which runs it at once on an active
        // object.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    /// <summary>
    /// A tag that is not defined gives null here, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string ToString() => name ?? gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;

    public T GetComponentInParent<T>() where T : class
    {
        return GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    internal List<Transform> children = new();

    public Transform parent { get; private set; }
    public int childCount => children.Count;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Transform GetChild(int index) => children[index];

    // Keeps the world position and rotation, as Unity's SetParent does.
    public void SetParent(Transform newParent)
    {
        Vector3 oldPosition = position;
        Quaternion oldRotation = rotation;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        position = oldPosition;
        rotation = oldRotation;
    }

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
}

public class MonoBehaviour : Component
{
    internal bool awoken;
    internal bool started;

    public static void print(object message) => Console.WriteLine(message);

    /// <summary>
    /// This returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        var coroutine = new PlayerLoop.Coroutine { owner = this, steps = routine };
        PlayerLoop.coroutines.Add(coroutine);
        PlayerLoop.Step(coroutine);
    }

    public void StopAllCoroutines() => PlayerLoop.coroutines.RemoveAll(c => c.owner == this);

    public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((this, methodName, PlayerLoop.gameTime + time));
}

public record WaitForSeconds(float seconds);
public record WaitForSecondsRealtime(float seconds);
