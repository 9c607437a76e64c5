// The typed commands a person (or a test) plays with: what a finger and a glance at the screen would do.
using System.Collections.Generic;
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
            var cover = Cover(go);
            if (cover != null)
                return name + " is covered by " + cover.name;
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

        /// <summary>The image a finger on go would touch first (null when none): an active image taking rays that
        /// lies over go. A root's image spans the screen, as does one stretched over a parent that spans it; one
        /// stretched over another parent spans that parent. It lies over what it spans but its own children, what
        /// a later branch of their nearest common parent holds (drawn after it) and what a canvas of a higher sorting
        /// order draws.</summary>
        public static Graphic Cover(GameObject go) => UnityHost.AllObjects.ToList().SelectMany(r => r.GetComponentsInChildren<Graphic>())
            .FirstOrDefault(g => g.isActiveAndEnabled && g.raycastTarget && (g.transform.parent == null || Stretched(g.transform)) && Covers(g.transform, go.transform));

        static bool Stretched(Transform t) => ((RectTransform)t).anchorMin == Vector2.zero && ((RectTransform)t).anchorMax == Vector2.one;

        static bool Covers(Transform cover, Transform t)
        {
            var place = cover;
            while (place.parent != null && Stretched(place))
                place = place.parent;
            if (t.IsChildOf(cover) || place.parent != null && !t.IsChildOf(place))
                return false;
            if (Sorting(t) != Sorting(cover))
                return Sorting(t) < Sorting(cover);
            // As a canvas draws: where the two branches meet, the later one lies over the earlier (and a child over
            // its parent).
            for (var branch = cover; branch.parent != null; branch = branch.parent)
                for (var mine = t; mine.parent != null; mine = mine.parent)
                    if (mine.parent == branch.parent)
                        return mine.GetSiblingIndex() <= branch.GetSiblingIndex();
            return true;
        }

        static int Sorting(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() is Canvas canvas)
                    return canvas.sortingOrder;
            return 0;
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
        /// object in the order the screen lists them (those it lists come first).</summary>
        public static GameObject Find(string name)
        {
            int nth = 1, mark = name.LastIndexOf('#');
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), out var n) && n > 0)
            {
                nth = n;
                name = name.Substring(0, mark);
            }
            var path = name.Trim('/').Split('/');
            return UnityHost.AllObjects.ToList().SelectMany(r => Drawn(r.transform)).Where(t => Matches(t, path))
                .OrderBy(t => Write(t, 0, new StringBuilder()) ? 0 : 1).Skip(nth - 1).Select(t => t.gameObject).FirstOrDefault();
        }

        /// <summary>The active object and the active ones under it, in the order the screen lists them.</summary>
        static IEnumerable<Transform> Drawn(Transform t) =>
            t.gameObject.activeSelf ? new[] { t }.Concat(Ordered(t).SelectMany(Drawn)) : Enumerable.Empty<Transform>();

        // As drawn: left to right, then top to bottom (objects laid out by the hierarchy keep its order).
        static IEnumerable<Transform> Ordered(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild)
            .OrderBy(c => c.localPosition.x).ThenBy(c => -c.localPosition.y);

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
            foreach (var child in Ordered(t).ToList())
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
            // An image the code tints (as the banner's circle of the page in view) shows its tint.
            var image = go.GetComponent<Image>();
            if (shown == null && image != null && image.isActiveAndEnabled && image.color != Color.white)
            {
                Color32 tint = image.color;
                return string.Format(" (tint #{0:X2}{1:X2}{2:X2}{3:X2})", tint.r, tint.g, tint.b, tint.a);
            }
            return shown;
        }
    }
}
