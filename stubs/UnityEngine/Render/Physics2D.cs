// Stand-in for the Unity engine (UnityEngine): 2D colliders and point queries, without a physics simulation.
// A collider tests points in world space through its transform (position, rotation and scale of the chain).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; } = Vector2.zero;
        public bool isTrigger { get; set; }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 half = LocalHalfSize();
                Vector3 a = transform.TransformPoint(new Vector3(offset.x - half.x, offset.y - half.y, 0f));
                Bounds b = new Bounds(a, Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + half.x, offset.y - half.y, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x - half.x, offset.y + half.y, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + half.x, offset.y + half.y, 0f)));
                return b;
            }
        }

        internal virtual Vector2 LocalHalfSize() => Vector2.zero;
        internal virtual bool LocalContains(Vector2 local) => false;

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            if (scale.x == 0f || scale.y == 0f)
                return false;
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return LocalContains(new Vector2(local.x, local.y) - offset);
        }

        internal bool IsLive => this != null && enabled && gameObject != null && !gameObject.m_isPrefab && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 LocalHalfSize() => size * 0.5f;
        internal override bool LocalContains(Vector2 local) =>
            Math.Abs(local.x) <= size.x * 0.5f && Math.Abs(local.y) <= size.y * 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>Every live, active and enabled collider containing the point, lowest world z first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                if (go == null || go.m_isPrefab || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components)
                {
                    Collider2D col = c as Collider2D;
                    // isTrigger is never read, so trigger colliders are always hit; Unity's point
                    // queries skip them when Physics2D.queriesHitTriggers is turned off.
                    if (col != null && col.IsLive && col.OverlapPoint(point))
                        hits.Add(col);
                }
            }
            return hits.OrderBy(h => h.transform.position.z).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D[] all = OverlapPointAll(point);
            return all.Length > 0 ? all[0] : null;
        }
    }
}
