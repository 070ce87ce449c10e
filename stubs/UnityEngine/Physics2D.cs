// Plain stand-in for the Unity engine: 2D colliders and the two queries src/ makes, over axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }

    /// <summary>A box of size centred on its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>The nearest hit within distance; a ray that starts inside a box hits it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 unit = direction.normalized;
            if (unit == Vector2.zero)
            {
                return default;
            }
            // This stub searches only BoxCollider2D and uses its size without the transform's
            // scale; Unity tests every Collider2D shape and scales each one by its transform.
            foreach (BoxCollider2D box in Boxes(layerMask))
            {
                float at = Entry(box, origin, unit);
                if (at <= distance && at < nearest.distance)
                {
                    nearest = new RaycastHit2D { collider = box, rigidbody = box.attachedRigidbody, point = origin + unit * at, distance = at };
                }
            }
            return nearest.collider ? nearest : default;
        }

        /// <summary>
        /// This stub tests only boxes, at their unscaled size; Unity checks every Collider2D shape.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Boxes(layerMask).Where(box =>
            {
                Vector2 centre = box.transform.position;
                Vector2 gap = new Vector2(MathF.Max(MathF.Abs(point.x - centre.x) - box.size.x / 2, 0),
                    MathF.Max(MathF.Abs(point.y - centre.y) - box.size.y / 2, 0));
                return gap.sqrMagnitude <= radius * radius;
            }).ToArray<Collider2D>();
        }

        static IEnumerable<BoxCollider2D> Boxes(int layerMask)
        {
            return Engine.objects.Where(g => g && g.activeSelf && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(box => box.enabled);
        }

        /// <summary>How far along the ray it enters the box: 0 from inside, infinity if it misses.</summary>
        static float Entry(BoxCollider2D box, Vector2 origin, Vector2 unit)
        {
            Vector2 centre = box.transform.position;
            float[] from = { origin.x, origin.y }, step = { unit.x, unit.y };
            float[] low = { centre.x - box.size.x / 2, centre.y - box.size.y / 2 };
            float[] high = { centre.x + box.size.x / 2, centre.y + box.size.y / 2 };
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                if (step[axis] == 0)
                {
                    if (from[axis] <= low[axis] || from[axis] >= high[axis])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (low[axis] - from[axis]) / step[axis], t2 = (high[axis] - from[axis]) / step[axis];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            return near <= far && far > 0 ? near : float.PositiveInfinity;
        }
    }
}
