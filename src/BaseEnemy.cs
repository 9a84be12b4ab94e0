using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarHop
{
    /// <summary>
    /// This class represents the enemy objects in the game, ie., things that need to be avoided
    /// </summary>
    public abstract class BaseEnemy : GameObject
    {
        #region Public Variables

        /// <summary>
        /// Texture displayed before the enemy spawns
        /// </summary>
        public static Texture2D warningTexture;

        /// <summary>
        /// Warning time for enemies before spawning
        /// </summary>
        public float WarningTime { get; set; }

        #endregion

        #region Private Variables
        private Color bgColor = Color.Red;
        /// <summary>
        /// This is the colour order for the flashing warning background.
        /// </summary>
        private Color[] availableColors = { Color.Red, Color.Yellow, Color.Orange };
        /// <summary>
        /// Starting at 1 while bgColor is Red makes the first step go to Orange. The sequence is
        /// Red, Orange, Red, Yellow, Orange, and so on.
        /// </summary>
        private int colorIndex = 1;
        private float colorTimer = 0;
        protected Rectangle? sourceRectangle = null;

        /// <summary>
        /// This is shared by all enemies: one second of warning before spawning.
        /// </summary>
        private static float WARNING_TIME = 1.0f;
        /// <summary>
        /// A single static instance is shared by every enemy. The first enemy to spawn or die stops
        /// the warning for all of them.
        /// </summary>
        private static SoundEffectInstance warningSoundEffect;
        private static Texture2D shieldTexture;

        private Color color = Color.White;
        #endregion

        #region Properties
        /// <summary>
        /// returns the actual sprite texture which is used to draw the object actual texture
        /// </summary>
        public abstract Texture2D Sprite { get; }

        /// <summary>
        /// tints the color of the object
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        } 
        #endregion

        #region Initialization

        /// <summary>
        /// Initialize the enemy
        /// </summary>
        public override void Initialize()
        {
            WarningTime = WARNING_TIME;

            // play the warning sound, again if it is no longer playing
            if (warningSoundEffect != null && warningSoundEffect.State != SoundState.Playing)
            {
                warningSoundEffect.Dispose();
                AudioManager.PlaySoundEffect("warning", false, out warningSoundEffect);
            }
            if (warningSoundEffect == null)
                AudioManager.PlaySoundEffect("warning", false, out warningSoundEffect);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Handles the flashing and spawning mechanics of the enemy
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void Update(float elapsedTime)
        {
            // if the enemy is's not already active, begin the warning process
            if (!active)
            {
                // The countdown only runs while inactive. An active enemy keeps the value reset
                // below and never respawns.
                WarningTime -= elapsedTime;

                // flash the warning background
                colorTimer += elapsedTime;
                // The colour steps every 0.3 s, which gives about three changes during a 1 s
                // warning.
                if (colorTimer >= 0.3f)
                {
                    colorIndex++;
                    if (colorIndex > availableColors.Length - 1)
                        colorIndex = 0;
                    colorTimer = 0;

                    bgColor = availableColors[colorIndex];
                }
            }

            if (WarningTime <= 0)
            {
                // Spawn must run once per enemy, because it adds the enemy to
                // PhysicsManager.Collection.
                Spawn();

                // stop warning sound effect
                if (warningSoundEffect != null)
                {
                    warningSoundEffect.Stop(true);
                    // The sound is disposed and set to null so the next Initialize creates a fresh
                    // instance.
                    warningSoundEffect.Dispose();
                    warningSoundEffect = null;
                }

                // This resets the timer, so the `<= 0` check stays false once the enemy is active.
                WarningTime = WARNING_TIME;
            }

            base.Update(elapsedTime);
        }

        /// <summary>
        /// Activate the character so it can begin moving
        /// </summary>
        public virtual void Activate()
        {
            active = true;
        }

        /// <summary>
        /// Spawns the enemy object
        /// </summary>
        public virtual void Spawn()
        {
            active = true;
            PhysicsManager.Collection.Add(this);
        }

        /// <summary>
        /// Draws warning texture or actual enemy based on current state.
        /// </summary>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite)
        {
            // The warning image is drawn only while counting down. The real sprite is drawn only
            // once active.
            if (!active && WarningTime > 0)
            {
                base.Draw(elapsedTime, spriteBatch, warningTexture, null, bgColor);
            }
            else if (active)
            {
                // otherwsie we draw the actual enemy if active
                base.Draw(elapsedTime, spriteBatch, sprite, sourceRectangle, Color);
            }
        }

        /// <summary>
        /// Gets the correct death message in case an avatar died from a certain enemy
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeathMessage()
        {
            return "You done got got!!!";
        }

        #endregion

        #region Collision Detection
        /// <summary>
        /// Collision detection code for object types
        /// </summary>
        /// <param name="target">The target to compare collisions with</param>
        /// <returns>true if touch resulted in death, false otherwise</returns>
        public override bool Touch(GameObject target)
        {
            if (target is Hopper)
            {
                Hopper p = target as Hopper;

                // The message is set before Die so it is in place when the death is handled.
                // DeathMessageShown is reset so the message shows again.
                p.DeathMessage = GetDeathMessage();
                p.DeathMessageShown = false;
                p.Die(this, false);
                // The enemy dies with the hopper. The active guard in Die means it cannot be
                // removed twice.
                Die(null, false);
                return true;

            }
            return false;
        }

        /// <summary>
        /// Handle the dying of the enemy
        /// </summary>
        /// <param name="source"></param>
        /// <param name="cleanupOnly"></param>
        public override void Die(GameObject source, bool cleanupOnly)
        {
            // when an enemy dies, we stop drawing it and queue it for removal in PhysicsManager and EnemyManager
            if (active)
            {
                active = false;
                // Removal is queued in both collections rather than done at once. The active flag
                // keeps it from being queued again.
                PhysicsManager.Collection.QueuePendingRemoval(this);
                EnemyManager.Collection.QueuePendingRemoval(this);

                // stop warning sound effect
                if (warningSoundEffect != null)
                {
                    warningSoundEffect.Stop(true);
                    warningSoundEffect.Dispose();
                    warningSoundEffect = null;
                }
            }
        } 

        #endregion

        #region Content Management

        /// <summary>
        /// Loads the content of the object
        /// </summary>
        /// <param name="contentManager"> the content manager </param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Make sure that the contentManager is not null
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");
 
            // These textures are static and shared by all enemies. This must be called before any
            // enemy is drawn.
            warningTexture = contentManager.Load<Texture2D>("Textures/warning");
            shieldTexture = contentManager.Load<Texture2D>("Textures/shield");
        }

        /// <summary>
        /// Unload all the content for this scene
        /// </summary>
        public static void UnloadContent()
        {
            warningTexture = null;
        }
        #endregion
    }
}
