#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// Collectible.
    /// </summary>
    public class Collectible : GameObject
    {
        /// <summary>
        /// Six animation frames, loaded as Textures/coin0 through Textures/coin5.
        /// </summary>
        private const int animationCount = 6;
        
        private float animationTimer = 0f;
        private int currentAnimation = 0;

        private int _value = 50;
        private Color color = Color.White;

        /// <summary>
        /// This array is static and shared by all coins. Its size must equal animationCount.
        /// </summary>
        public static Texture2D[] primaryTextures = new Texture2D[animationCount];

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Gets or set the current animation.
        /// </summary>
        public int CurrentAnimation
        {
            get { return currentAnimation; }
            set 
            {
                // Keeps the index inside primaryTextures, so valid values are 0 to 5.
                if (value < 0 || value >= animationCount)
                    throw new ArgumentOutOfRangeException("value");
                currentAnimation = value; 
            }
        }

        /// <summary>
        /// One shared Random avoids coins created close together getting the same time-based seed
        /// and the same rolls.
        /// </summary>
        private static Random RandomHelper = new Random();


        /// <summary>
        /// Initializes a new instance of the Collectible.
        /// </summary>
        public Collectible()
        {
            radius = 24f;
            // The position is chosen at construction time, not in Initialize.
            position = PhysicsManager.SpawnObject(this, radius);
                       
            // Next(0, 101) returns 0 to 100. Only 96 to 100 pass, which is 5 of 101 values (about
            // 5%). Those coins are green and worth 100 instead of 50.
            if (RandomHelper.Next(0, 101) > 95)
            {
                _value = 100;
                Color = Color.Green;

            }
                

        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Updates the specified collectible.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <remarks>Internally calls physics manager</remarks>
        public override void Update(float elapsedTime)
        {
            animationTimer += elapsedTime;

            // The frame advances once the timer exceeds 0.2 s. Resetting to 0 discards the
            // overshoot, so a full cycle takes slightly more than 1.2 s.
            if (animationTimer > 0.2f)
            {
                currentAnimation++;

                // Wraps from frame 5 back to frame 0.
                if (currentAnimation >= animationCount)
                    currentAnimation = 0;

                animationTimer = 0;
            }

            base.Update(elapsedTime);
        }

     
        /// <summary>
        /// Draws the specified collectible.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <param name="spriteBatch">The sprite batch.</param>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, primaryTextures[CurrentAnimation],
                null, Color);
        }


        /// <summary>
        /// Touch allows for two game objects to interact.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        /// <remarks>Meaning of "Touch" is implementation specific</remarks>
        public override bool Touch(GameObject target)
        {
            // Only a Hopper can collect a coin. Any other target is ignored.
            Hopper hopper = target as Hopper;

            if (hopper != null)
            {
                // The score is added before Die, and the collecting hopper is passed as the
                // source.
                hopper.Score += Value;

                AudioManager.PlaySoundEffect("coin");
                               

                Die(hopper, false);

                // Five particles burst from the coin's position.
                ParticleSystem.CreateParticles(position, 5, true);

                // Every coin adds one to the combo. The shown flag is reset so the new count can
                // be announced.
                hopper.Combo += 1;
                hopper.ComboMessageShown = false;
            }
            else
            {
                // Non-Hopper targets return false without reaching base.Touch.
                return false;
            }

            return base.Touch(target);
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

            for(int i = 0; i < animationCount; i++)
            {
                primaryTextures[i] = contentManager.Load<Texture2D>("Textures/coin" + i);
            }

        }


        /// <summary>
        /// Unloads the content
        /// </summary>
        public static new void UnloadContent()
        {
            for (int i = 0; i < animationCount; i++)
            {
                // Draw must not run after this, because the frame textures are now null.
                primaryTextures[i] = null;
            }
        }
    }
}
