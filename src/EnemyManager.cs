using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHop
{
    /// <summary>
    /// Singleton controller for collection of enemies.
    /// </summary>
    public class EnemyManager : BatchRemovalCollection<BaseEnemy>
    {
        /// <summary>
        /// Seconds between difficulty level increases.
        /// </summary>
        private const float INCREASE_LEVEL_TIME = 5f;

        /// <summary>
        /// Highest difficulty level.
        /// </summary>
        private const int MAX_LEVEL = 7;

        /// <summary>
        /// Instance member.
        /// </summary>
        private static EnemyManager enemyManager = new EnemyManager();

        /// <summary>
        /// Randomizer.
        /// </summary>
        public static Random RandomMath = new Random();

        /// <summary>
        /// Timer for increasing the game speed.
        /// </summary>
        private float currentTime;

        /// <summary>
        /// Difficulty level.
        /// </summary>
        private int level = 1;

        /// <summary>
        /// Let the player get their bearings before making things happen.
        /// </summary>
        private float startTimer = 5f;

        /// <summary>
        /// Let the player get their bearings before making things happen.
        /// </summary>
        private bool startSpawning = false;

        /// <summary>
        /// Count of all enemies spawned.
        /// </summary>
        private int totalEnemyCount = 0;

        /// <summary>
        /// Property for accessing the collection.
        /// </summary>
        public static BatchRemovalCollection<BaseEnemy> Collection { get { return enemyManager; } }

        /// <summary>
        /// Shuts down the enemy manager (probably for player death or demo mode).
        /// </summary>
        private bool shutItDown;

        /// <summary>
        /// Private constructor. Singleton!
        /// </summary>
        private EnemyManager()
        {
        }

        /// <summary>
        /// Resets the game for another round.
        /// </summary>
        public static void Reset()
        {
            enemyManager.currentTime = 0;
            enemyManager.level = 1;
            enemyManager.startSpawning = false;
            enemyManager.startTimer = 5f;
            enemyManager.totalEnemyCount = 0;
            enemyManager.shutItDown = false;
        }

        /// <summary>
        /// Lets enemies spawned outside this class count toward the total.
        /// </summary>
        public static void AddToEnemyCount()
        {
            enemyManager.totalEnemyCount++;
        }

        public static int GetEnemyCount()
        {
            return enemyManager.totalEnemyCount;
        }

        /// <summary>
        /// Shuts down the enemy manager (probably for player death or demo mode).
        /// </summary>
        public static void ShutItDown()
        {
            enemyManager.shutItDown = true;
        }

        /// <summary>
        /// Updates each node in the Collection
        /// </summary>
        /// <param name="elapsedTime">The time in seconds that has passed since the last update call.</param>
        public static void Update(float elapsedTime)
        {
            // Validate that the singleton has been initialized.
            if (enemyManager == null)
                throw new InvalidOperationException("The enemy manager has not yet been initialized.");
            
            // Used to shut down the enemy manager from spawning new enemies..
            // Typically for showing off the menus without updating all the enemies
            if (!enemyManager.shutItDown)
            {
                // Spawns the enemies after 5 seconds delay
                if (enemyManager.startSpawning)
                {
                    // Control level speed increases.
                    if (enemyManager.level < MAX_LEVEL)
                    {
                        // The level rises once every 5 s of spawning, from 1 to MAX_LEVEL 7, which
                        // is reached 30 s after spawning begins.
                        enemyManager.currentTime += elapsedTime;
                        // Resetting currentTime to 0 drops the overshoot past 5 s.
                        if (enemyManager.currentTime >= INCREASE_LEVEL_TIME)
                        {
                            enemyManager.level++;
                            enemyManager.currentTime = 0;
                        }
                    }

                    // Spawn new enemies if currently less than expected for the level..
                    if (Collection.Count < enemyManager.level)
                    {
                        // Pick the kind of enemy by weighted chance.
                        int rand = RandomMath.Next(101);
                        // Next(101) yields 0 to 100; spike takes 0–15 (16/101), missile 16–50
                        // (35), mine 51–60, chaser 61–70, turret 71–80 (10 each), and a mass wave
                        // 81–100 (20).
                        if (rand <= 15)
                        {
                            Spike spike = new Spike();
                            spike.Initialize();
                            Collection.Add(spike);
                            enemyManager.totalEnemyCount += 1;
                        }

                        if (rand > 15 && rand <= 50)
                        {
                            Missle missle = new Missle();
                            missle.Initialize();
                            Collection.Add(missle);
                            enemyManager.totalEnemyCount += 1;
                        }

                        if (rand > 50 && rand <= 60)
                        {
                            Mine mine = new Mine();
                            mine.Initialize();
                            Collection.Add(mine);
                            enemyManager.totalEnemyCount += 1;
                        }

                        if (rand > 60 && rand <= 70)
                        {
                            Chaser chaser = new Chaser();
                            chaser.Initialize();
                            Collection.Add(chaser);
                            enemyManager.totalEnemyCount += 1;
                        }

                        if (rand > 70 && rand <= 80)
                        {
                            Turret turret = new Turret();
                            turret.Initialize();
                            Collection.Add(turret);
                            enemyManager.totalEnemyCount += 1;
                        }

                        // A mass wave adds 8, 10 or many enemies at once, well past the level cap;
                        // no more single spawns happen until the count drops below the level.
                        if (rand > 80)
                        {
                            int massChaos = RandomMath.Next(3);
                            if(massChaos == 0)
                            {
                                enemyManager.CreateSpikeWall();
                            }
                            if (massChaos == 1)
                            {
                                enemyManager.CreateMissleBlast();
                            }
                            if (massChaos == 2)
                            {
                                enemyManager.CreateMineField();
                            }
                        }
                    }
                }
                else
                {
                    // Count down to when we start spawning again.
                    enemyManager.startTimer -= elapsedTime;
                    // Spawning begins once the 5 s grace period has run out, and the timer is not
                    // reset until Reset is called.
                    if (enemyManager.startTimer <= 0f)
                    {
                        enemyManager.startSpawning = true;
                    }
                }
            }

            // Update all enemies in collection.
            foreach (BaseEnemy baseEnemy in Collection)
            {
                baseEnemy.Update(elapsedTime);
            }

            // Clean up the collection.
            Collection.ApplyPendingRemovals();
            // Removals are applied before spawns, so objects queued during this frame's updates
            // join after dead ones are purged.
            Collection.ApplyPendingSpawns();
        }

        private void CreateMissleBlast()
        {
            // A blast is always 8 missiles.
            for (int i = 0; i < 8; i++)
            {
                Missle missle = new Missle();
                missle.Initialize();
                Collection.Add(missle);
                enemyManager.totalEnemyCount++;
            }
        }

        private void CreateMineField()
        {
            // A field is always 10 mines.
            for (int i = 0; i < 10; i++)
            {
                Mine mine = new Mine();
                mine.Initialize();
                Collection.Add(mine);
                enemyManager.totalEnemyCount++;
            }
        }

        private void CreateSpikeWall()
        {
            int spikeSpacing = 60;

            WallLocation wallSpawnLocation = WallLocation.TOP;
            
            // Next(1,5) yields 1 to 4, so each of the four edges is equally likely.
            int wallValue = RandomMath.Next(1,5);

            switch (wallValue)
            {
                case 1:
                    wallSpawnLocation = WallLocation.BOTTOM;
                    break;
                case 2:
                    wallSpawnLocation = WallLocation.LEFT;
                    break;
                case 3:
                    wallSpawnLocation = WallLocation.RIGHT;
                    break;
                case 4:
                    wallSpawnLocation = WallLocation.TOP;
                    break;
            }
            
            // Spawn the wall along the chosen edge.
            int columns = PhysicsManager.Dimensions.Width / spikeSpacing;
            // The spacing is 60 pixels; with integer division, a 1280-wide field gives 21 spikes
            // along the top or bottom.
            int rows = PhysicsManager.Dimensions.Height / spikeSpacing;
            int y = 0;
            int x = 0;
            switch (wallSpawnLocation)
            {
                case WallLocation.TOP:
                    // The offset of 24 matches the enemy radius used elsewhere, keeping each spike
                    // inside the field edge.
                    y = PhysicsManager.Dimensions.Y + 24;
                    for (int c = 0; c < columns; c++)
                    {
                        x = PhysicsManager.Dimensions.X + (c * spikeSpacing) + 24;
                        Spike spike = new Spike(wallSpawnLocation, new Vector2(x, y));
                        // The rotation points each spike along the wall toward the field's
                        // interior; Initialize is called after the rotation is set.
                        spike.Rotation = MathHelper.Pi;
                        spike.Initialize();
                        Collection.Add(spike);
                        enemyManager.totalEnemyCount += 1;
                    }
                    break;

                case WallLocation.BOTTOM:
                    y = PhysicsManager.Dimensions.Y + PhysicsManager.Dimensions.Height - 24;
                    for (int c = 0; c < columns; c++)
                    {
                        x = PhysicsManager.Dimensions.X + (c * spikeSpacing) + 24;
                        Spike spike = new Spike(wallSpawnLocation, new Vector2(x, y));
                        spike.Rotation = 0;
                        spike.Initialize();
                        Collection.Add(spike);
                        enemyManager.totalEnemyCount += 1;
                    }
                    break;

                case WallLocation.LEFT:
                    x = PhysicsManager.Dimensions.X + 24;
                    for (int r = 0; r < rows; r++)
                    {
                        y = PhysicsManager.Dimensions.Y + (r * spikeSpacing) + 24;
                        Spike spike = new Spike(wallSpawnLocation, new Vector2(x, y));
                        spike.Rotation = MathHelper.PiOver2;
                        spike.Initialize();
                        Collection.Add(spike);
                        enemyManager.totalEnemyCount += 1;
                    }
                    break;

                case WallLocation.RIGHT:
                    x = PhysicsManager.Dimensions.X + PhysicsManager.Dimensions.Width - 24;
                    for (int r = 0; r < rows; r++)
                    {
                        y = PhysicsManager.Dimensions.Y + (r * spikeSpacing) + 24;
                        Spike spike = new Spike(wallSpawnLocation, new Vector2(x, y));
                        spike.Rotation = MathHelper.PiOver2 * -1;
                        spike.Initialize();
                        Collection.Add(spike);
                        enemyManager.totalEnemyCount += 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws each node in the collection.
        /// </summary>
        /// <param name="elapsedTime">Total elapsed milliseconds.</param>
        public static void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            // Iterate through each node in the collection and call its Draw method
            foreach (BaseEnemy baseEnemy in Collection)
            {
                baseEnemy.Draw(elapsedTime, spriteBatch, baseEnemy.Sprite);
            }
        }
    }
}
