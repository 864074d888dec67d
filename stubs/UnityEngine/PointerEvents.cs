// Stand-in for the Unity engine's mouse messages (OnMouse*) and the UI event system's pointer events (plain engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class PointerEvents
    {
        private static Collider _hovered3D, _pressed3D;
        private static List<GameObject> _hoverChain = new List<GameObject>();
        private static GameObject _pressTarget, _clickTarget;

        internal static void Update()
        {
            Update3D();
            UpdateUI();
        }

        internal static void Reset()
        {
            _hovered3D = _pressed3D = null;
            _hoverChain = new List<GameObject>();
            _pressTarget = _clickTarget = null;
        }

        // 3D: the collider under the pointer, through Camera.main filtered by its eventMask.
        private static void Update3D()
        {
            Collider hit = null;
            // Only Camera.main is tested; Unity's mouse messages raycast through every camera.
            Camera camera = Camera.main;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out var info,
                    float.PositiveInfinity, camera.eventMask))
                hit = info.collider;

            if (hit != _hovered3D)
            {
                if (_hovered3D != null)
                    EngineHost.SendMessageTo(_hovered3D, "OnMouseExit");
                _hovered3D = hit;
                if (hit != null)
                    EngineHost.SendMessageTo(hit, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0))
            {
                _pressed3D = hit;
                if (hit != null)
                    EngineHost.SendMessageTo(hit, "OnMouseDown");
            }
            // Unity also sends OnMouseUpAsButton on release over the pressed collider, plus
            // OnMouseOver and OnMouseDrag every frame; none of these are sent here.
            if (Input.GetMouseButtonUp(0))
            {
                if (_pressed3D != null)
                    EngineHost.SendMessageTo(_pressed3D, "OnMouseUp");
                _pressed3D = null;
            }
        }

        // UI: the topmost raycast target under the pointer. Enter/exit go to the objects of the
        // hovered chain (hit object and its parents) that it enters or leaves, as the engine does;
        // down/up/click go to the first handler up the chain.
        private static void UpdateUI()
        {
            GameObject hit = RaycastUI(Input.mousePosition);
            var chain = new List<GameObject>();
            for (Transform t = hit != null ? hit.transform : null; t != null; t = t.parent)
                chain.Add(t.gameObject);
            // One PointerEventData, with nothing set from the pointer, goes to every handler this
            // frame; Unity's input module fills in position, button and press targets.
            var data = new PointerEventData();

            var oldChain = _hoverChain;
            _hoverChain = chain;
            foreach (var go in oldChain)
                if (go != null && !chain.Contains(go))
                    Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            foreach (var go in chain)
                if (!oldChain.Contains(go))
                    Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));

            // Only the left button's down, up and click are dispatched; Unity also sends drag,
            // drop and scroll events and handles the other buttons.
            if (Input.GetMouseButtonDown(0))
            {
                _pressTarget = Handler<IPointerDownHandler>(hit);
                _clickTarget = Handler<IPointerClickHandler>(hit);
                if (_pressTarget != null)
                    Execute<IPointerDownHandler>(_pressTarget, h => h.OnPointerDown(data));
                else
                    _pressTarget = _clickTarget;
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject pressed = _pressTarget, click = _clickTarget;
                _pressTarget = _clickTarget = null;
                if (pressed != null)
                    Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                if (click != null && Handler<IPointerClickHandler>(hit) == click)
                    Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            }
        }

        private static bool Receives(Component c) =>
            c != null && (!(c is Behaviour b) || (b.enabled && b.gameObject.activeInHierarchy));

        // The first object from `from` up its parents with a live component implementing T.
        private static GameObject Handler<T>(GameObject from) where T : class
        {
            for (Transform t = from != null ? from.transform : null; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (c is T && Receives(c))
                        return t.gameObject;
            return null;
        }

        private static void Execute<T>(GameObject target, Action<T> call) where T : class
        {
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is T handler && Receives(c))
                    EngineHost.Guard(() => call(handler));
            }
        }

        private static GameObject RaycastUI(Vector2 pointer)
        {
            GameObject best = null;
            int bestOrder = 0;
            List<int> bestPath = null;
            foreach (var graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (!graphic.enabled || !graphic.raycastTarget || !graphic.gameObject.activeInHierarchy ||
                    !(graphic.transform is RectTransform rt) || !Contains(rt, pointer) || !CanvasGroup.Allows(rt))
                    continue;
                var canvas = rt.GetComponentInParent<Canvas>();
                int order = canvas != null ? canvas.sortingOrder : 0;
                var path = DrawPath(rt);
                if (best == null || order > bestOrder || (order == bestOrder && ComparePaths(path, bestPath) > 0))
                {
                    best = graphic.gameObject;
                    bestOrder = order;
                    bestPath = path;
                }
            }
            return best;
        }

        // Screen rectangle: world position (screen pixels) + rect scaled by lossyScale; rotation ignored.
        private static bool Contains(RectTransform rt, Vector2 pointer)
        {
            Vector3 p = rt.position, s = rt.lossyScale;
            Rect r = rt.rect;
            float x0 = p.x + r.x * s.x, x1 = p.x + (r.x + r.width) * s.x;
            float y0 = p.y + r.y * s.y, y1 = p.y + (r.y + r.height) * s.y;
            return pointer.x >= Mathf.Min(x0, x1) && pointer.x < Mathf.Max(x0, x1) &&
                pointer.y >= Mathf.Min(y0, y1) && pointer.y < Mathf.Max(y0, y1);
        }

        // Sibling indices from the root down: later in depth-first order is drawn later (on top).
        private static List<int> DrawPath(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent)
                path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i])
                    return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }
    }
}
