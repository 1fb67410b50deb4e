// Engine stand-in: UI rectangles, canvases and canvas groups. Renders nothing; RectTransform works out
// its rect and anchored position from its local position, size and pivot (anchors at the parent's centre).
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        /// <summary>The rectangle in local space: the pivot is at the origin.</summary>
        public Rect rect
        {
            get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        /// <summary>The local position of the pivot measured from the anchor, the centre of the parent's rect.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 a = AnchorPoint();
                return new Vector2(localPosition.x - a.x, localPosition.y - a.y);
            }
            set
            {
                Vector2 a = AnchorPoint();
                localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
            }
        }

        Vector2 AnchorPoint()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return new Vector2(0f, 0f);
            return new Vector2((0.5f - p.m_Pivot.x) * p.m_SizeDelta.x, (0.5f - p.m_Pivot.y) * p.m_SizeDelta.y);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Where the screen point's ray meets the rect's plane; with no camera (an overlay
        /// canvas) world units are screen pixels.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 from, dir;
            if (cam == null)
            {
                from = new Vector3(screenPoint.x, screenPoint.y, 0f);
                dir = Vector3.forward;
            }
            else
            {
                from = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
                dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - from;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float d = Vector3.Dot(dir, normal);
            if (Math.Abs(d) < 1E-9f) return false;
            float t = Vector3.Dot(rect.position - from, normal) / d;
            worldPoint = from + dir * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(0f, 0f);
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Keeps the mesh and materials it is given and the alpha a Graphic fades it to.</summary>
    public sealed class CanvasRenderer : Component
    {
        Mesh mesh;
        Material[] materials = new Material[0];
        float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeDuration;
        bool fadeUnscaled;

        public int materialCount
        {
            get { return materials.Length; }
            set { Array.Resize(ref materials, value); }
        }

        public void SetMesh(Mesh mesh) { this.mesh = mesh; }

        public void SetMaterial(Material material, int index) { materials[index] = material; }

        public float GetAlpha()
        {
            if (fadeDuration <= 0f) return fadeTo;
            float now = fadeUnscaled ? Time.unscaledTime : Time.time;
            return Mathf.Lerp(fadeFrom, fadeTo, (now - fadeStart) / fadeDuration);
        }

        internal void StartFade(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = GetAlpha();
            fadeTo = alpha;
            fadeUnscaled = ignoreTimeScale;
            fadeStart = ignoreTimeScale ? Time.unscaledTime : Time.time;
            fadeDuration = duration;
        }
    }
}
