#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// Spike.
    /// </summary>
    public class Spike : BaseEnemy
    {
        /// <summary>
        /// Each spike lives for 1.5 seconds of active updates, then removes itself.
        /// </summary>
        private const float MAX_LIFE_TIME = 1.5f;

        /// <summary>
        /// Texture for spikes.
        /// </summary>
        public static Texture2D primaryTexture;

        /// <summary>
        /// This is static, so all spikes share one tracked sound instance.
        /// </summary>
        private static SoundEffectInstance soundEffect;
        /// <summary>
        /// Every new spike starts with its full lifetime.
        /// </summary>
        private float lifeTimer = MAX_LIFE_TIME;

        private WallLocation wallLocation;

        /// <summary>
        /// Returns the current sprite.
        /// </summary>
        public override Texture2D Sprite
        {
            get { return primaryTexture; }
        }

        /// <summary>
        /// Gets or sets the lifetimer.
        /// </summary>
        public float LifeTimer
        {
            get { return lifeTimer; }
            set { lifeTimer = value; }
        }

        /// <summary>
        /// Gets or sets the wall location.
        /// </summary>
        public WallLocation WallLocation
        {
            get { return wallLocation; }
            set { wallLocation = value; }
        }


        /// <summary>
        /// Initializes a new instance of the Spike with a WallLocation and a Vector2.
        /// </summary>
        /// <param name="wl">The WallLocation.</param>
        /// <param name="location">The Vector2.</param>
        public Spike(WallLocation wl, Vector2 location)
        {
            // A fixed radius of 24, the same as a collectible.
            radius = 24f;
            wallLocation = wl;
            position = location;
        }

        /// <summary>
        /// Initializes a new instance of the Spike.
        /// </summary>
        public Spike()
        {
            radius = 24f;
            position = Vector2.Zero;
        }


        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Vector2.Zero means "not yet placed". A spike built at the origin therefore gets
            // moved onto a wall, and its wall location is replaced.
            if (position == Vector2.Zero)
            {
                wallLocation = PhysicsManager.SpawnObjectOnWall(this);
            }

            base.Initialize();
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <remarks>Internally calls physics manager</remarks>
        public override void Update(float elapsedTime)
        {
            if (active)
            {
                // The countdown only runs while the spike is active.
                lifeTimer -= elapsedTime;

                // The check is strictly below zero, so the spike dies on the first update after
                // the timer passes zero.
                if (lifeTimer < 0)
                {
                    // Expiry has no source object, and the spike is fully killed rather than just
                    // cleaned up.
                    Die(null, false);
                }
            }

            base.Update(elapsedTime);
        }

        /// <summary>
        /// Spawns this instance.
        /// </summary>
        public override void Spawn()
        {
            // The sound only restarts once the previous instance has stopped. Spikes spawned while
            // it plays stay silent.
            if (soundEffect != null && soundEffect.State != SoundState.Playing)
            {
                AudioManager.PlaySoundEffect("spike", false, out soundEffect);
            }

            // On the very first spawn there is no instance yet, so the sound plays
            // unconditionally.
            if (soundEffect == null)
            {
                AudioManager.PlaySoundEffect("spike", false, out soundEffect);    
            }
            

            base.Spawn();
        }

        /// <summary>
        /// Draws the specified spike.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <param name="spriteBatch">The sprite batch.</param>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, primaryTexture, null, Color);
        }


        /// <summary>
        /// Informs the caller what caused an object's death.
        /// </summary>
        public override string GetDeathMessage()
        {
            // Next(3) returns 0, 1 or 2, one value per message below.
            int selection = EnemyManager.RandomMath.Next(3);

            switch (selection)
            {
                case 0:
                    return "Spikes are generally hazardous to your health";
                case 1:
                    return "Pointed tips should be avoided";
                case 2:
                    return "I'm not even moving!!";

                default:
                    return base.GetDeathMessage();

            }
        }


        /// <summary>
        /// Informs the game object that it should die within a game.
        /// </summary>
        /// <param name="source">The source.</param>
        public override void Die(GameObject source, bool cleanupOnly)
        {
            base.Die(source, cleanupOnly);
        }


        /// <summary>
        /// Loads the content.
        /// </summary>
        /// <param name="contentManager">Content Manager</param>
        /// <exception cref="System.ArgumentNullException">contentManager was null.</exception>
        public static new void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");


            // This texture is shared by every spike and must be loaded before any spike is drawn.
            primaryTexture = contentManager.Load<Texture2D>("Textures/spike");
        }


        /// <summary>
        /// Unloads the content
        /// </summary>
        public static new void UnloadContent()
        {
            // After this, Sprite returns null until LoadContent runs again.
            primaryTexture = null;
        }
    }
}
