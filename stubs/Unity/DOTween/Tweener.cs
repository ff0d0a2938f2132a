// Stand-in for DOTween's Tweener: one move of a local position axis from its value at the start to an end value.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal readonly Transform target;
        internal readonly int axis;
        internal readonly float startValue;
        internal readonly float endValue;
        internal readonly float duration;
        internal readonly bool snapping;
        internal float elapsed;

        internal Tweener(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            this.target = target;
            this.axis = axis;
            this.endValue = endValue;
            this.duration = duration;
            this.snapping = snapping;
            // The start value is read here, when the move is made, while DOTween reads it when the
            // tween first starts playing, usually on the next update.
            Vector3 position = target.localPosition;
            startValue = axis == 0 ? position.x : position.y;
        }

        internal bool isComplete
        {
            get { return elapsed >= duration; }
        }

        // Moves on by deltaTime, with DOTween's default ease (OutQuad).
        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float t = duration > 0f ? elapsed / duration : 1f;
            if (t > 1f)
                t = 1f;
            float eased = 1f - (1f - t) * (1f - t);
            float value = startValue + (endValue - startValue) * eased;
            if (snapping)
                value = (float)System.Math.Round(value);

            Vector3 position = target.localPosition;
            if (axis == 0)
                position.x = value;
            else
                position.y = value;
            target.localPosition = position;
        }
    }
}
