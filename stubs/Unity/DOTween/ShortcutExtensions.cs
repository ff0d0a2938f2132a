// Stand-in for DOTween's ShortcutExtensions: DOLocalMoveX/DOLocalMoveY on a Transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            // A new move on the same axis stops the running one in this stub, while DOTween keeps
            // both running.
            return LocalMover.Play(target, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalMover.Play(target, 1, endValue, duration, snapping);
        }
    }
}
