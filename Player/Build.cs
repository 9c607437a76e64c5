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

        /// <summary>The component's object stretched over its parent (the screen, for a root or a parent stretched up to one).</summary>
        public static T Stretch<T>(T component) where T : Component
        {
            var t = (RectTransform)component.transform;
            t.anchorMin = Vector2.zero;
            t.anchorMax = Vector2.one;
            return component;
        }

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

        /// <summary>Sets a serialized private field, as the inspector does.</summary>
        public static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .SetValue(target, value);

        /// <summary>Sets a serialized list field to those items (for scripts whose class the build may lack).</summary>
        public static void SetList(object target, string field, System.Collections.Generic.IEnumerable<Component> items)
        {
            var info = target.GetType().GetField(field);
            var list = (System.Collections.IList)Activator.CreateInstance(info.FieldType);
            foreach (var item in items)
                list.Add(item);
            info.SetValue(target, list);
        }

        /// <summary>Adds the script of that class name (null when the build has no such class).</summary>
        public static Component AddNamed(GameObject go, string typeName)
        {
            var type = typeof(Assets.Scripts.Controllers.GameController).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
            return type == null ? null : go.AddComponent(type);
        }
    }
}
