// Stand-in for the tween library's shortcut extensions on Transform, Text, RectTransform, Image and Component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        /// <summary>
        /// Turns target to look at towards. With an axis constraint only that euler angle turns
        /// (Y: around the vertical axis only).
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion from = Quaternion.identity;
            Quaternion to = Quaternion.identity;

            Action onStart = () =>
            {
                from = target.rotation;
                to = from;

                Vector3 direction = towards - target.position;
                if (direction.magnitude < 0.00001f)
                    return;

                Quaternion look = up.HasValue ? Quaternion.LookRotation(direction, up.Value) : Quaternion.LookRotation(direction);
                Vector3 s = from.eulerAngles;
                Vector3 l = look.eulerAngles;
                switch (axisConstraint)
                {
                    case AxisConstraint.X:
                        to = Quaternion.Euler(l.x, s.y, s.z);
                        break;
                    case AxisConstraint.Y:
                        to = Quaternion.Euler(s.x, l.y, s.z);
                        break;
                    case AxisConstraint.Z:
                        to = Quaternion.Euler(s.x, s.y, l.z);
                        break;
                    default:
                        to = look;
                        break;
                }
            };

            return DOTween.Add(new Tweener(target, duration, onStart, e => target.rotation = Quaternion.Lerp(from, to, e)));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            float from = 0f;

            return DOTween.Add(new Tweener(target, duration, () => from = target.color.a, e =>
            {
                Color color = target.color;
                color.a = from + (endValue - from) * e;
                target.color = color;
            }));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;

            return DOTween.Add(new Tweener(target, duration, () => from = target.anchoredPosition.x, e =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = from + (endValue - from) * e;
                if (snapping)
                    position.x = (float)Math.Round(position.x);
                target.anchoredPosition = position;
            }));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            endValue = Mathf.Clamp01(endValue);

            return DOTween.Add(new Tweener(target, duration, () => from = target.fillAmount, e =>
            {
                target.fillAmount = from + (endValue - from) * e;
            }));
        }

        /// <summary>
        /// Kills the tweens whose target is this component (or transform).
        /// </summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag, default false, that can finish the
            // tweens before killing them; this stub has no such argument, so it never completes
            // them.
            return DOTween.Kill(target);
        }

        // Fast: the shortest turn to the end rotation. FastBeyond360: the euler angles go straight
        // to the end values, beyond 360 if so. WorldAxisAdd / LocalAxisAdd: the euler angles are
        // added bit by bit around the world's / the object's own axes.
        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Quaternion from = Quaternion.identity;
            Vector3 fromEuler = Vector3.zero;
            float added = 0f;

            Action onStart = () =>
            {
                from = local ? target.localRotation : target.rotation;
                fromEuler = local ? target.localEulerAngles : target.eulerAngles;
                added = 0f;
            };

            Action<float> apply = e =>
            {
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
                {
                    Quaternion step = Quaternion.Euler(endValue * (e - added));
                    added = e;
                    target.rotation = mode == RotateMode.WorldAxisAdd ? step * target.rotation : target.rotation * step;
                    return;
                }

                Quaternion rotation = mode == RotateMode.FastBeyond360
                    ? Quaternion.Euler(fromEuler + (endValue - fromEuler) * e)
                    : Quaternion.Lerp(from, Quaternion.Euler(endValue), e);
                if (local)
                    target.localRotation = rotation;
                else
                    target.rotation = rotation;
            };

            return DOTween.Add(new Tweener(target, duration, onStart, apply));
        }
    }
}
