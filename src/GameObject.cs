using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHop
{
    /// <summary>
    /// Base of everything that moves and collides in a round. PhysicsManager moves
    /// each active object by its velocity and asks both sides of a collision to Touch.
    /// </summary>
    public abstract class GameObject
    {
        #region Fields

        protected bool active;
        protected Vector2 position;
        protected Vector2 velocity;
        protected float radius;
        protected float rotation;
        protected bool interactBorders;

        #endregion

        #region Properties

        public bool Active
        {
            get { return active; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public float Radius
        {
            get { return radius; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// Whether the walls of PhysicsManager.Dimensions stop this object.
        /// </summary>
        public bool InteractBorders
        {
            get { return interactBorders; }
        }

        /// <summary>
        /// Set by PhysicsManager on a collision, cleared on the next Update.
        /// </summary>
        public bool CollidedThisFrame { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Activates the object and hands it to the PhysicsManager.
        /// </summary>
        public virtual void Initialize()
        {
            active = true;
            PhysicsManager.Collection.Add(this);
        }

        public virtual void Update(float elapsedTime)
        {
            CollidedThisFrame = false;
        }

        /// <summary>
        /// Returns true when this object collides with the target.
        /// </summary>
        public virtual bool Touch(GameObject target)
        {
            return true;
        }

        /// <summary>
        /// Returns true when the wall stops this object.
        /// </summary>
        public virtual bool TouchWall(WallLocation wall)
        {
            return true;
        }

        public virtual void Die(GameObject source, bool cleanupOnly)
        {
            if (active)
            {
                active = false;
                PhysicsManager.Collection.QueuePendingRemoval(this);
            }
        }

        /// <summary>
        /// Draws the sprite, or the part of it in sourceRectangle, centred on Position,
        /// turned by Rotation and scaled to the object's diameter.
        /// </summary>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite,
            Rectangle? sourceRectangle = null, Color? Color = null)
        {
            Rectangle source = sourceRectangle ?? sprite.Bounds;

            spriteBatch.Draw(sprite,
                position,
                source,
                Color ?? Microsoft.Xna.Framework.Color.White,
                rotation,
                new Vector2(source.Width / 2f, source.Height / 2f),
                radius * 2 / Math.Min(source.Width, source.Height),
                SpriteEffects.None,
                0f);
        }

        #endregion
    }
}
