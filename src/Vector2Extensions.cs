/*
 * Adds Origin to Vector2, rounding each coordinate to the nearest int to make a Point.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarHop
{
    public static class Vector2Extensions
    {
        public static Point Origin(this Vector2 v)
        {
            return new Point(Convert.ToInt32(v.X), Convert.ToInt32(v.Y));
        }
    }
}
