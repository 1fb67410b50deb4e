// Engine stand-in: the host side of the UI. Not part of the engine's own API: tests press the game's UI
// controls through it as a player would, and the events reach the handlers the way the event system
// would deliver them (or do not, when the control cannot be reached).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>A tap on the object: pointer down, up and click. False when a tap cannot reach it.</summary>
        public static bool Tap(GameObject go, PointerEventData data = null)
        {
            if (!Reachable(go)) return false;
            if (data == null) data = new PointerEventData(null);
            Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        /// <summary>A tap on a button or toggle; it acts only when it is active and interactable.</summary>
        public static bool Click(Selectable control) { return Tap(control.gameObject); }

        public static bool PointerDown(GameObject go, PointerEventData data = null)
        {
            return Reachable(go) && Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data ?? new PointerEventData(null)));
        }

        public static bool PointerUp(GameObject go, PointerEventData data = null)
        {
            return Reachable(go) && Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data ?? new PointerEventData(null)));
        }


        /// <summary>Pointer rays reach only active objects whose canvases are enabled and whose canvas
        /// groups let rays through.</summary>
        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return false;
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }

        /// <summary>Calls the handlers on the first object up from go that has an enabled one, as the
        /// event system does; logs what they throw.</summary>
        static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    T h = c as T;
                    Behaviour b = c as Behaviour;
                    if (h != null && !c.destroyed && (b == null || b.isActiveAndEnabled)) handlers.Add(h);
                }
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Report(e); }
                }
                return true;
            }
            return false;
        }
    }
}
