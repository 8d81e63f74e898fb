// Stand-in for the DOTween package: real tweens and sequences advanced once a frame by World.
// A tween takes its start value when it first runs (a nested one when its sequence reaches it)
// and ends exactly on its end value; shakes and punches end back on the start value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint,
    }

    public enum LoopType
    {
        Restart, Yoyo,
    }

    public enum LogBehaviour
    {
        ErrorsOnly,
    }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isRelative, isFrom, started, complete, killed;
        internal float elapsed;
        internal Action onComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool active => !killed && !complete;

        public float Duration(bool includeLoops = true) => includeLoops ? FullDuration : duration;

        public bool IsComplete() => complete;

        public bool IsPlaying() => !killed && !complete;

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !this.complete)
            {
                Goto(FullDuration);
                this.complete = true;
                onComplete?.Invoke();
            }
            killed = true;
        }

        public void Restart()
        {
            complete = false;
            elapsed = 0;
            if (started)
            {
                Render(0, false);
            }
        }

        public CustomYieldInstruction WaitForCompletion() => new WaitForCompletionYield(this);

        /// <summary>Runs the start-up (capturing start values) if it has not run yet.</summary>
        internal void Begin()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        internal abstract void Startup();

        /// <summary>Shows the state at one point of a single loop; backwards for a yoyo's odd loops.</summary>
        internal abstract void Render(float localTime, bool backwards);

        /// <summary>Moves to a time across all loops and shows it.</summary>
        internal void Goto(float time)
        {
            Begin();
            elapsed = Math.Min(time, FullDuration);
            if (duration <= 0)
            {
                Render(0, false);
                return;
            }
            var loop = (int)Math.Floor(elapsed / duration);
            var local = elapsed - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            var backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(backwards ? duration - local : local, backwards);
        }

        /// <summary>Advances a top-level tween by one frame's time.</summary>
        internal void Advance(float dt)
        {
            if (!active)
            {
                return;
            }
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return;
            }
            Goto(elapsed + dt);
            if (elapsed >= FullDuration)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        internal float Eased(float t)
        {
            t = Mathf.Clamp01(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            }
            int power = ease <= Ease.Unset ? 2 : ((int)ease - (int)Ease.InQuad) / 3 + 2;
            int kind = ease <= Ease.Unset ? 1 : ((int)ease - (int)Ease.InQuad) % 3;
            switch (kind)
            {
                case 0: return Mathf.Pow(t, power);
                case 1: return 1 - Mathf.Pow(1 - t, power);
                default: return t < 0.5f ? Mathf.Pow(2, power - 1) * Mathf.Pow(t, power) : 1 - Mathf.Pow(-2 * t + 2, power) / 2;
            }
        }
    }

    public sealed class WaitForCompletionYield : CustomYieldInstruction
    {
        readonly Tween _tween;

        internal WaitForCompletionYield(Tween tween) => _tween = tween;

        public override bool keepWaiting => _tween.active;
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() => startup?.Invoke();

        internal override void Render(float localTime, bool backwards) =>
            apply(Eased(duration <= 0 ? 1 : localTime / duration));
    }

    /// <summary>A tweener between two values of one type, read and written through a getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T> snap = null)
        {
            this.duration = duration;
            T start = default, end = endValue;
            startup = () =>
            {
                var current = getter();
                var given = isRelative ? add(current, endValue) : endValue;
                (start, end) = isFrom ? (given, current) : (current, given);
            };
            apply = t =>
            {
                var value = lerp(start, end, t);
                setter(snap != null ? snap(value) : value);
            };
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _tweens = new List<(float, Tween)>();
        readonly List<(float at, Action callback)> _callbacks = new List<(float, Action)>();
        readonly HashSet<int> _fired = new HashSet<int>();
        float _lastAppendAt;
        int _firedLoop = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        void Add(float at, Tween tween)
        {
            DOTween.Active.Remove(tween);
            _tweens.Add((at, tween));
            duration = Math.Max(duration, at + tween.FullDuration);
        }

        public Sequence Append(Tween tween)
        {
            _lastAppendAt = duration;
            Add(duration, tween);
            return this;
        }

        public Sequence Join(Tween tween)
        {
            Add(_lastAppendAt, tween);
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            Add(atPosition, tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            _callbacks.Add((duration, callback));
            return this;
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// SetEase on a sequence has no effect in this stub, because Render passes the raw local
        /// time to nested tweens. In DOTween, a sequence's ease reshapes its whole timeline.
        /// </summary>
        internal override void Render(float localTime, bool backwards)
        {
            var loop = duration <= 0 ? 0 : (int)Math.Min(Math.Floor(elapsed / duration), loops < 0 ? int.MaxValue : loops - 1);
            var newLoop = loop != _firedLoop;
            foreach (var (at, tween) in _tweens)
            {
                if (newLoop)
                {
                    tween.complete = false;
                }
                if (localTime >= at || tween.started)
                {
                    tween.Goto(Math.Max(0, localTime - at));
                    if (!backwards && !tween.complete && localTime - at >= tween.FullDuration)
                    {
                        tween.complete = true;
                        tween.onComplete?.Invoke();
                    }
                }
            }
            if (newLoop)
            {
                _firedLoop = loop;
                _fired.Clear();
            }
            if (backwards)
            {
                return;
            }
            for (var i = 0; i < _callbacks.Count; i++)
            {
                if (_callbacks[i].at <= localTime + 1e-5f && _fired.Add(i))
                {
                    _callbacks[i].callback();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();

        /// <summary>
        /// Does nothing in this stub; DOTween's Init sets up the tween engine with the given
        /// settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            Active.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Add(new Sequence(), null);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Add(new ValueTweener<Vector3>(() => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b), null);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Add(new ValueTweener<Color>(() => getter(), v => setter(v), endValue, duration, Color.LerpUnclamped,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)), null);

        public static int Kill(object targetOrId, bool complete = false)
        {
            var matching = Active.Where(t => Equals(t.target, targetOrId) && !t.killed).ToList();
            foreach (var tween in matching)
            {
                tween.Kill(complete);
            }
            return matching.Count;
        }

        /// <summary>
        /// Only empties the active list in this stub, without marking any tween killed or complete,
        /// so IsPlaying stays true on a tween that is still referenced. DOTween's KillAll kills
        /// each tween and returns how many it killed.
        /// </summary>
        public static void KillAll() => Active.Clear();

        internal static void Update(float dt)
        {
            foreach (var tween in Active.ToList())
            {
                tween.Advance(dt);
            }
            Active.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Runs from the given value to the current one; the start is shown at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.isFrom = true;
            t.Begin();
            t.Render(0, false);
            return t;
        }
    }
}
