// Small helpers the scene and prefab builders use to lay out objects, as the Unity editor would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static class Build
    {
        /// <summary>A new object under parent (a root when null), inactive when asked.</summary>
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        /// <summary>A new object named name under parent holding a T.</summary>
        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
            Go(name, parent, active).AddComponent<T>();

        /// <summary>The object's T, added when it has none.</summary>
        public static T Get<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        /// <summary>The descendant named name (or the object itself), created under owner when there is none.</summary>
        public static GameObject Child(Component owner, string name)
        {
            var found = owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name);
            return found != null ? found.gameObject : Go(name, owner.transform);
        }

        /// <summary>The button an inspector would wire: the object's Button (added when missing) calling onClick.</summary>
        public static Button Click(GameObject go, UnityAction onClick)
        {
            var button = Get<Button>(go);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>Click on the descendant of owner named name (created when missing).</summary>
        public static Button Click(Component owner, string name, UnityAction onClick) => Click(Child(owner, name), onClick);

        /// <summary>A Text child showing text, as a label drawn on a button or panel.</summary>
        public static Text Label(Transform parent, string name, string text)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>Spine art: a SkeletonAnimation drawn by its MeshRenderer, named after its data asset.</summary>
        public static Spine.Unity.SkeletonAnimation Art(string name, Transform parent, string asset = null)
        {
            var art = Add<Spine.Unity.SkeletonAnimation>(name, parent);
            art.gameObject.AddComponent<MeshRenderer>();
            if (asset != null)
            {
                art.skeletonDataAsset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
                art.skeletonDataAsset.name = asset;
            }
            return art;
        }

        /// <summary>Calls an inspector handler by name on a component whose type may not be there yet.</summary>
        public static UnityAction Call(Component target, string method) => () =>
        {
            var m = target.GetType().GetMethod(method, Type.EmptyTypes);
            if (m == null)
                Debug.LogError(target.GetType().Name + " has no handler " + method);
            else
                m.Invoke(target, null);
        };
    }
}
