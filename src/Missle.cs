/*
 * An enemy rocket that flies in a straight line away from one wall and dies on reaching any other
 * wall. It either starts on a wall chosen by PhysicsManager or copies the wall and position of the
 * Turret that launched it. Spawn turns that wall into a velocity and rotation. Update drops trail
 * particles every 0.1 and steps through four 128-pixel frames of a sprite strip every 0.2, both
 * counted in elapsedTime. The texture is one static field shared by every missile, so LoadContent
 * must run before any missile draws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarHop
{
    public class Missle : BaseEnemy
    {
        #region Constants
        /// <summary>
        /// Applied to the one nonzero velocity axis in Spawn, with its sign set by the wall.
        /// </summary>
        private const float SPEED = 550.0f;
        /// <summary>
        /// Interval between trail bursts, counted down by elapsedTime in Update.
        /// </summary>
        private const float PARTICLE_DELAY = 0.1f;
        #endregion

        #region Fields
        public static Texture2D primaryTexture;

        WallLocation wallLocation;
        /// <summary>
        /// Null for a free-standing missile; set only by the Turret constructor, and it changes how
        /// Initialize places the missile.
        /// </summary>
        Turret turret = null;

        float particleTimer = PARTICLE_DELAY;
        float animationTimer = 0;
        int currentAnimation = 0;
        const int animationCount = 4;
        #endregion

        #region Properties

        public override Texture2D Sprite { get { return primaryTexture; } }

        public WallLocation WallLocation
        {
            get { return wallLocation; }
            set { wallLocation = value; }
        }

        /// <summary>
        /// The setter keeps sourceRectangle in step with the frame: frame n starts at x = n * 128,
        /// so frame 3 covers x 384 to 512.
        /// </summary>
        public int CurrentAnimation
        {
            get { return currentAnimation; }
            set { currentAnimation = value;
            
            sourceRectangle = new Rectangle(currentAnimation * 128, 0, 128, 128);
            }
        }
        #endregion
     
        #region Constructors
        public Missle()
            : base()
        {
            interactBorders = true;
            // Free-standing missiles get radius 24; turret-launched ones get 12.
            radius = 24;
        }

        public Missle(Turret owner)
        {
            interactBorders = true;
            turret = owner;
            radius = 12;

            // Unlike the parameterless constructor, this one zeroes WarningTime and sets frame 0
            // through the property, so sourceRectangle is filled from the start.
            WarningTime = 0;
            CurrentAnimation = 0;
        }
        #endregion

        #region Methods
        public override void Initialize()
        {
            // A turret missile takes the turret's wall and position and returns early, so
            // base.Initialize runs only for free-standing missiles.
            if (turret != null)
            {
                wallLocation = turret.WallLocation;
                position = turret.Position;
                return;
            }
            else
            {
                wallLocation = PhysicsManager.SpawnObjectOnWall(this);
            }

            base.Initialize();
        }

        public override void Update(float elapsedTime)
        {
            // Fires on the first update at or below zero, then resets. With 0.016 per update,
            // seven decrements take 0.1 to -0.012, so particles appear on every eighth update.
            if (particleTimer <= 0)
            {
                ParticleSystem.CreateParticles(position, 10, false);
                particleTimer = PARTICLE_DELAY;
            }
            else
                particleTimer -= elapsedTime;

            //animation stuff
            animationTimer += elapsedTime;
            // Resetting to 0 rather than subtracting 0.2 drops any overshoot, so frames advance
            // slightly slower than every 0.2.
            if (animationTimer > 0.2f)
            {
                CurrentAnimation++;
                // The increment briefly sets frame 4 (x 512) before wrapping to 0. Nothing draws
                // in between, so only frames 0 to 3 are shown.
                if (CurrentAnimation >= animationCount)
                    
                    CurrentAnimation = 0;

                animationTimer = 0;
            }


            base.Update(elapsedTime);
        }

        public override void Spawn()
        {
            // Velocity points away from the starting wall and rotation turns the sprite to face
            // it. For example, TOP moves down at +550 on y with rotation pi. A wall value outside
            // these four cases leaves velocity and rotation as they were.
            switch (wallLocation)
            {
                case WallLocation.TOP:
                    Velocity = new Vector2(0, SPEED);
                    rotation = MathHelper.Pi;
                    break;
                case WallLocation.BOTTOM:
                    Velocity = new Vector2(0, -SPEED);
                    rotation = 0;
                    break;
                case WallLocation.LEFT:
                    Velocity = new Vector2(SPEED, 0);
                    rotation = (float)Math.PI / 2;
                    break;
                case WallLocation.RIGHT:
                    Velocity = new Vector2(-SPEED, 0);
                    rotation = -(float)Math.PI / 2;
                    break;
            }

            base.Spawn();
        }

        public override void Activate()
        {
            base.Activate();
        }

        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            // Builds the frame rectangle from currentAnimation directly, matching what the
            // CurrentAnimation setter stores.
            base.Draw(elapsedTime, spriteBatch, primaryTexture, new Rectangle(currentAnimation * 128, 0, 128, 128), this.Color);
        }

        public override String GetDeathMessage()
        {
            // Next(3) yields 0, 1 or 2, giving each of the three lines an equal chance.
            int rand = EnemyManager.RandomMath.Next(3);
            switch (rand)
            {
                case 0: return "KABLOOMEY!";
                case 1: return "Missle go boom";
                case 2: return "You just wanted to touch my pretty rocket trail didn't you..";
                default:
                    return base.GetDeathMessage();
            }
        }
        #endregion

        #region Overrides
        public override bool TouchWall(WallLocation wl)
        {
            // The missile's own starting wall is ignored, so it does not die the moment it
            // launches from that wall.
            if (wl == WallLocation)
                return false;

            Die(null, false);
            return base.TouchWall(wallLocation);
        }
        #endregion

        public override void Die(GameObject source, bool cleanupOnly)
        {
            // The burst appears only for a live missile dying in play; cleanup removals vanish
            // without particles.
            if (active && !cleanupOnly)
                ParticleSystem.CreateParticles(position, 30, true);

            base.Die(source, cleanupOnly);
        }

        #region Static Methods
        public static void LoadContent(ContentManager contentManager)
        {
            // Fails fast on a null manager before touching the shared texture.
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");
            primaryTexture = contentManager.Load<Texture2D>("Textures/rocket");
        }

        public static void UnloadContent()
        {
            // Clears the shared texture for every missile at once.
            primaryTexture = null;
        }

        #endregion
    }
}
