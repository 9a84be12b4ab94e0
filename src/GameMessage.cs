using System;
using Microsoft.Xna.Framework;

namespace AvatarHop
{
    /// <summary>
    /// A line of text flashed over the round, fading out as its colour changes.
    /// </summary>
    public class GameMessage
    {
        /// <summary>
        /// Alpha lost on each call to RandomizeColor: 85 calls from opaque to gone.
        /// </summary>
        private const int FADE_STEP = 3;

        private static Random random = new Random();

        private int alpha = 255;

        public string Text { get; set; }
        public Vector2 Position { get; set; }
        public Color TextColor { get; set; } = Color.White;

        public void RandomizeColor()
        {
            alpha = Math.Max(0, alpha - FADE_STEP);
            TextColor = new Color(random.Next(256), random.Next(256), random.Next(256)) * (alpha / 255f);
        }
    }
}
