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
            foreach (var root in Roots())
            {
                var found = Search(root, head, rest);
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
                var node = rest == null ? t : t.Find(rest);
                if (node != null && node.gameObject.activeInHierarchy)
                    return node.gameObject;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Search(t.GetChild(i), head, rest);
                if (found != null)
                    return found;
            }
            return null;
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
            var canvases = new List<Canvas>();
            foreach (var root in Roots())
                Collect(root, canvases, false);
            var sb = new StringBuilder("=== screen ===\n");
            foreach (var canvas in canvases.OrderBy(c => c.sortingOrder))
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
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeInHierarchy && !OwnCanvas(child, true))
                    Print(child, depth + 1, sb);
            }
        }

        static string Num(float v)
        {
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
