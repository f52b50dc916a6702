// Stand-in for the Unity engine (not Unity's code): 2D colliders and ray casts against axis-aligned boxes.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest enabled box collider on an active scene object whose layer is in the mask. A ray
        /// that starts inside a box hits it at distance 0. The default mask leaves out layer 2.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float[] o = { origin.x, origin.y }, d = { direction.x / length, direction.y / length };
            foreach (GameObject go in EngineLoop.objects.Where(g => g.inScene && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
            {
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>().Where(b => b.enabled))
                {
                    Vector3 p = go.transform.position, s = go.transform.lossyScale;
                    float[] centre = { p.x, p.y }, half = { Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2 };
                    float enter = 0, exit = distance;
                    for (int i = 0; i < 2; i++)
                    {
                        if (d[i] == 0)
                        {
                            if (Math.Abs(o[i] - centre[i]) > half[i]) exit = -1;
                            continue;
                        }
                        float t1 = (centre[i] - half[i] - o[i]) / d[i], t2 = (centre[i] + half[i] - o[i]) / d[i];
                        enter = Math.Max(enter, Math.Min(t1, t2));
                        exit = Math.Min(exit, Math.Max(t1, t2));
                    }
                    if (enter <= exit && enter < best.distance) best = new RaycastHit2D { collider = box, distance = enter };
                }
            }
            if (best.collider == null) best.distance = 0;
            return best;
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => Array.IndexOf(EngineLoop.layerNames, layerName);

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }
}
