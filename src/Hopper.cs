#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// One player's character: walks along the floor or the ceiling and jumps from one to
    /// the other.
    /// </summary>
    public class Hopper : GameObject
    {
        #region Constants

        /// <summary>
        /// SaveManager.GetLockedVariations hard-codes this count.
        /// </summary>
        public const int Variations = 26;

        public static readonly string[] NAMES =
        {
            "Ace", "Blip", "Cosmo", "Dash", "Echo", "Fizz", "Gizmo", "Hopper", "Iggy",
            "Jinx", "Kip", "Loop", "Mojo", "Nibbles", "Ozzy", "Pogo", "Quincy", "Rocket",
            "Sprocket", "Tank", "Uno", "Vex", "Wobble", "Xeno", "Yoyo", "Zippy"
        };

        /// <summary>
        /// Pixels per second along the wall, and across the arena in a jump.
        /// </summary>
        private const float WALK_SPEED = 300f;
        private const float JUMP_SPEED = 800f;

        /// <summary>
        /// Each variation's texture holds the hopper in its top-left cell.
        /// </summary>
        private const int CELL_SIZE = 64;

        #endregion

        #region Fields

        public static Texture2D[] primaryTextures = new Texture2D[Variations];

        public PlayerIndex? playerIndex;
        public int totalCoins;
        public int totalJumps;

        private Rectangle safeArea;

        #endregion

        #region Properties

        public int Variation { get; set; }
        public int Score { get; set; }

        /// <summary>
        /// Coins taken since the last landing.
        /// </summary>
        public int Combo { get; set; }
        public bool ComboMessageShown { get; set; }

        public bool CloseCallTriggered { get; set; }

        /// <summary>
        /// False from a close call until the round's slow motion is over.
        /// </summary>
        public bool CloseCallDone { get; set; } = true;

        public string DeathMessage { get; set; }
        public bool DeathMessageShown { get; set; }
        public bool Jumping { get; set; }

        #endregion

        #region Initialization

        public Hopper(Rectangle safeArea)
        {
            this.safeArea = safeArea;
            radius = GameplayScreen.BARRIER_SIZE;
            interactBorders = true;
        }

        /// <summary>
        /// Stands the hopper on the floor, each player a fifth of the width further right.
        /// </summary>
        public override void Initialize()
        {
            position = new Vector2(safeArea.X + safeArea.Width * ((int)playerIndex.Value + 1) / 5f,
                safeArea.Bottom - radius);
            rotation = 0;

            base.Initialize();
        }

        /// <summary>
        /// Back on the floor at its place, keeping its score.
        /// </summary>
        public void Respawn()
        {
            Jumping = false;
            velocity = Vector2.Zero;

            Initialize();
        }

        #endregion

        #region Input

        /// <summary>
        /// Walks while Left or Right is held, and jumps at the opposite wall on A (Space).
        /// </summary>
        public void HandleInput(InputState input)
        {
            if (Jumping)
                return;

            GamePadState gamePad = input.CurrentGamePadStates[(int)playerIndex.Value];
            bool keyboard = playerIndex == PlayerIndex.One;

            bool left = gamePad.IsButtonDown(Buttons.DPadLeft) ||
                gamePad.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                (keyboard && input.CurrentKeyboardState.IsKeyDown(Keys.Left));
            bool right = gamePad.IsButtonDown(Buttons.DPadRight) ||
                gamePad.IsButtonDown(Buttons.LeftThumbstickRight) ||
                (keyboard && input.CurrentKeyboardState.IsKeyDown(Keys.Right));

            velocity.X = left == right ? 0 : (left ? -WALK_SPEED : WALK_SPEED);

            PlayerIndex player;
            if (input.IsNewButtonPress(Buttons.A, playerIndex, out player) ||
                input.IsNewKeyPress(Keys.Space, playerIndex, out player))
            {
                Jumping = true;
                totalJumps++;
                // Rotation 0 stands on the floor, Pi hangs from the ceiling.
                velocity = new Vector2(0, rotation == 0 ? -JUMP_SPEED : JUMP_SPEED);
            }
        }

        #endregion

        #region Collision

        public override bool Touch(GameObject target)
        {
            // The coin adds its own value to the score.
            if (target is Collectible)
                totalCoins++;

            return base.Touch(target);
        }

        /// <summary>
        /// Every wall stops the hopper; the ceiling or the floor ends a jump.
        /// </summary>
        public override bool TouchWall(WallLocation wall)
        {
            if (Jumping && (wall == WallLocation.TOP || wall == WallLocation.BOTTOM))
            {
                bool top = wall == WallLocation.TOP;

                Jumping = false;
                velocity.Y = 0;
                rotation = top ? MathHelper.Pi : 0;
                ParticleSystem.CreateLandingParticles(position, top);
                Combo = 0;
            }

            return base.TouchWall(wall);
        }

        /// <summary>
        /// An enemy passed near: worth 50 once per slow motion, while jumping.
        /// </summary>
        public void CloseCall()
        {
            if (Jumping && CloseCallDone)
            {
                Score += 50;
                CloseCallTriggered = true;
                CloseCallDone = false;
            }
        }

        public override void Die(GameObject source, bool cleanupOnly)
        {
            if (active && !cleanupOnly)
                ParticleSystem.CreateParticles(position, 30, true);

            base.Die(source, cleanupOnly);
        }

        #endregion

        #region Draw

        public void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, primaryTextures[Variation],
                new Rectangle(0, 0, CELL_SIZE, CELL_SIZE));
        }

        /// <summary>
        /// The winner is shown at the end of a round even though it is no longer active.
        /// </summary>
        public void DrawWinner(float elapsedTime, SpriteBatch spriteBatch)
        {
            Draw(elapsedTime, spriteBatch);
        }

        #endregion

        #region Content

        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            for (int i = 0; i < Variations; i++)
                primaryTextures[i] = contentManager.Load<Texture2D>("Textures/hopper" + i);
        }

        #endregion
    }
}
