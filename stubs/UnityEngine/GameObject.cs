// Stand-in for Unity's GameObject: components, active state, tags, finders, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfState = true;
        /// <summary>A prefab loaded from Resources: it is no scene object and gets no messages.</summary>
        internal bool isAsset;
        internal bool keptOnLoad;
        private Transform cachedTransform;

        /// <summary>
        /// Any string can be set as the tag here, while Unity's tag property throws when it is set
        /// to a tag the project does not define.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted here, while Unity's layer property takes only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            cachedTransform = new Transform();
            cachedTransform.owner = this;
            components.Add(cachedTransform);
            if (!asset)
            {
                EngineLoop.Register(this);
            }
        }

        public Transform transform
        {
            get { return cachedTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfState; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfState)
                {
                    return false;
                }
                Transform parent = cachedTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfState == value)
            {
                return;
            }
            activeSelfState = value;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type type = TypeFinder.Find(className);
            if (type == null)
            {
                Debug.LogError("AddComponent: no script named " + className);
                return null;
            }
            return AddComponent(type);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (Type required in RequiredTypes(componentType))
            {
                if (required != componentType && GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            // This stub creates and appends whatever type it is given, unlike Unity, which refuses
            // a second Transform or a second component of a type marked DisallowMultipleComponent,
            // logs an error and returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillSerializedDefaults(c);
            c.owner = this;
            components.Add(c);
            if (!isAsset)
            {
                EngineLoop.RefreshComponent(c);
            }
            return c;
        }

        private static IEnumerable<Type> RequiredTypes(Type type)
        {
            return type.GetCustomAttributesData()
                .Where(a => a.AttributeType == typeof(RequireComponent))
                .SelectMany(a => a.ConstructorArguments)
                .Select(arg => arg.Value as Type)
                .Where(t => t != null);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (c && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            Type t = TypeFinder.Find(type);
            return t == null ? null : GetComponent(t);
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => c && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectInChildren(child.gameObject, type, includeInactive, found);
            }
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method on every MonoBehaviour of this active object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messenger.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value)
        {
            BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in AllInTree(transform))
            {
                if (t.gameObject.activeInHierarchy)
                {
                    received |= Messenger.Send(t.gameObject, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        internal static List<Transform> AllInTree(Transform root)
        {
            List<Transform> all = new List<Transform> { root };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].children);
            }
            return all;
        }

        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform found = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and so null from
            // FindGameObjectWithTag and FindWithTag, unlike Unity, which throws a UnityException.
            return EngineLoop.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        // Unity 4 shortcuts.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }
}
