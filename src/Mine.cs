namespace AvatarHop
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Stationary enemy that spins in place and removes itself after MAX_LIFE_TIME seconds.
    /// </summary>
    public class Mine : BaseEnemy
    {
        /// <summary>
        /// Last known texture.
        /// </summary>
        public static Texture2D primaryTexture;

        /// <summary>
        /// Seconds that the mine should stay alive.
        /// </summary>
        private const float MAX_LIFE_TIME = 3.0f;

        /// <summary>
        /// Remaining seconds that the Mine should stay alive.
        /// </summary>
        private float lifeTimer = MAX_LIFE_TIME;

        /// <summary>
        /// Retrieves the texture of this Mine.
        /// </summary>
        public override Texture2D Sprite
        {
            get { return primaryTexture; }
        }

        /// <summary>
        /// Retrieves and sets the amount of time remaining before the Mine is removed from the field.
        /// </summary>
        public float LifeTimer { get { return lifeTimer; } set { lifeTimer = value; } }

        /// <summary>
        /// Mine Constructor.
        /// </summary>
        public Mine()
            : base()
        {
            radius = 24;
        }

        /// <summary>
        /// Sets the mine's position.
        /// </summary>
        public override void Initialize()
        {
            // PhysicsManager.SpawnObject picks the spot using the radius set in the constructor,
            // so the radius must be set first.
            position = PhysicsManager.SpawnObject(this, radius);
            
            base.Initialize();
        }

        /// <summary>
        /// Spins the Mine and counts down its lifetime.
        /// </summary>
        /// <param name="elapsedTime">Time elapsed in seconds.</param>
        public override void Update(float elapsedTime)
        {
            if (active)
            {
                // Remove self if count runs out.
                lifeTimer -= elapsedTime;

                // The spin is per update, not scaled by elapsedTime, so the spin speed follows the
                // frame rate: about 0.6 radian per second at 60 updates per second.
                rotation += .01f;

                // The check is strictly below zero, so a mine lasts slightly over 3 seconds.
                if (lifeTimer < 0f)
                {
                    // Remove self from manager.
                    Die(null, false); 
                }
            }

            base.Update(elapsedTime);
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
            base.Draw(elapsedTime, spriteBatch, primaryTexture, Color: Color);
        }

        /// <summary>
        /// Retrieves a message to be displayed when the Mine is destroyed.
        /// </summary>
        /// <returns>Hopper death message.</returns>
        public override string GetDeathMessage()
        {
            // Next(3) returns 0 to 2, so only the three listed messages occur.
            int randomValue = EnemyManager.RandomMath.Next(3);
            switch (randomValue)
            {
                case 0:
                    return "BOOM BABY!";
                case 1:
                    return "IMA BOMB!";
                case 2:
                    return "Sane people usually avoid me.";
                default:
                    return base.GetDeathMessage();
            }
        }

        /// <summary>
        /// Removes the Mine from the field.
        /// </summary>
        /// <param name="source">GameObject responsible for destroying this instance.</param>
        /// <param name="cleanupOnly">If true, the instance is only being cleaned up.</param>
        public override void Die(GameObject source, bool cleanupOnly)
        {
            base.Die(source, cleanupOnly);
        }

        /// <summary>
        /// Loads the Mine's texture.
        /// </summary>
        /// <param name="contentManager">The content manager.</param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Validate arguments.
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            // All mines share this one static texture, so it must be loaded before any mine is
            // drawn.
            primaryTexture = contentManager.Load<Texture2D>("Textures/mine");
        }

        /// <summary>
        /// Simple method for helping with resource management.
        /// </summary>
        public static void UnloadContent()
        {
            // Sprite returns null until LoadContent runs again.
            primaryTexture = null;
        }
    }
}
