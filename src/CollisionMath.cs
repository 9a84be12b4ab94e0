using Microsoft.Xna.Framework;

namespace AvatarHop
{
    public static class CollisionMath
    {
        /// <summary>
        /// True when the two circles overlap or touch.
        /// </summary>
        public static bool CircleCircleIntersect(Vector2 center1, float radius1, Vector2 center2, float radius2)
        {
            float radii = radius1 + radius2;

            return Vector2.DistanceSquared(center1, center2) <= radii * radii;
        }
    }
}
