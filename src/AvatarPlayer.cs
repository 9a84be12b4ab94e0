/*
 * Holds one avatar's display state as plain settable properties: renderer, description, current
 * animation kind, world and view matrices and rotation, plus one static animation array shared by
 * every instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarHop
{
    public class AvatarPlayer
    {
        // public properties
        public static IAvatarAnimation[] Animations { get; set; }
        public AvatarRenderer AvatarRenderer { get; set; }
        public AvatarDescription AvatarDescription { get; set; }

        public AnimationType CurrentType { get; set; }

        public Matrix World { get; set; }
        public Matrix View { get; set; }

        public float Rotation { get; set; }

        /// <summary>
        /// Int-backed, so Idle1 through Faint take the values 0 through 8.
        /// </summary>
        public enum AnimationType : int
        {
            Idle1,
            Idle2,
            Idle3,
            Idle4,
            Walk,
            Jump,
            Kick,
            Punch,
            Faint,
        }
    }
}
