/*
 * Keeps one shared list of game objects and moves them each frame, handling contacts between
 * objects and the edges of a bounded play area. Update walks the list by index and asks
 * MoveAndCollide whether each object may take its velocity step. It then lets the borders cancel
 * or clamp that step, applies it, and finally flushes queued removals. MoveAndCollide relies on
 * Collide to fill the shared collisionResults list, which it then sorts by distance. The spawn
 * helpers draw random positions inside Dimensions from the shared RandomMath generator and retry
 * until nothing active overlaps. All state lives in a single private instance reached through
 * static members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarHop
{
    /// <summary>
    /// A collection of static physics functions. Modifies a provided GameObject's position based on its Velocity.
    /// </summary>
    public class PhysicsManager : BatchRemovalCollection<GameObject>
    {
        /// <summary>
        /// Caps the retries in both spawn helpers. After this many failed overlap checks they stop
        /// and keep whatever position they drew last.
        /// </summary>
        private const int findSpawnPointAttempts = 1000;

        /// <summary>
        /// The only instance, because the constructor is private. It is created when the type
        /// initializes, so Collection and every static method work on this same list.
        /// </summary>
        private static PhysicsManager physicsManager = new PhysicsManager();

        public static BatchRemovalCollection<GameObject> Collection
        {
            get
            {
                return physicsManager;
            }
        }

        public static Random RandomMath = new Random();

        /// <summary>
        /// Play-area bounds used by spawning and by the border checks in Update. Reading without an
        /// instance gives Rectangle.Empty, but writing throws.
        /// </summary>
        public static Rectangle Dimensions
        {
            get
            {
                return physicsManager != null ? physicsManager.dimensions : Rectangle.Empty;
            }
            set
            {
                if (physicsManager == null)
                    throw new InvalidOperationException("The physics manager has not yet been initialized.");

                physicsManager.dimensions = value;
            }
        }

        /// <summary>
        /// A 2048 by 2048 square at the origin until Dimensions is set.
        /// </summary>
        private Rectangle dimensions = new Rectangle(0, 0, 2048, 2048);

        /// <summary>
        /// Scratch list reused by every Collide call. It is cleared at the start of each call and
        /// read by MoveAndCollide right afterwards, so it only describes the most recent query.
        /// </summary>
        private List<CollisionResult> collisionResults = new List<CollisionResult>();

        private PhysicsManager() { }

        /// <summary>
        /// Picks a random position in the provided Dimensions to spawn the text.
        /// </summary>
        public static Vector2 SpawnText(float radius)
        {
            // Random.Next(n) yields 0 to n-1 and throws if n is negative. With the default bounds
            // and radius 100, X ranges from 36 to 1983 and Y from 36 to 2011. The position is not
            // checked against other objects.
            Vector2 position = new Vector2(36 + Dimensions.X +
                        RandomMath.Next((int)Math.Floor(Dimensions.Width - (Dimensions.X + radius))),
                        36 + Dimensions.Y +
                        RandomMath.Next((int)Math.Floor((double)(Dimensions.Height - (Dimensions.Y + 72))))
                        );

            return position;
        }

        /// <summary>
        /// Picks a spot in the provided Dimensions to spawn the object within without intersecting any other GameObjects.
        /// </summary>
        /// <param name="spawnedObject">The object to be spawned.</param>
        /// <param name="radius">The radius of the object.</param>
        public static Vector2 SpawnObject(GameObject spawnedObject, float radius)
        {
            // Each candidate keeps the whole circle inside the bounds. With the default area and
            // radius 32, Next(1984) yields 0 to 1983, so X and Y range from 32 to 2015 and the
            // edge stays within 0 to 2048. The result is only returned; the caller must assign it.
            Vector2 position = new Vector2(radius + Dimensions.X +
                RandomMath.Next((int)Math.Floor(Dimensions.Width - Dimensions.X - radius * 2)),
                radius + Dimensions.Y +
                RandomMath.Next((int)Math.Floor(Dimensions.Height - Dimensions.Y - radius * 2)));

            // Each pass tests the current candidate against every active object other than the one
            // being spawned and stops at the first clear spot. If all 1000 checks fail, the
            // candidate drawn after the final check is returned without being tested.
            for (int i = 0; i < findSpawnPointAttempts; i++)
            {
                bool found = true;
                if (found)
                {
                    foreach (GameObject o in physicsManager)
                    {
                        if (o.Active && o != spawnedObject)
                        {
                            if (CollisionMath.CircleCircleIntersect(position, radius, o.Position, o.Radius))
                            {
                                found = false;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    break;
                }

                position = new Vector2(radius + Dimensions.X +
                    RandomMath.Next((int)Math.Floor(Dimensions.Width - Dimensions.X - radius * 2)),
                    radius + Dimensions.Y +
                    RandomMath.Next((int)Math.Floor(Dimensions.Height - Dimensions.Y - radius * 2)));
            }
            return position;
        }

        public static WallLocation SpawnObjectOnWall(GameObject gameObject)
        {
            Vector2 position = Vector2.Zero;
            WallLocation wall;
            // Random.Next(0, 5) yields 0 to 4, and both 0 and 4 map to TOP. The top wall is
            // therefore chosen with chance 2/5 and each other wall with 1/5.
            int wallPick = RandomMath.Next(0, 5);

            switch (wallPick)
            {
                case 1:
                    wall = WallLocation.BOTTOM;
                    break;
                case 2:
                    wall = WallLocation.LEFT;
                    break;
                case 3:
                    wall = WallLocation.RIGHT;
                    break;
                case 4:
                    wall = WallLocation.TOP;
                    break;
                default:
                    wall = WallLocation.TOP;
                    break;
            }

            // The object is inset by its radius from the chosen wall and placed at a random spot
            // along it. Its Rotation is set per wall: Pi on top, 0 on bottom, PiOver2 on the left
            // and -PiOver2 on the right.
            switch (wall)
            {
                case WallLocation.TOP:
                    position.Y = Dimensions.Y + gameObject.Radius;
                    position.X = gameObject.Radius + Dimensions.X +
                        RandomMath.Next((int)Math.Floor(Dimensions.Width - gameObject.Radius * 2));

                    gameObject.Rotation = MathHelper.Pi;
                    break;

                case WallLocation.BOTTOM:
                    position.Y = Dimensions.Y + Dimensions.Height - gameObject.Radius;
                    // The same range as the top wall.
                    position.X = gameObject.Radius + Dimensions.X +
                        RandomMath.Next((int)Math.Floor(Dimensions.Width - gameObject.Radius * 2));

                    gameObject.Rotation = 0;
                    break;
                case WallLocation.LEFT:
                    position.Y = gameObject.Radius + Dimensions.Y +
                        RandomMath.Next((int)Math.Floor(Dimensions.Height - gameObject.Radius * 2));
                    position.X = Dimensions.X + gameObject.Radius;

                    gameObject.Rotation = MathHelper.PiOver2;
                    break;

                case WallLocation.RIGHT:
                    position.Y = gameObject.Radius + Dimensions.Y +
                        RandomMath.Next((int)Math.Floor(Dimensions.Height - gameObject.Radius * 2));
                    position.X = Dimensions.X + Dimensions.Width - gameObject.Radius;

                    gameObject.Rotation = -MathHelper.PiOver2;
                    break;
            }
            // Same retry scheme as SpawnObject, but each failure also redraws the wall. Rotation
            // is rewritten on every attempt and ends up matching the returned wall, while Position
            // is written only after the loop.
            for (int i = 0; i < findSpawnPointAttempts; i++)
            {
                bool found = true;
                if (found)
                {
                    foreach (GameObject o in physicsManager)
                    {
                        if (o.Active && o != gameObject)
                        {
                            if (CollisionMath.CircleCircleIntersect(position, gameObject.Radius, o.Position, o.Radius))
                            {
                                found = false;
                                break;
                            }
                        }
                    }
                }

                if (found)
                {
                    break;
                }
                wallPick = RandomMath.Next(0, 5);

                switch (wallPick)
                {
                    case 1:
                        wall = WallLocation.BOTTOM;
                        break;
                    case 2:
                        wall = WallLocation.LEFT;
                        break;
                    case 3:
                        wall = WallLocation.RIGHT;
                        break;
                    case 4:
                        wall = WallLocation.TOP;
                        break;
                    default:
                        wall = WallLocation.TOP;
                        break;
                }

                switch (wall)
                {
                    case WallLocation.TOP:
                        position.Y = Dimensions.Y + gameObject.Radius;
                        position.X = gameObject.Radius + Dimensions.X +
                            RandomMath.Next((int)Math.Floor(Dimensions.Width - gameObject.Radius * 2));

                        gameObject.Rotation = MathHelper.Pi;
                        break;

                    case WallLocation.BOTTOM:
                        position.Y = Dimensions.Y + Dimensions.Height - gameObject.Radius;
                        position.X = gameObject.Radius + Dimensions.X +
                            RandomMath.Next((int)Math.Floor(Dimensions.Width - gameObject.Radius * 2));

                        gameObject.Rotation = 0;
                        break;
                    case WallLocation.LEFT:
                        position.Y = gameObject.Radius + Dimensions.Y +
                            RandomMath.Next((int)Math.Floor(Dimensions.Height - gameObject.Radius * 2));
                        position.X = Dimensions.X + gameObject.Radius;

                        gameObject.Rotation = MathHelper.PiOver2;
                        break;

                    case WallLocation.RIGHT:
                        position.Y = gameObject.Radius + Dimensions.Y +
                            RandomMath.Next((int)Math.Floor(Dimensions.Height - gameObject.Radius * 2));
                        position.X = Dimensions.X + Dimensions.Width - gameObject.Radius;

                        gameObject.Rotation = -MathHelper.PiOver2;
                        break;
                }
            }

            gameObject.Position = position;
            return wall;
        }

        /// <summary>
        /// Updates each GameObject's position using its velocity.
        /// This function will not deal with any collisions.
        /// </summary>
        /// <param name="elapsedTime">How much time has passed since in seconds.</param>
        public static void Update(float elapsedTime)
        {
            if (physicsManager == null)
                throw new InvalidOperationException("The physics manager has not yet been initialized.");

            // Indexed pass over the live list. An object already flagged CollidedThisFrame skips
            // MoveAndCollide and keeps its full step.
            for (int i = 0; i < physicsManager.Count; i++)
            {
                if (physicsManager[i].Active)
                {
                    // from v = d / t, v * t = d
                    Vector2 movement = physicsManager[i].Velocity * elapsedTime;

                    if (!physicsManager[i].CollidedThisFrame)
                    {
                        // Returns Vector2.Zero when both objects in a contact accept it, so the
                        // object stays put this frame; otherwise the step is unchanged.
                        movement = MoveAndCollide(physicsManager[i], movement);
                    }

                    // if this object can interact with the borders
                    if (physicsManager[i].InteractBorders)
                    {
                        // only check if we are actually moving along the axis
                        if (movement.X != 0)
                        {
                            // in which direction is the object moving
                            if (movement.X < 0)
                            {
                                // The border test uses the current position, not the moved one,
                                // and runs only for the axis the object moves along. TouchWall
                                // decides whether the wall stops the object, and a true result
                                // cancels the X step.
                                if (physicsManager[i].Position.X - physicsManager[i].Radius <= Dimensions.X)
                                {
                                    if (physicsManager[i].TouchWall(WallLocation.LEFT))
                                    {
                                        movement.X = 0;
                                    }
                                }
                            }
                            else
                            {
                                if (physicsManager[i].Position.X + physicsManager[i].Radius >= Dimensions.X + Dimensions.Width)
                                {
                                    if (physicsManager[i].TouchWall(WallLocation.RIGHT))
                                    {
                                        movement.X = 0;
                                    }
                                }
                            }
                        }
                        if (movement.Y != 0)
                        {
                            if (movement.Y < 0)
                            {
                                if (physicsManager[i].Position.Y - physicsManager[i].Radius <= Dimensions.Y)
                                {
                                    if (physicsManager[i].TouchWall(WallLocation.TOP))
                                    {
                                        // A stopped vertical step is replaced by the distance that
                                        // puts the edge exactly on the wall. With top 0, radius 10
                                        // and Y at 4, movement.Y becomes 6 and the object ends at
                                        // Y = 10.
                                        movement.Y = Dimensions.Y + physicsManager[i].Radius - physicsManager[i].Position.Y;
                                    }
                                }
                            }
                            else
                            {
                                if (physicsManager[i].Position.Y + physicsManager[i].Radius >= Dimensions.Y + Dimensions.Height)
                                {
                                    if (physicsManager[i].TouchWall(WallLocation.BOTTOM))
                                    {
                                        // With a 2048-high area, radius 10 and Y at 2045,
                                        // movement.Y becomes -7 and the object ends at Y = 2038,
                                        // its edge on the border.
                                        movement.Y = Dimensions.Y + Dimensions.Height - physicsManager[i].Radius - physicsManager[i].Position.Y;
                                    }
                                }
                            }
                        }
                    }

                    physicsManager[i].Position += movement;
                }
            }
            // Removals queued during the pass are applied only after every object has moved.
            Collection.ApplyPendingRemovals();
        }

        /// <summary>
        /// Moves the given GameObject by the movement vector if there is no collision, otherwise
        /// it returns a vector of zero length.
        /// </summary>
        /// <param name="gameObject">the given GameObject</param>
        /// <param name="movement">how far you want to go, if possible</param>
        private static Vector2 MoveAndCollide(GameObject gameObject, Vector2 movement)
        {
            if (physicsManager == null)
                throw new InvalidOperationException("The physics manager has not yet been initialized.");

            if (gameObject == null)
                throw new ArgumentNullException("gameObject");

            // Inactive objects keep their movement untouched; Collide would report no results for
            // them anyway.
            if (!gameObject.Active)
                return movement;

            // predict the future state
            Collide(gameObject, movement);

            // there is a collision if any of the future collision results are less than a good portion of the collision radius 
            // away from the future position
            if (physicsManager.collisionResults.Count > 0)
            {
                // Sorting by ascending distance offers the contact to the nearest overlapping
                // object first.
                physicsManager.collisionResults.Sort(
                    new Comparison<CollisionResult>(CollisionResult.Compare));

                foreach (CollisionResult result in physicsManager.collisionResults)
                {
                    // A contact counts only when both Touch calls return true, and the first such
                    // pair ends the search. Both objects are then flagged CollidedThisFrame, so
                    // Update skips MoveAndCollide for the other object when its turn comes.
                    if (gameObject.Touch(result.GameObject) && result.GameObject.Touch(gameObject))
                    {
                        // there is a collision
                        gameObject.CollidedThisFrame = result.GameObject.CollidedThisFrame = true;

                        return Vector2.Zero;
                    }
                }
            }

            return movement;
        }

        public static void Collide(GameObject gameObject, Vector2 movement)
        {
            if (physicsManager == null)
                throw new InvalidOperationException("The physics manager has not yet been initialized.");

            // Results are cleared before the argument checks, so a throwing or inactive call still
            // leaves the list empty.
            physicsManager.collisionResults.Clear();

            if (gameObject == null)
                throw new ArgumentNullException("gameObject");

            if (!gameObject.Active)
                return;

            float movementLength = movement.Length();

            // loop over all other GameObjects to see if we collide with any
            foreach (GameObject o2 in physicsManager)
            {
                if (gameObject != o2 && o2.Active)
                {
                    Vector2 nextPosition = gameObject.Position + movement;

                    float distance = Vector2.Distance(nextPosition, o2.Position);

                    // Near-miss test. With radii 20 for the other object and 16 for this one, a
                    // distance of 76 gives 76 - 10 + 8 = 74, which is within 75. It runs before
                    // the overlap test, so actual hits qualify too.
                    if (distance - o2.Radius / 2 + gameObject.Radius / 2 <= 75)
                    {
                        Hopper h = o2 as Hopper;
                        Collectible c = gameObject as Collectible;
                        Missle m = gameObject as Missle;
                        Mine mi = gameObject as Mine;
                        Chaser ch = gameObject as Chaser;

                        // CloseCall fires only when the other object is a Hopper and the moving
                        // object is a Missle, Mine or Chaser and not a Collectible.
                        if (h != null && c == null)
                        {
                            if (m != null || mi != null || ch != null)
                            {
                                h.CloseCall();
                            }
                        }
                    }

                    // if the distance between our predicted position
                    // is actually within the combined radius of the 
                    // other GameObject, then put the CollisionResult in the list
                    if (distance <= o2.Radius + gameObject.Radius)
                    {
                        // Overlap is judged at the predicted position, so with radii 20 and 16 any
                        // distance up to 36 is recorded. Normal is always Vector2.Zero; only
                        // Distance and the other object carry data.
                        physicsManager.collisionResults.Add(new CollisionResult
                        {
                            Distance = distance,
                            Normal = Vector2.Zero,
                            GameObject = o2
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any pixel position is non-transparent in both textures, copying both
        /// textures' pixel data out on every call. Texture2D.Bounds always starts at (0,0), so the
        /// compared region is the top-left corner the two share. For example, a 64x64 and a 32x48
        /// texture compare their first 32x48 pixels.
        /// </summary>
        private static bool PerPixelCollision(Texture2D a, Texture2D b)
        {
            // Get Color data of each Texture
            Color[] bitsA = new Color[a.Width * a.Height];
            a.GetData(bitsA);
            Color[] bitsB = new Color[b.Width * b.Height];
            b.GetData(bitsB);

            // Calculate the intersecting rectangle
            int x1 = Math.Max(a.Bounds.X, b.Bounds.X);
            int x2 = Math.Min(a.Bounds.X + a.Bounds.Width, b.Bounds.X + b.Bounds.Width);

            int y1 = Math.Max(a.Bounds.Y, b.Bounds.Y);
            int y2 = Math.Min(a.Bounds.Y + a.Bounds.Height, b.Bounds.Y + b.Bounds.Height);

            // For each single pixel in the intersecting rectangle
            for (int y = y1; y < y2; ++y)
            {
                // Pixel arrays are row-major, so each lookup is the column plus the row times that
                // texture's own width.
                for (int x = x1; x < x2; ++x)
                {
                    // Get the color of both pixels at this point
                    Color colorA = bitsA[x - a.Bounds.X + (y - a.Bounds.Y) * a.Width];
                    Color colorB = bitsB[x - b.Bounds.X + (y - b.Bounds.Y) * b.Width];

                    // If both pixels are not completely transparent,
                    if (colorA.A != 0 && colorB.A != 0)
                    {
                        // then an intersection has been found
                        return true;
                    }
                }
            }

            // No intersection found
            return false;
        }

        /// <summary>
        /// One overlap found by Collide. Compare orders results by ascending Distance for the sort
        /// in MoveAndCollide.
        /// </summary>
        private struct CollisionResult
        {
            public float Distance;
            public Vector2 Normal;
            public GameObject GameObject;

            public static int Compare(CollisionResult a, CollisionResult b)
            {
                return a.Distance.CompareTo(b.Distance);
            }
        }
    }
}
