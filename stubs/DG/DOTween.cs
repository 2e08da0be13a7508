// Stand-in for the tween library's entry points: DOTween (sequences, kill by target), DOVirtual (delayed calls) and the hidden object that drives the tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // The tweens that the runner advances; tweens nested in a sequence are not here.
        private static readonly List<Tween> live = new List<Tween>();
        private static TweenRunner runner;

        public static Sequence Sequence()
        {
            return Add(new DG.Tweening.Sequence());
        }

        /// <summary>
        /// Kills every playing tween whose target is target, without completing it.
        /// </summary>
        public static int Kill(object target)
        {
            if (target == null)
                return 0;

            int count = 0;
            for (int i = live.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(live[i].target, target))
                {
                    live[i].killed = true;
                    live.RemoveAt(i);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Starts playing a tween: it is first advanced by the runner's next Update.
        /// </summary>
        internal static T Add<T>(T tween) where T : Tween
        {
            if (!runner)
            {
                // A runner that was destroyed takes its tweens with it.
                if ((object)runner != null)
                    live.Clear();

                GameObject go = new GameObject("DOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }

            live.Add(tween);
            return tween;
        }

        /// <summary>
        /// Takes a tween out of the runner's hands (when a sequence takes it).
        /// </summary>
        internal static void Detach(Tween tween)
        {
            live.Remove(tween);
        }

        /// <summary>
        /// Advances every live tween once. Tweens made meanwhile wait for the next frame.
        /// </summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            Tween[] playing = live.ToArray();

            foreach (Tween tween in playing)
            {
                if (tween.killed || tween.owner != null)
                    continue;

                float rest;
                TweenState state = tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime, out rest);
                if (state != TweenState.Running)
                {
                    tween.killed = true;
                    live.Remove(tween);
                }
            }
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// Calls callback after delay seconds, of unscaled time unless ignoreTimeScale is false.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener wait = new Tweener(null, delay, null, null);
            wait.onComplete = callback;
            wait.isIndependentUpdate = ignoreTimeScale;
            return DOTween.Add(wait);
        }
    }

    /// <summary>
    /// The hidden object's component: advances the tweens each frame.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
