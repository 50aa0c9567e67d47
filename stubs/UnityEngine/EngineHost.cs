// Not part of Unity's API: the host's plain entry that plays the engine's part outside Unity — one frame at a
// time, and a text "screen" of what is shown.
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        // One frame: Start for behaviours not yet started, Update for enabled ones on active objects, then the coroutines.
        public static void Step()
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject obj in GameObject.All.ToArray())
            {
                if (!obj.activeInHierarchy)
                    continue;
                foreach (Component comp in obj._components.ToArray())
                {
                    var behaviour = comp as MonoBehaviour;
                    if (behaviour != null && behaviour.enabled)
                        behaviours.Add(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour._started && behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                {
                    behaviour._started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                    behaviour.Call("Update");
            }
            Time._now += Time.deltaTime;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                foreach (Coroutine coroutine in behaviour._coroutines.ToArray())
                {
                    if (behaviour._coroutines.Contains(coroutine) && !coroutine.Advance())
                        behaviour._coroutines.Remove(coroutine);
                }
            }
        }

        // Each active object's path, with the text of its Text components.
        public static string Screen()
        {
            var builder = new StringBuilder();
            foreach (GameObject obj in GameObject.All)
            {
                if (obj.transform.parent == null && obj.activeSelf)
                    Write(obj, obj.name, builder);
            }
            return builder.ToString();
        }

        private static void Write(GameObject obj, string path, StringBuilder builder)
        {
            builder.Append(path);
            foreach (Component comp in obj._components)
            {
                var text = comp as Text;
                if (text != null && text.text.Length > 0)
                    builder.Append(" : ").Append(text.text);
            }
            builder.AppendLine();
            foreach (Transform child in obj.transform)
            {
                if (child.gameObject.activeSelf)
                    Write(child.gameObject, path + "/" + child.name, builder);
            }
        }

        // Forgets every object (each then counts as destroyed), so that a new scene can be laid out in the same process.
        public static void Reset()
        {
            foreach (GameObject obj in GameObject.All)
                obj._destroyed = true;
            GameObject.All.Clear();
            Time._now = 0;
        }
    }
}
