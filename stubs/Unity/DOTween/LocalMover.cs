// Part of the DOTween stand-in: a hidden component that plays an object's local moves, one per axis, by game time.
using UnityEngine;

namespace DG.Tweening
{
    internal class LocalMover : MonoBehaviour
    {
        // The running move of each axis (0 = x, 1 = y); a new move on an axis replaces the old one.
        readonly Tweener[] moves = new Tweener[2];

        internal static Tweener Play(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            LocalMover mover = target.GetComponent<LocalMover>();
            if (mover == null)
                mover = target.gameObject.AddComponent<LocalMover>();
            Tweener move = new Tweener(target, axis, endValue, duration, snapping);
            mover.moves[axis] = move;
            return move;
        }

        void Update()
        {
            for (int axis = 0; axis < moves.Length; axis++)
            {
                Tweener move = moves[axis];
                if (move == null)
                    continue;
                move.Advance(Time.deltaTime);
                if (move.isComplete)
                    moves[axis] = null;
            }
        }
    }
}
