// A listener set in the inspector (a persistent call) on a Button or Toggle: the target and the method's
// name are serialized with the object, so a copy made by Instantiate calls its own copy of the target (or
// the same scene object), as Unity's persistent calls do. The engine stand-in's events keep only listeners
// added at run time, which copies don't get.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class PersistentCall : MonoBehaviour, ISerializationCallbackReceiver
    {
        public Component Target;

        public string Method;

        /// <summary>Adds the persistent call of target's method to go's Button (or Toggle, whose method may
        /// take the new value).</summary>
        public static void Add(GameObject go, Component target, string method)
        {
            var call = go.AddComponent<PersistentCall>();
            call.Target = target;
            call.Method = method;
            if (go.GetComponent<Toggle>() == null)
                Build.Get<Button>(go);
            call.Listen();
        }

        /// <summary>A copy listens as soon as it is made, active or not, as Unity's serialized calls do.</summary>
        public void OnAfterDeserialize() => Listen();

        public void OnBeforeSerialize()
        {
        }

        void Listen()
        {
            var button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(Invoke);
            var toggle = GetComponent<Toggle>();
            if (toggle != null)
                toggle.onValueChanged.AddListener(Invoke);
        }

        void Invoke() => Invoke(true);

        void Invoke(bool value)
        {
            var method = Target.GetType().GetMethod(Method, new[] { typeof(bool) }) ?? Target.GetType().GetMethod(Method, Type.EmptyTypes);
            if (method == null)
                Debug.LogError(Target.GetType().Name + " has no method " + Method);
            else
                method.Invoke(Target, method.GetParameters().Length == 1 ? new object[] { value } : null);
        }
    }
}
