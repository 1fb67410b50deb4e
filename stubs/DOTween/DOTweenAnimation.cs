// Replacement for the DOTween Pro components: DOTweenAnimation (one tween set up in the inspector)
// and DOTweenPath (moves its transform along waypoints). The tween is built before the first frame
// (or on the first call), from the target's value at that time to the end value; it is kept after
// it completes, so that it can be played forward and backward again.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, FillAmount }

        public AnimationType animationType;
        /// <summary>The animated component; none means this object's transform, canvas group or graphic.</summary>
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public RotateMode optionalRotationMode;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onStepComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        Tween built;

        public Tween tween
        {
            get
            {
                // Reading this property builds the tween on first use, unlike DOTween Pro, whose
                // tween field stays null until the component creates it.
                CreateTween();
                return built;
            }
        }

        void Start() { CreateTween(); }

        void OnDestroy()
        {
            if (built != null) built.Kill();
        }

        public void DOPlayForward() { if (tween != null) built.PlayForward(); }
        public void DOPlayBackwards() { if (tween != null) built.PlayBackwards(); }
        public void DOPause() { if (tween != null) built.Pause(); }

        void CreateTween()
        {
            if (built != null) return;
            Transform tr = target != null ? target.transform : transform;
            Component c = target != null ? target : (Component)GetComponent<CanvasGroup>() ?? GetComponent<Graphic>();
            CanvasGroup group = c as CanvasGroup;
            Graphic graphic = c as Graphic;
            Tweener t;
            switch (animationType)
            {
                case AnimationType.Move:
                    t = ShortcutExtensions.To(tr, () => tr.position, v => tr.position = v, endValueV3, duration);
                    break;
                case AnimationType.LocalMove:
                    t = ShortcutExtensions.To(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration);
                    break;
                case AnimationType.Rotate:
                case AnimationType.LocalRotate:
                    t = ShortcutExtensions.Rotate(tr, animationType == AnimationType.LocalRotate, endValueV3, duration, optionalRotationMode);
                    break;
                case AnimationType.Scale:
                    t = ShortcutExtensions.To(tr, () => tr.localScale, v => tr.localScale = v, endValueV3, duration);
                    break;
                case AnimationType.Color:
                    // Only a UI Graphic can take a Color tween here, and with anything else no
                    // tween is built. DOTween Pro also colours renderers such as a SpriteRenderer.
                    if (graphic == null) return;
                    t = ShortcutExtensions.To(graphic, () => graphic.color, v => graphic.color = v, endValueColor, duration);
                    break;
                case AnimationType.Fade:
                    if (group != null)
                        t = ShortcutExtensions.To(group, () => group.alpha, v => group.alpha = v, endValueFloat, duration);
                    else if (graphic != null)
                        t = ShortcutExtensions.To(graphic, () => graphic.color.a, v =>
                        {
                            Color col = graphic.color;
                            col.a = v;
                            graphic.color = col;
                        }, endValueFloat, duration);
                    else return;
                    break;
                case AnimationType.FillAmount:
                    Image image = c as Image;
                    if (image == null) return;
                    t = image.DOFillAmount(endValueFloat, duration);
                    break;
                default:
                    return;
            }
            t.ease = easeType;
            t.delay = delay;
            t.loops = loops;
            t.loopType = loopType;
            t.isRelative = isRelative;
            t.independent = isIndependentUpdate;
            // This is always false here. DOTween Pro's autoKill option defaults to true, which
            // kills the tween when it completes.
            t.autoKill = false;
            t.onComplete = () => onComplete.Invoke();
            t.onStepComplete = () => onStepComplete.Invoke();
            t.onRewind = () => onRewind.Invoke();
            if (!autoPlay) t.Pause();
            built = t;
        }
    }

    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        /// <summary>Waypoints after the start point (where the transform is when the path starts).</summary>
        public List<Vector3> wps = new List<Vector3>();
        public bool isLocal;
        public bool autoPlay = true;
        public UnityEvent onComplete = new UnityEvent();

        Tween built;

        void Start() { CreateTween(); }

        void OnDestroy()
        {
            if (built != null) built.Kill();
        }

        public void DOPlay()
        {
            CreateTween();
            built.Play();
        }

        /// <summary>Moves along the straight legs between the points at an even speed.</summary>
        void CreateTween()
        {
            if (built != null) return;
            List<Vector3> points = new List<Vector3>();
            float length = 0f;
            Tweener t = new Tweener(this, duration);
            t.startup = () =>
            {
                points.Add(isLocal ? transform.localPosition : transform.position);
                points.AddRange(wps);
                for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
            };
            t.apply = v =>
            {
                float d = Mathf.Clamp01(v) * length;
                Vector3 p = points[points.Count - 1];
                for (int i = 1; i < points.Count; i++)
                {
                    float leg = Vector3.Distance(points[i - 1], points[i]);
                    if (d <= leg && leg > 0f) { p = points[i - 1] + (points[i] - points[i - 1]) * (d / leg); break; }
                    d -= leg;
                }
                if (isLocal) transform.localPosition = p;
                else transform.position = p;
            };
            t.ease = easeType;
            t.delay = delay;
            t.loops = loops;
            t.loopType = loopType;
            t.autoKill = false;
            t.onComplete = () => onComplete.Invoke();
            if (!autoPlay) t.Pause();
            built = t;
        }
    }
}
