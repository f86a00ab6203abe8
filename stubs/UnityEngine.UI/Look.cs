// Stand-in for the screen (the renderer's plain form): the active objects as text lines, and finding an object by such a line's path.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;

namespace UnityEngine.UI
{
    public static class Look
    {
        // One line per active object, depth first: its path, then "text", [sprite] and interactable=false where so.
        public static string Screen()
        {
            var lines = new StringBuilder();
            Write(EngineHost.Roots.Select(go => go.transform), "", lines);
            return lines.ToString();
        }

        // The active object at a path as Screen prints it, or null.
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = EngineHost.Roots.Select(go => go.transform);
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                found = Named(level).FirstOrDefault(n => n.name == part).t;
                if (found == null)
                    return null;
                level = found.Cast<Transform>();
            }
            return found == null ? null : found.gameObject;
        }

        static void Write(IEnumerable<Transform> level, string prefix, StringBuilder lines)
        {
            foreach ((string name, Transform t) in Named(level))
            {
                lines.Append(prefix).Append(name).Append(Describe(t)).Append('\n');
                Write(t.Cast<Transform>(), prefix + name + "/", lines);
            }
        }

        // Active objects with their names; siblings sharing a name are Name, Name[1], Name[2]...
        static IEnumerable<(string name, Transform t)> Named(IEnumerable<Transform> level)
        {
            var seen = new Dictionary<string, int>();
            foreach (Transform t in level)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                seen.TryGetValue(t.name, out int count);
                seen[t.name] = count + 1;
                yield return (count == 0 ? t.name : t.name + "[" + count + "]", t);
            }
        }

        static string Describe(Transform t)
        {
            var text = new StringBuilder();
            string shown = t.GetComponent<Text>() is Text label && label.enabled ? label.text
                : t.GetComponent<TMP_Text>() is TMP_Text tmp && tmp.enabled ? tmp.text : null;
            if (!string.IsNullOrEmpty(shown))
                text.Append(" \"").Append(shown.Replace("\n", "\\n")).Append('"');
            if (t.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
                text.Append(" [").Append(image.sprite.name).Append(']');
            if (t.GetComponent<Selectable>() is Selectable selectable && (!selectable.enabled || !selectable.IsInteractable()))
                text.Append(" interactable=false");
            return text.ToString();
        }
    }
}
