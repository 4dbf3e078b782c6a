// Stand-in for UnityEngine, the game engine: not the engine, only the members QuickItem and its host use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        // A vector of almost no length becomes zero.
        public void Normalize()
        {
            float length = Distance(this, default);
            this = length > 1e-5f ? this * (1f / length) : default;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Here this is the all-zero quaternion, whereas Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => default;
    }

    // Menu colours; the stand-in's menu draws none.
    public struct Color
    {
        public static readonly Color cyan, white, green, red, yellow;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class Component
    {
        public GameObject gameObject;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 forward;
        /// <summary>
        /// These are plain fields, so setting parent moves nothing and forward is independent of
        /// rotation, unlike Unity, where both follow the transform hierarchy.
        /// </summary>
        public Transform parent;
    }

    public class GameObject
    {
        private readonly List<Component> _components = new List<Component>();
        public readonly Transform transform;

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component component in t.gameObject._components)
                    if (component is T found)
                        return found;
            return null;
        }
    }
}
