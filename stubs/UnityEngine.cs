// Stand-in for the Unity engine: the few members of Object, GameObject, Component, Time, UnityEvent
// and UnityAction that the plugin and the example call. Unity is not rebuilt here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public class Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; } = null!;
    }

    public sealed class GameObject(string name) : Object
    {
        private readonly List<Component> _components = new();

        public string name { get; set; } = name;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T? GetComponent<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
    }

    public static class Time
    {
        private static readonly DateTime ProcessStart = Process.GetCurrentProcess().StartTime;

        public static float realtimeSinceStartup => (float)(DateTime.Now - ProcessStart).TotalSeconds;
    }
}

namespace UnityEngine.Events
{
    /// <summary>As in the game's IL2CPP interop, a managed Action converts implicitly.</summary>
    public sealed class UnityAction(Action action)
    {
        public static implicit operator UnityAction(Action action) => new(action);

        public void Invoke() => action();
    }

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener.Invoke();
        }
    }
}
