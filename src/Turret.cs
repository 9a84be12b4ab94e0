/*
 * An enemy that sits on a wall of the play field and fires missiles for a limited time. Initialize
 * asks PhysicsManager to place it on a wall and keeps the side it returns. Each active Update
 * fires a Missle when the reload timer has run out and counts down its life, then calls Die once
 * that life is used up. The texture is static and shared by all turrets, so LoadContent must run
 * before any turret is drawn.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace AvatarHop
{
    #region Walls
    /// <summary>
    /// Values start at 1, so a default WallLocation of 0 names no wall.
    /// </summary>
    public enum WallLocation
    {
        TOP = 1,
        BOTTOM = 2,
        LEFT = 3,
        RIGHT = 4
    }
    #endregion

    public class Turret : BaseEnemy
    {
        #region Fields

        public override Texture2D Sprite
        {
            get { return primaryTexture; }
        }
        /// <summary>
        /// A 6 s life with a 0.5 s reload gives roughly a dozen missiles: one on the first active
        /// update, then one every half second.
        /// </summary>
        private const float MAX_LIFE_TIME = 6f;        
        private float lifeTimer = Turret.MAX_LIFE_TIME;
        public float LifeTimer
        {
            get { return this.lifeTimer; }
            set { this.lifeTimer = value; }
        }
        private const float RELOAD_TIME = 0.5f;
        private float reloadtime = 0f;

        public static Texture2D primaryTexture;

        private WallLocation wallLocation;
        public WallLocation WallLocation
        {
            get { return this.wallLocation; }
            set { this.wallLocation = value; }
        }
        #endregion

        public Turret()
        {
            base.radius = 24;
        }

        public override void Initialize()
        {
            wallLocation = PhysicsManager.SpawnObjectOnWall(this);
            base.Initialize();
        }

        public override void Update(float elapsedTime)
        {
            if (active)
            {
                // New missiles are queued as pending additions rather than added at once, and each
                // one is added to EnemyManager's enemy count.
                if (reloadtime <= 0f)
                {
                    Missle missle = new Missle(this);
                    missle.Initialize();
                    missle.Activate();
                    AudioManager.PlaySoundEffect("fire");
                    EnemyManager.Collection.QueuePendingAddition(missle);
                    EnemyManager.AddToEnemyCount();
                    reloadtime = RELOAD_TIME;
                }
                reloadtime -= elapsedTime;

                lifeTimer -= elapsedTime;
                
                // lifeTimer must go below zero, not just reach it, before the turret dies.
                if (lifeTimer < 0)
                    Die(null, false);

            }

            base.Update(elapsedTime);
        }

        public override void Spawn()
        {
            base.Spawn();
        }

        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, primaryTexture, null, Color);
        }


        #region Cause of Death

        public override string GetDeathMessage()
        {
            // Picks one of three turret lines by random index and uses the base message for any
            // other value.
            int i = EnemyManager.RandomMath.Next(3);
            switch (i)
            {
                case 0:
                    return "I shot one too many missles, sorryz";
                case 1:
                    return "Its a missle crossing, be careful!";
                case 2:
                    return "Just be glad they don't have homing capabilities";
                default:
                    return base.GetDeathMessage();
            }
        }

        public override void Die(GameObject source, bool cleanupOnly)
        {
            base.Die(source, cleanupOnly);
        }
        #endregion

        #region Inheritance

        /// <summary>
        /// Throws on a null manager; the texture it loads is shared by every turret.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            primaryTexture = contentManager.Load<Texture2D>("Textures/turret");
        }

        /// <summary>
        /// Only drops the shared reference; the asset itself stays with its content manager.
        /// </summary>
        public static void UnloadContent()
        {
            primaryTexture = null;
        }

        #endregion
    }
}
