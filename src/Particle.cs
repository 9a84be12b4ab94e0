using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AvatarHop
{
    /// <summary>
    /// Short-lived effect particle: waits out its delay, then lives for its lifetime while moving
    /// in the direction of its rotation.
    /// </summary>
    public class Particle
    {
        /// <summary>
        /// Radius of particle
        /// </summary>
        public const float RADIUS = 2.5f;

        /// <summary>
        /// Speed of particle
        /// </summary>
        public const float SPEED = 100.0f;

        /// <summary>
        /// Velocity of particle
        /// </summary>
        public Vector2 Velocity
        {
            get;
            set;
        }

        /// <summary>
        /// Position of particle
        /// </summary>
        public Vector2 Position
        {
            get;
            set;
        }

        /// <summary>
        /// Rotation of particle
        /// </summary>
        public float Rotation
        {
            get;
            set;
        }

        /// <summary>
        /// Color of particle
        /// </summary>
        public Color ParticleColor
        {
            get;
            set;
        }

        /// <summary>
        /// Whether or not to render particle
        /// </summary>
        public bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Life of particle
        /// </summary>
        public float MaxLifeTime
        {
            get;
            set;
        }

        /// <summary>
        /// Internal life timer variable
        /// </summary>
        public float LifeTimer
        {
            get;
            set;
        }

        /// <summary>
        /// Delay of particle
        /// </summary>
        public float DelayTimer
        {
            get;
            set;
        }

        /// <summary>
        /// Speed added to the base speed of particle
        /// </summary>
        public float ExtraSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Particle constructor
        /// </summary>
        /// <param name="position">position of particle</param>
        /// <param name="rotation">rotation of particle</param>
        /// <param name="color">color of particle</param>
        /// <param name="life">life of particle</param>
        /// <param name="delay">delay of particle</param>
        public Particle(Vector2 position, float rotation, Color color, float life, float delay)
        {
            Velocity = Vector2.Zero;
            Position = position;
            Rotation = rotation;
            ParticleColor = color;
            MaxLifeTime = life;
            LifeTimer = life;
            DelayTimer = delay;
            ExtraSpeed = 0;

            // A particle with a delay starts inactive and is switched on by Update once the delay
            // has run out.
            if (delay == 0)
            {
                // has 0 dalay so is active
                Active = true;
            }
        }

        public void Update(float elapsedTime)
        {
            // The frame on which the delay runs out is spent only on counting down; life starts to
            // drain from the next Update.
            if (DelayTimer > 0)
            {
                DelayTimer -= elapsedTime;
                return;
            }
            else if (!Active)
            {
                Active = true;
            }
            // decriment life
            LifeTimer -= elapsedTime;

            // if life is 0 then remove it
            if (LifeTimer <= 0)
            {
                Active = false;
                // Removal is queued rather than immediate, so particle systems can iterate the
                // collection safely while this runs.
                ParticleSystem.Collection.QueuePendingRemoval(this);
                return;
            }

            Vector2 normDir = Chaser.AngleToVector(Rotation);

            normDir.Normalize();

            Vector2 forward = new Vector2((float)Math.Sin(Rotation), -(float)Math.Cos(Rotation));
            Vector2 perpendicular = new Vector2(-forward.Y, forward.X);

            // Flips Y so that a screen-space direction, where Y points down, matches the sin and
            // -cos heading used for forward above.
            normDir.Y = normDir.Y * -1;

            if (normDir.LengthSquared() > 0)
            {
                Vector2 currentDirection = Vector2.Normalize(normDir);

                // angle between current heading, and the direction it wants to go
                float turnAngle = (float)Math.Acos(Vector2.Dot(currentDirection, forward));

                // figure out whether it should turn clockwise or countercw, by
                // compaing the argument between the normal, and 
                // the direction it wants to turn
                float turnSign = (Vector2.Dot(currentDirection, perpendicular) > 0) ? 1 : -1;

                // be sure we are not constantly at 90 degrees, going either way
                if (turnAngle > .001)
                {
                    // add to the current angle, with the appropriate sign, clamping the 
                    // turn angle to be no more than the magnitude of turnAngle
                    Rotation += turnSign * Math.Min(turnAngle, elapsedTime * 6);
                }

                // finally calculate velocity and determine movement vector
                Velocity = normDir * (SPEED + ExtraSpeed);

                Vector2 movement = Velocity * elapsedTime;

                // move object by movement
                Position += movement;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D sprite)
        {
            if (spriteBatch != null && sprite != null)
            {
                spriteBatch.Draw(sprite,
                    Position,
                    null,
                    ParticleColor,
                    Rotation,
                    new Vector2(sprite.Width / 2f, sprite.Height / 2f),
                    RADIUS * 2 / MathHelper.Min(sprite.Width, sprite.Height),
                    SpriteEffects.None,
                    0f);
            }
        }
    }
}
