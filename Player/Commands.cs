// The typed commands a person (or a test) plays with: what a finger and a glance at the screen would do.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Commands
    {
        /// <summary>Clicks the active Button, else Toggle, else other IPointerClickHandler on the object named
        /// name (or path A/B). Returns what happened, for the console.</summary>
        public static string Tap(string name)
        {
            var go = Find(name);
            if (go == null)
                return "no active object " + name;
            var clickable = (Component)go.GetComponent<Button>() ?? go.GetComponent<Toggle>();
            if (clickable == null)
                clickable = go.GetComponents<Component>().FirstOrDefault(c => c is IPointerClickHandler);
            if (clickable == null)
                return name + " can't be tapped";
            if (clickable is Selectable selectable && (!selectable.isActiveAndEnabled || !selectable.interactable))
                return name + " is not interactable";
            try
            {
                ((IPointerClickHandler)clickable).OnPointerClick(new PointerEventData(EventSystem.current));
            }
            catch (System.Exception e)
            {
                // As the event system does: the handler's exception is logged and the game goes on.
                Debug.LogException(e);
                return "tapped " + name + " (it threw " + e.GetType().Name + ")";
            }
            return "tapped " + name;
        }

        /// <summary>Fills the active InputField named name with text and ends the edit.</summary>
        public static string Type(string name, string text)
        {
            var go = Find(name);
            var field = go == null ? null : go.GetComponent<InputField>();
            if (field == null || !field.isActiveAndEnabled)
                return "no active input field " + name;
            try
            {
                field.Select();
                field.ActivateInputField();
                field.text = text;
                field.DeactivateInputField();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return "typed into " + name + " (it threw " + e.GetType().Name + ")";
            }
            return "typed into " + name;
        }

        /// <summary>The active object named name, or the path A/B (B under A); NAME#2 is the second such
        /// object in the order the screen lists them.</summary>
        public static GameObject Find(string name)
        {
            int nth = 1, mark = name.LastIndexOf('#');
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), out var n) && n > 0)
            {
                nth = n;
                name = name.Substring(0, mark);
            }
            var path = name.Trim('/').Split('/');
            return UnityHost.AllObjects.ToList().SelectMany(r => r.GetComponentsInChildren<Transform>())
                .Where(t => Matches(t, path)).Skip(nth - 1).Select(t => t.gameObject).FirstOrDefault();
        }

        static bool Matches(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i])
                    return false;
            return true;
        }

        /// <summary>The active objects that show text (and the buttons, toggles and fields one can use),
        /// indented by hierarchy under the objects that hold them.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in UnityHost.AllObjects.ToList())
                Write(root.transform, 0, sb);
            return sb.ToString();
        }

        static bool Write(Transform t, int depth, StringBuilder sb)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy)
                return false;
            var line = Describe(go);
            var children = new StringBuilder();
            // As drawn: left to right, then top to bottom (objects laid out by the hierarchy keep its order).
            var ordered = Enumerable.Range(0, t.childCount).Select(t.GetChild)
                .OrderBy(c => c.localPosition.x).ThenBy(c => -c.localPosition.y).ToList();
            foreach (var child in ordered)
                Write(child, depth + 1, children);
            if (line == null && children.Length == 0)
                return false;
            sb.Append(' ', depth * 2).Append(go.name);
            if (line != null)
                sb.Append(line);
            sb.AppendLine();
            sb.Append(children);
            return true;
        }

        static string Describe(GameObject go)
        {
            var field = go.GetComponent<InputField>();
            if (field != null && field.isActiveAndEnabled)
                return " [input] \"" + field.text + "\"";
            var art = go.GetComponent<Spine.Unity.SkeletonAnimation>();
            // (Art the scene left unset is the engine stand-in's blank, named after the field.)
            if (art != null && art.isActiveAndEnabled && art.skeletonDataAsset != null && art.skeletonDataAsset.name != nameof(art.skeletonDataAsset))
                return " (art " + art.skeletonDataAsset.name + ")";
            var text = go.GetComponent<Text>();
            string shown = text != null && text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text) ? ": " + text.text.Replace("\n", " / ") : null;
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.isActiveAndEnabled && toggle.interactable)
                return " [toggle " + (toggle.isOn ? "on" : "off") + "]" + shown;
            var button = go.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled && button.interactable)
                return " [button]" + shown;
            return shown;
        }
    }
}
