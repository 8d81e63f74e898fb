// Stand-in for DOTween's shortcut extensions on engine components (moves, scales, rotations,
// shakes, punches, fades, colours, light intensity, kill and restart by target).
using System;
using System.Linq;
using UnityEngine;
using TMPro;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false) =>
            DOTween.Add(new ValueTweener<float>(get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b,
                snapping ? v => (float)Math.Round(v) : (Func<float, float>)null), target);

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false) =>
            DOTween.Add(new ValueTweener<Vector3>(get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b,
                snapping ? v => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : (Func<Vector3, Vector3>)null), target);

        static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            DOTween.Add(new ValueTweener<Color>(get, set, end, duration, Color.LerpUnclamped,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)), target);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Vector(t, () => t.position, v => t.position = v, end, duration, snapping);

        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false) =>
            Float(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration, snapping);

        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Float(t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), end, duration, snapping);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Vector(t, () => t.localPosition, v => t.localPosition = v, end, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) =>
            Float(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), end, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Float(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end, duration, snapping);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Vector(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) =>
            Float(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), end, duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            Float(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), end, duration);

        /// <summary>
        /// Interpolates the Euler angles directly in this stub, so going from 350 to 10 turns
        /// through 180. DOTween's default rotate mode takes the shortest way.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endEuler, float duration) =>
            Vector(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endEuler, duration);

        /// <summary>An offset that swings around the start value and dies down to it by the end.</summary>
        static Tweener Wobble(Transform t, Func<Vector3> get, Action<Vector3> set, float duration, Func<float, Vector3> offset)
        {
            var start = Vector3.zero;
            var tween = new Tweener { duration = duration };
            tween.startup = () => start = get();
            tween.apply = p => set(p >= 1 ? start : start + offset(p));
            tween.ease = Ease.Linear;
            return DOTween.Add(tween, t);
        }

        static Vector3 Shake(float p, Vector3 strength, int vibrato, bool fadeOut, int seed)
        {
            var step = (int)(p * Math.Max(1, vibrato));
            var angle = new System.Random(seed + step).NextDouble() * Math.PI * 2;
            var fade = fadeOut ? 1 - p : 1;
            return new Vector3(strength.x * (float)Math.Cos(angle), strength.y * (float)Math.Sin(angle), 0) * fade;
        }

        /// <summary>
        /// This stub ignores randomness and snapping and shakes only in x and y. In DOTween,
        /// randomness limits how far each new shake direction may turn, and snapping rounds the
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true)
        {
            var seed = UnityEngine.Random.Range(0, int.MaxValue / 2);
            return Wobble(t, () => t.localPosition, v => t.localPosition = v, duration,
                p => Shake(p, Vector3.one * strength, vibrato, fadeOut, seed));
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90,
            bool fadeOut = true)
        {
            var seed = UnityEngine.Random.Range(0, int.MaxValue / 2);
            return Wobble(t, () => t.localScale, v => t.localScale = v, duration, p => Shake(p, Vector3.one * strength, vibrato, fadeOut, seed));
        }

        /// <summary>
        /// In this stub, elasticity multiplies how many times the punch swings. In DOTween it sets
        /// how far, from 0 to 1, the value goes past its start when it swings back.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Wobble(t, () => t.localScale, v => t.localScale = v, duration,
                p => punch * ((float)Math.Sin(p * Math.PI * (1 + vibrato * elasticity)) * (1 - p)));

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            Float(r, () => r.color.a, v => r.color = new Color(r.color.r, r.color.g, r.color.b, v), end, duration);

        public static Tweener DOFade(this AudioSource a, float end, float duration) =>
            Float(a, () => a.volume, v => a.volume = v, end, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) =>
            Colour(r, () => r.color, v => r.color = v, end, duration);

        public static Tweener DOColor(this TMP_Text text, Color end, float duration) =>
            Colour(text, () => text.color, v => text.color = v, end, duration);

        public static Tweener DOIntensity(this Light light, float end, float duration) =>
            Float(light, () => light.intensity, v => light.intensity = v, end, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DORestart(this Component target)
        {
            var matching = DOTween.Active.Where(t => Equals(t.target, target) && !t.killed).ToList();
            foreach (var tween in matching)
            {
                tween.Restart();
            }
            return matching.Count;
        }
    }
}
