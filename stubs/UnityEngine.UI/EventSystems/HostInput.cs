// Stands in for Unity's input module and renderer: the host's pointer presses on UI nodes, and the text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class HostInput
    {
        static GameObject _pressed;

        public static bool Down(string path)
        {
            var go = Find(path);
            if (go == null)
                return false;
            _pressed = go;
            HostLoop.SetPointer(true);
            Send<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
            return true;
        }

        public static void Down()
        {
            _pressed = null;
            HostLoop.SetPointer(true);
        }

        public static void Up()
        {
            _pressed = null;
            HostLoop.SetPointer(false);
        }

        public static bool Click(string path)
        {
            if (!Down(path))
                return false;
            var go = _pressed;
            Up();
            if (go != null && go.activeInHierarchy)
                Send<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
            return true;
        }

        static IEnumerable<Transform> Roots()
        {
            return SceneManager.GetActiveScene().GetRootGameObjects().Select(go => go.transform);
        }

        static GameObject Find(string path)
        {
            int i = path.IndexOf('/');
            string head = i < 0 ? path : path.Substring(0, i), rest = i < 0 ? null : path.Substring(i + 1);
            string name = Step(head, out int n);
            foreach (var root in n > 0 ? Shown().Where(t => t.name == name).Skip(n - 1).Take(1) : Roots())
            {
                var found = n > 0 ? Walk(root, rest) : Search(root, head, rest);
                if (found != null)
                    return found;
            }
            Debug.Log("[Input] not found: " + path);
            return null;
        }

        static GameObject Search(Transform t, string head, string rest)
        {
            if (!t.gameObject.activeInHierarchy)
                return null;
            if (t.name == head)
            {
                var node = Walk(t, rest);
                if (node != null)
                    return node;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Search(t.GetChild(i), head, rest);
                if (found != null)
                    return found;
            }
            return null;
        }

        // A step NAME#N takes the N-th visible node of that name, counted from 1 in the screen's order.
        static string Step(string step, out int n)
        {
            int i = step.LastIndexOf('#');
            if (i < 0 || !int.TryParse(step.Substring(i + 1), out n) || n < 1)
            {
                n = 0;
                return step;
            }
            return step.Substring(0, i);
        }

        static GameObject Walk(Transform t, string rest)
        {
            foreach (var step in (rest ?? "").Split('/'))
            {
                string name = Step(step, out int n);
                t = n > 0 ? Children(t).Where(c => c.name == name).ElementAtOrDefault(n - 1) : t.Find(step);
                if (t == null)
                    return null;
            }
            return t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeInHierarchy && !OwnCanvas(child, true))
                    yield return child;
            }
        }

        // The active nodes in the order the screen prints them.
        static IEnumerable<Transform> Shown()
        {
            return Canvases().SelectMany(c => Tree(c.transform));
        }

        static IEnumerable<Transform> Tree(Transform t)
        {
            return new[] { t }.Concat(Children(t).SelectMany(Tree));
        }

        static IEnumerable<Canvas> Canvases()
        {
            var canvases = new List<Canvas>();
            foreach (var root in Roots())
                Collect(root, canvases, false);
            return canvases.OrderBy(c => c.sortingOrder);
        }

        static bool Live(Component c)
        {
            var b = c as Behaviour;
            return c != null && (b == null || (b.enabled && b.gameObject.activeInHierarchy));
        }

        // Like Unity's event system: the nearest node from the target up that handles the event gets it.
        static void Send<T>(GameObject go, Action<T, PointerEventData> deliver) where T : class, IEventSystemHandler
        {
            var data = new PointerEventData();
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<Component>().Where(c => c is T && Live(c)).ToList();
                if (handlers.Count == 0)
                    continue;
                foreach (var h in handlers)
                {
                    if (!Live(h))
                        continue;
                    try { deliver(h as T, data); }
                    catch (Exception e) { Debug.LogError(e.ToString()); }
                }
                return;
            }
        }

        public static string Screen()
        {
            var sb = new StringBuilder("=== screen ===\n");
            foreach (var canvas in Canvases())
                Print(canvas.transform, 0, sb);
            return sb.Append("=== end ===").ToString();
        }

        static bool OwnCanvas(Transform t, bool inCanvas)
        {
            var c = t.GetComponent<Canvas>();
            return c != null && c.enabled && (!inCanvas || c.overrideSorting);
        }

        static void Collect(Transform t, List<Canvas> list, bool inCanvas)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (OwnCanvas(t, inCanvas))
                list.Add(t.GetComponent<Canvas>());
            inCanvas |= t.GetComponent<Canvas>() != null;
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), list, inCanvas);
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            var button = t.GetComponent<Button>();
            if (button != null)
                sb.Append(button.IsInteractable() ? " [button]" : " [button(disabled)]");
            var slider = t.GetComponent<Slider>();
            if (slider != null && slider.enabled)
                sb.Append(" [slider=").Append(Num(slider.value)).Append(']');
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled)
                sb.Append(" [text=\"").Append((text.text ?? "").Replace("\r", "").Replace("\n", "\\n")).Append("\"]");
            var image = t.GetComponent<Image>();
            if (image != null && image.enabled)
                sb.Append(" [image=").Append(image.sprite != null ? image.sprite.name : "none").Append(']');
            sb.Append('\n');
            foreach (var child in Children(t))
                Print(child, depth + 1, sb);
        }

        static string Num(float v)
        {
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
