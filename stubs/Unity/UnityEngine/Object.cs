// Stand-in for Unity's API (UnityEngine): objects, the scene's GameObjects and their components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<WeakReference<Object>> m_loaded = new List<WeakReference<Object>>();
        private bool m_destroyed;

        public Object()
        {
            m_loaded.Add(new WeakReference<Object>(this));
        }

        // The objects not yet destroyed nor collected.
        internal static IEnumerable<Object> Loaded
        {
            get
            {
                m_loaded.RemoveAll(r => !r.TryGetTarget(out var obj) || obj.m_destroyed);
                return m_loaded.Select(r => r.TryGetTarget(out var obj) ? obj : null).Where(o => o is not null).ToArray();
            }
        }

        public virtual string name { get; set; } = string.Empty;

        public static void DestroyImmediate(Object obj)
        {
            obj.OnDestroyed();
        }

        /// <summary>
        /// For a Component this copies only the component, which still points at the same
        /// GameObject, while Unity's Instantiate of a component copies its whole GameObject and
        /// returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var clone = (T)original.Clone();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal virtual void OnDestroyed()
        {
            m_destroyed = true;
        }

        internal virtual Object Clone()
        {
            var clone = (Object)MemberwiseClone();
            m_loaded.Add(new WeakReference<Object>(clone));
            return clone;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed;
            bool bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.Loaded.Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Only OnEnable is sent here, while Unity calls Awake and then OnEnable on a new
            // ScriptableObject.
            var instance = new T();
            instance.SendMessage("OnEnable");
            return instance;
        }

        // Unity calls a script's message methods (OnEnable, OnGUI, ...) by name, whatever their access.
        public void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> m_scene = new List<GameObject>();
        private readonly List<Component> m_components = new List<Component>();
        private bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            m_scene.Add(this);
        }

        public Transform transform => (Transform)m_components[0];

        public int layer { get; set; }

        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            // Only a whole name matches here, while Unity also reads a name containing a slash as
            // a path down the hierarchy.
            return m_scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        // A GameObject that belongs to an asset, not to the open scene.
        internal static GameObject CreateAsset(string name)
        {
            var asset = new GameObject(name);
            m_scene.Remove(asset);
            return asset;
        }

        // Opening a scene destroys the objects of the one before.
        internal static void ClearScene()
        {
            foreach (var obj in m_scene.ToArray())
            {
                DestroyImmediate(obj);
            }
        }

        public void SetActive(bool value)
        {
            m_active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components on inactive GameObjects are included here, while Unity's
        /// GetComponentsInChildren with no argument leaves them out, and so does its
        /// GetComponentInChildren.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            return m_components.OfType<T>()
                .Concat(transform.Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.OnDestroyed();
            }

            transform.parent = null;
            m_components.ForEach(c => c.OnDestroyed());
            m_scene.Remove(this);
            base.OnDestroyed();
        }

        internal override Object Clone()
        {
            return Copy(null);
        }

        private GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { layer = layer, m_active = m_active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;

            foreach (var component in m_components.Skip(1))
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.m_components.Add(clone);
            }

            foreach (var child in transform.Children)
            {
                child.gameObject.Copy(copy.transform);
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }
    }

    public class Behaviour : Component
    {
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;

        internal IReadOnlyList<Transform> Children => m_children;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        // As in the engine, a new parent keeps the world position and rotation.
        public Transform parent
        {
            get => m_parent;
            // The local scale is left as it was, so the world scale can change, while Unity also
            // adjusts the local scale to keep the world scale.
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => m_parent == null ? localPosition
                : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition);
            set => localPosition = m_parent == null ? value
                : Vector3.Scale(Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), m_parent.lossyScale.Reciprocal());
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            rotation = relativeTo == Space.World
                ? Quaternion.AngleAxis(angle, axis) * rotation
                : rotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.magnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToList().GetEnumerator();
        }
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; }

        public int cullingMask { get; set; } = -1;

        public float fieldOfView { get; set; } = 60f;

        public DepthTextureMode depthTextureMode { get; set; }

        public RenderTexture targetTexture { get; set; }

        // The blank renderer: no geometry is drawn, the target is cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null)
            {
                Array.Fill(targetTexture.pixels, backgroundColor);
            }
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public class Light : Behaviour
    {
    }

    public class Mesh : Object
    {
        public int[] triangles { get; set; } = new int[0];
    }

    public class Shader : Object
    {
        // No shader is compiled here, so none is found.
        public static Shader Find(string name)
        {
            return null;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value)
        {
            m_textures[name] = value;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];

        public Material sharedMaterial
        {
            get => sharedMaterials.FirstOrDefault();
            set => sharedMaterials = new[] { value };
        }

        public Material material
        {
            set => sharedMaterial = value;
        }

        public Bounds bounds { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }

        public string name { get; internal set; }
    }

    public enum WrapMode
    {
        Default = 0
    }

    public class Animation : Behaviour, IEnumerable
    {
        // Replaced, never changed in place: a copy made by Instantiate and a running foreach keep theirs.
        private AnimationState[] m_states = new AnimationState[0];

        public AnimationClip clip { get; set; }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states = m_states.Where(s => s.name != newName)
                .Append(new AnimationState { clip = clip, name = newName }).ToArray();
        }

        public void RemoveClip(AnimationClip clip)
        {
            m_states = m_states.Where(s => s.clip != clip).ToArray();
        }

        public bool Play(string animation)
        {
            // Nothing is played here: the result only says whether a state of that name was added,
            // and clip is left as it was, while Unity's Play also starts the animation.
            return m_states.Any(s => s.name == animation);
        }

        public IEnumerator GetEnumerator()
        {
            return m_states.GetEnumerator();
        }
    }
}

namespace UnityEngine.Rendering
{
    // src/ names this namespace for no type of its own; a namespace exists only through a type.
    internal static class NamespaceAnchor
    {
    }
}
