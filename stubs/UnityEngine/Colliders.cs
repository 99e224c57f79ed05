// Stand-in for the Unity engine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D): no
// physics runs; each shape holds its size and offset, and bounds is the world-space box around the
// shape placed by its transform (world position, rotation and lossy scale), at the transform's z.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>Unity 4's name for offset.</summary>
        public Vector2 center
        {
            get { return offset; }
            set { offset = value; }
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        /// <summary>The shape's offset placed in the world by the transform.</summary>
        protected Vector3 WorldPoint(Vector2 local)
        {
            return transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale);
        }

        protected virtual Bounds WorldBounds()
        {
            return new Bounds(WorldPoint(offset), Vector3.zero);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        protected override Bounds WorldBounds()
        {
            float minX = float.PositiveInfinity;
            float minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float maxY = float.NegativeInfinity;
            for (int i = 0; i < 4; i++)
            {
                Vector2 corner = new Vector2(offset.x + (i % 2 == 0 ? -size.x : size.x) / 2f, offset.y + (i < 2 ? -size.y : size.y) / 2f);
                Vector3 world = WorldPoint(corner);
                minX = Mathf.Min(minX, world.x);
                minY = Mathf.Min(minY, world.y);
                maxX = Mathf.Max(maxX, world.x);
                maxY = Mathf.Max(maxY, world.y);
            }
            Vector3 middle = new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, transform.position.z);
            return new Bounds(middle, new Vector3(maxX - minX, maxY - minY, 0f));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        protected override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            Vector3 middle = WorldPoint(offset);
            middle.z = transform.position.z;
            return new Bounds(middle, new Vector3(r * 2f, r * 2f, 0f));
        }
    }
}
