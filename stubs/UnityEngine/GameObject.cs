// Stand-in for Unity's UnityEngine.GameObject (the engine can't be had here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's layer setter accepts only 0 to 31; this stub's layer is a plain stored int that
    /// takes any value.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>A new object in the scene being built (or the active one), with a RectTransform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            // Every object made here gets a RectTransform as its first component, which transform
            // then returns; Unity gives a plain Transform unless a RectTransform is asked for.
            var t = new RectTransform();
            t.m_GameObject = this;
            m_Components.Add(t);
        }

        public Transform transform => (Transform)m_Components[0];

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_Scene == null || m_Scene.isAsset)
                    return false;
                for (var t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) =>
            Engine.ComponentsInChildren(this, typeof(T), includeInactive).Cast<T>().FirstOrDefault();

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.ComponentsInChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();

        public static GameObject Find(string name) => Engine.Find(name);
    }
}
