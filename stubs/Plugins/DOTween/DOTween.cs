// Stands in for DOTween's static DOTween class and its hidden runner that steps every tween each frame.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        public static void Init()
        {
            if (_runner == null)
                _runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Add(Tween t) { Init(); _tweens.Add(t); }
        internal static void Remove(Tween t) { _tweens.Remove(t); }

        internal static void Step(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t.complete || t.TargetGone)
                {
                    _tweens.Remove(t);
                    continue;
                }
                t.Goto(t.elapsed + dt);
                if (t.complete)
                    _tweens.Remove(t);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // only imported by the game
    public struct VectorOptions { }
}

namespace DG
{
    // only imported by the game
    public static class Placeholder { }
}
