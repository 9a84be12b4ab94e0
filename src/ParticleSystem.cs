/*
 * Keeps a single process-wide particle collection and exposes static methods to spawn, advance,
 * draw and texture its particles. LoadContent must supply the spark texture before Draw. The two
 * Create methods append randomly coloured particles. Update advances every particle and then calls
 * ApplyPendingRemovals once the loop is done, and Draw renders only particles whose Active flag is
 * set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarHop
{
    public class ParticleSystem : BatchRemovalCollection<Particle>
    {
        public static Texture2D particleTexture;

        /// <summary>
        /// Private so the static instance below is the only one; every caller reaches it through
        /// Collection and the static methods.
        /// </summary>
        private ParticleSystem()
        {
        }

        static ParticleSystem particleSystem = new ParticleSystem();
        public static Random RandomMath = new Random();

        public static BatchRemovalCollection<Particle> Collection
        {
            get { return particleSystem; }
        }

        public static void Update(float elapsedTime)
        {
            if (particleSystem == null)
                throw new InvalidOperationException(
                    "The particle manager has not yet been initialized.");

            foreach (Particle particle in Collection)
                particle.Update(elapsedTime);

            Collection.ApplyPendingRemovals();
        }

        public static void CreateParticles(Vector2 position, int numberOfParticles, bool useDelay)
        {
            for (int i = 0; i < numberOfParticles; i++)
            {
                // Angle is drawn uniformly from [0, 360).
                float angle = (float)RandomMath.NextDouble() * 360;
                float delay = 0;
                if (useDelay)
                {
                    // NextDouble() * 2 - 0.5 lies in [-0.5, 1.5) and negatives clamp to 0, so
                    // about a quarter of particles start at once; for example 0.1 gives -0.3,
                    // hence no delay, while 0.9 gives a delay of 1.3.
                    delay = (float)Math.Max(0, (RandomMath.NextDouble() * 2) - .5);
                }

                // Random.Next excludes its upper bound, so each channel falls in 0 to 254.
                Color startColor = new Color(
                    (byte)RandomMath.Next(0, 255),
                    (byte)RandomMath.Next(0, 255),
                    (byte)RandomMath.Next(0, 255));

                Particle newParticle = new Particle(position, angle, startColor, .75f, delay);
                Collection.Add(newParticle);
            }
        }

        public static void CreateLandingParticles(Vector2 position, bool top)
        {
            // The default spread is 65 to 89 degrees and top switches it to 90 to 114, since Next
            // excludes maxAngle.
            int minAngle = 65;
            int maxAngle = 90;

            if (top)
            {
                minAngle = 90;
                maxAngle = 115;
            }
            

            for (int i = 0; i < 20; i++)
            {
                
                float angle = RandomMath.Next(minAngle, maxAngle);
                // Even indices are negated, so ten of the twenty particles take the mirrored
                // angle; for example 80 becomes -80.
                if (i % 2 == 0)
                {
                    angle *= -1;
                }
                // Converted to radians here, so 80 degrees becomes about 1.396.
                angle = MathHelper.ToRadians(angle);


                
                // Life is at least 0.3 and at most just under 1.
                float life = (float)Math.Max(.15f * 2, RandomMath.NextDouble());
                // NextDouble() - 0.5 clamped at 0 means roughly half the burst starts at once and
                // the rest wait up to just under 0.5.
                float delay = (float)Math.Max(0,(RandomMath.NextDouble()-.5));

                Color startColor = new Color(
                    (byte)RandomMath.Next(0, 255),
                    (byte)RandomMath.Next(0, 255),
                    (byte)RandomMath.Next(0, 255));

                Particle newParticle = new Particle(position, angle, startColor, life, delay);
                newParticle.ExtraSpeed = 100;
                Collection.Add(newParticle);

            }
        }

        public static void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            // Particles are drawn in the order that they were added to the particle
            // system's collection.
            foreach (Particle particle in Collection)
                if (particle.Active)
                    particle.Draw(spriteBatch, particleTexture);
        }

        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            particleTexture = contentManager.Load<Texture2D>("Textures/spark");
        }

        public static void UnloadContent()
        {
            // Only drops this field's reference; LoadContent must run again before Draw has a
            // texture to pass.
            particleTexture = null;
        }
    }
}
