namespace AvatarHop
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Homing enemy that picks the nearest Hopper when initialized, steers toward it at a fixed
    /// speed, and dies after MAX_LIFE_TIME seconds or once its target goes inactive.
    /// </summary>
    public class Chaser : BaseEnemy
    {
        /// <summary>
        /// Last known texture.
        /// </summary>
        public static Texture2D[] primaryTextures = new Texture2D[animationCount];

        /// <summary>
        /// Number of frames in the animation.
        /// </summary>
        private const int animationCount = 4;

        /// <summary>
        /// Seconds that the Chaser should stay alive without hitting a target.
        /// </summary>
        private const float MAX_LIFE_TIME = 8f;

        /// <summary>
        /// Pixels per second the Chaser can travel.
        /// </summary>
        private const float SPEED = 250f;

        /// <summary>
        /// Remaining seconds the Chaser should stay alive without hitting a target.
        /// </summary>
        private float lifeTimer = MAX_LIFE_TIME;

        /// <summary>
        /// Closest target.
        /// </summary>
        Hopper target;

        /// <summary>
        /// Timer to keep track of animation updates.
        /// </summary>
        float animationTimer;

        /// <summary>
        /// Currently displayed animated frame.
        /// </summary>
        private int currentAnimation;

        /// <summary>
        /// Retrieves the texture of this Chaser.
        /// </summary>
        public override Texture2D Sprite { get { return primaryTextures[currentAnimation]; } }

        /// <summary>
        /// Retrieves and sets the amount of time remaining before the Chaser is removed from the field.
        /// </summary>
        public float LifeTimer { get { return lifeTimer; } set { lifeTimer = value; } }

        /// <summary>
        /// Retrieves and sets the target of this Chaser.
        /// </summary>
        public Hopper Target { get { return target; } set { target = value; } }

        /// <summary>
        /// Retrieves and sets the current animation frame.
        /// </summary>
        public int CurrentAnimation
        {
            get
            {
                return currentAnimation;
            }

            set
            {
                // Valid frames run from 0 to animationCount - 1, matching the four slots in
                // primaryTextures, so Sprite can never index past the array.
                if (value < 0 || value >= animationCount)
                    throw new ArgumentOutOfRangeException("value");

                currentAnimation = value;
            }
        }

        /// <summary>
        /// Creates a new instance of the Chaser enemy.
        /// </summary>
        public Chaser()
            : base()
        {
            // Radius is set before Initialize so that PhysicsManager.SpawnObject can place the
            // Chaser using its size.
            radius = 24;
            Color = Microsoft.Xna.Framework.Color.CornflowerBlue;
        }

        /// <summary>
        /// Sets the enemy's position and direction.
        /// </summary>
        public override void Initialize()
        {
            // The position must be set before FindTarget, which measures distances from it.
            position = PhysicsManager.SpawnObject(this, radius);
            rotation = 0f;
            FindTarget();

            base.Initialize();
        }

        /// <summary>
        /// Locates the closest hopper on the field.
        /// </summary>
        private void FindTarget()
        {
            // With no Hopper in PhysicsManager.Collection, target stays null, and
            // RotateTowardsHopper then leaves the rotation unchanged.
            Hopper closest = null;
            float closestDistance = float.MaxValue;

            // Find all active hoppers on field.
            foreach (var gameObject in PhysicsManager.Collection)
            {
                Hopper hopper = gameObject as Hopper;
                if (hopper != null)
                {
                    float distance = Vector2.Distance(hopper.Position, position);
                    // The strict comparison keeps the first Hopper found when two are at exactly
                    // the same distance.
                    if (distance < closestDistance)
                    {
                        closest = hopper;
                        closestDistance = distance;
                    }
                }
            }

            target = closest;
        }

        /// <summary>
        /// Moves the chaser towards its target and changes the sprite's animation.
        /// </summary>
        /// <param name="elapsedTime">Time elapsed in seconds.</param>
        public override void Update(float elapsedTime)
        {
            if (active)
            {
                // If the target has gone inactive, die.
                if (target != null && !target.Active)
                {
                    // Die is not followed by a return, so the rest of this frame's steering, timer
                    // and animation code still runs after the Chaser dies.
                    Die(null, false);
                }

                // Count down the lifespan, deactivate if about to time out.
                lifeTimer -= elapsedTime;
                // The check is strictly below zero, so the Chaser lasts at least 8 seconds; with
                // 1/60 s frames it dies on about frame 481.
                if (lifeTimer < 0)
                {
                    Die(null, false);
                }

                // Turn to face the target
                RotateTowardsHopper();

                // Calculate vector in game's orientation.
                Vector2 moveDirection = AngleToVector(rotation);
                // AngleToVector already returns a unit vector (sin, cos), so this normalize only
                // guards against rounding.
                moveDirection.Normalize();

                // Calculate vectors in sprite's orientation.
                Vector2 forward = new Vector2((float)Math.Sin(Rotation), -(float)Math.Cos(Rotation));
                Vector2 perpendicular = new Vector2(-forward.Y, forward.X);
                // The Y component is flipped to turn the (sin, cos) form into screen space, where
                // Y grows downward; for example, rotation 0 gives (0, 1) and then (0, -1), meaning
                // straight up.
                moveDirection.Y *= -1;

                // A zero-length vector would make Vector2.Normalize divide by zero, producing NaN
                // in the Acos and the velocity.
                if (moveDirection.LengthSquared() > 0)
                {
                    Vector2 normalizedDir = Vector2.Normalize(moveDirection);
                    // Acos of the dot product gives the unsigned angle in radians between the
                    // heading and forward, from 0 to pi; p then supplies the turning side.
                    float dot = (float)Math.Acos(Vector2.Dot(normalizedDir, forward));
                    float p = Vector2.Dot(normalizedDir, perpendicular) > 0 ? 1 : -1;
                    // A threshold of 0.001 radians keeps the sprite from jittering once it is
                    // already nearly aligned.
                    if (dot > 0.001f)
                    {
                        // The turn per frame is capped at 6 radians per second; at 1/60 s that is
                        // 0.1 radian.
                        Rotation += p * Math.Min(dot, elapsedTime * 6);
                    }

                    // Velocity always has magnitude SPEED, 250 pixels per second, regardless of
                    // frame time; the base Update is expected to apply it.
                    velocity = moveDirection * SPEED;
                }

                animationTimer += elapsedTime;

                // Frames advance every 0.2 s, so the four-frame loop repeats every 0.8 s;
                // resetting the timer to 0 discards any overshoot.
                if (animationTimer > .2f)
                {
                    currentAnimation++;

                    if (currentAnimation >= animationCount)
                        currentAnimation = 0;

                    animationTimer = 0f;
                }
            }

            // Call base functionality.
            base.Update(elapsedTime);
        }

        /// <summary>
        /// Rotates the Chaser towards the target if there is one.
        /// </summary>
        private void RotateTowardsHopper()
        {
            // Exit method if there is no target.
            if (target != null)
            {
                // Find difference of body and target.
                float xDifference = target.Position.X - position.X;
                // The Y difference is in screen coordinates, where positive Y points down.
                float yDifference = target.Position.Y - position.Y;

                // Find angle (cartesian style) in radians (-pi, pi]
                float angle = (float)Math.Atan2(yDifference, xDifference);

                // Correct angle for cartesian orientation.
                angle += MathHelper.PiOver2;

                // Find difference between target and current orientation.
                float delta = WrapAngle(angle - rotation);

                // Store the new rotation.
                rotation = WrapAngle(rotation + delta);
            }
        }

        /// <summary>
        /// Wraps an angle in radians between -PI and PI.
        /// </summary>
        /// <param name="radians">Angle to be wrapped.</param>
        /// <returns>Wrapped angle.</returns>
        public static float WrapAngle(float radians)
        {
            // Loops rather than a modulo are used so inputs many turns away still end in [-pi,
            // pi]; each pass costs one step per full turn.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }

            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }

            return radians;
        }

        /// <summary>
        /// Corrects for my weird implementation of the fighter ship
        /// </summary>
        /// <param name="angle">Angle in radians.</param>
        /// <returns>Vector representation of angle.</returns>
        public static Vector2 AngleToVector(float angle)
        {
            // This is sin/cos rather than cos/sin, so angle 0 maps to (0, 1) and positive angles
            // rotate toward +X.
            return new Vector2((float)Math.Sin(angle), (float)Math.Cos(angle));
        }

        /// <summary>
        /// Sets a random position along the outer edge of the play area.
        /// </summary>
        public override void Spawn()
        {
            base.Spawn();
        }

        /// <summary>
        /// Simple version of draw in case we need more control over standalone draw calls.
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="spriteBatch"></param>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, primaryTextures[currentAnimation], Color: Color);
        }

        /// <summary>
        /// Retrieves a message to be displayed when the Chaser is destroyed.
        /// </summary>
        /// <returns>Hopper death message.</returns>
        public override string GetDeathMessage()
        {
            // Next(3) returns 0 to 2, so the default branch is never reached with the current case
            // list.
            int randomValue = EnemyManager.RandomMath.Next(3);
            switch (randomValue)
            {
                case 0:
                    return "You gotta move faster than that";
                case 1:
                    return "Im watching you....";
                case 2:
                    return "TAG, you are it!";
                default:
                    return base.GetDeathMessage();
            }
        }

        /// <summary>
        /// Manages singleton dispose of asset, also creates particle explosion if the Chaser isn't being cleaned up.
        /// </summary>
        /// <param name="source">GameObject responsible for destroying this instance.</param>
        /// <param name="cleanupOnly">If true, no particles will be created..</param>
        public override void Die(GameObject source, bool cleanupOnly)
        {
            // Handle object creation.
            if (active && !cleanupOnly)
            {
                // Particles are created only for a Chaser that is still active and dying in play,
                // not during cleanup or on a repeated Die call.
                ParticleSystem.CreateParticles(position, 20, true);
            }

            base.Die(source, cleanupOnly);
        }

        /// <summary>
        /// Loads the Chaser's animation textures.
        /// </summary>
        /// <param name="contentManager">The content manager.</param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Validate arguments.
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            // The textures are named chaser0 to chaser3.
            for (int i = 0; i < animationCount; i++)
            {
                primaryTextures[i] = contentManager.Load<Texture2D>("Textures/chaser" + i);
            }
        }

        /// <summary>
        /// Simple method for helping with resource management.
        /// </summary>
        public static void UnloadContent()
        {
            // Clearing the shared static slots lets the textures be collected; Sprite returns null
            // until LoadContent runs again.
            for (int i = 0; i < animationCount; i++)
            {
                primaryTextures[i] = null;
            }
        }
    }
}
