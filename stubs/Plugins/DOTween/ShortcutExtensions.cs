// Stands in for DOTween's DOxxx shortcut extensions on Transform, RectTransform and Graphic.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

        static float DeltaAngle(float from, float to) { return ((to - from) % 360 + 540) % 360 - 180; }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, duration, () => { var from = t.position; return k => t.position = Lerp(from, endValue, k); });
        }

        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new Tweener(t, duration, () =>
            {
                var from = t.position;
                return k => t.position = Lerp(from, endValue, k) + Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(k * numJumps * Math.PI)));
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, duration, () =>
            {
                var from = t.eulerAngles;
                var delta = new Vector3(DeltaAngle(from.x, endValue.x), DeltaAngle(from.y, endValue.y), DeltaAngle(from.z, endValue.z));
                return k => t.eulerAngles = from + delta * k;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, duration, () => { var from = t.localScale; return k => t.localScale = Lerp(from, endValue, k); });
        }

        // shakes every axis, fading out, and ends at the start scale
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return new Tweener(t, duration, () =>
            {
                var from = t.localScale;
                return p =>
                {
                    // The randomness argument is ignored here: every axis gets the same sine
                    // offset, swinging vibrato times over the tween, whereas DOTween shakes the
                    // scale in random directions.
                    float amount = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1) * (float)Math.Sin(p * vibrato * 2 * Math.PI);
                    t.localScale = from + Vector3.one * amount;
                };
            }, true);
        }

        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, duration, () => { var from = t.anchoredPosition3D; return k => t.anchoredPosition3D = Lerp(from, endValue, k); });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return new Tweener(t, duration, () =>
            {
                float from = t.anchoredPosition.y;
                return k => { var p = t.anchoredPosition; p.y = from + (endValue - from) * k; t.anchoredPosition = p; };
            });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return new Tweener(g, duration, () =>
            {
                float from = g.color.a;
                return k => { var c = g.color; c.a = from + (endValue - from) * k; g.color = c; };
            });
        }
    }
}
