/*
 * Runs the hopper selection screen, where four panels split the title-safe area into quadrants.
 * Any controller joins its own panel with A and cycles its hopper with left and right; only the
 * controlling player can start or leave. LoadContent must run before Draw, since it sizes the
 * panels, activates the controlling player's panel and loads the font, background and Hopper
 * textures. Start is refused while any panel shows a variation from the locked list fetched at
 * construction. Otherwise the panel array itself is handed to the gameplay screen along with the
 * game mode.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using XL = EasyStorage;

namespace AvatarHop
{
    class PlayerSelectScreen : GameScreen
    {
        private float pauseAlpha;

        private SpriteFont playerFont;
        Rectangle safeArea;
        Texture2D background;
        ContentManager content;

        const string HELP2 = "Use the DPAD or Left Analog Stick to Change Hoppers";
        const string START = "Press Start to Begin!";

        /// <summary>
        /// Variations that block starting, fetched once in the constructor and not refreshed while
        /// the screen is open.
        /// </summary>
        List<VariationUnlock> Locked_Variations;

        /// <summary>
        /// One panel per controller, ordered by PlayerIndex value, so the input handlers use
        /// (int)playerIndex directly as the array index.
        /// </summary>
        PlayerSelectArea[] playerAreas = new PlayerSelectArea[]{
            new PlayerSelectArea(PlayerIndex.One),
            new PlayerSelectArea(PlayerIndex.Two),
            new PlayerSelectArea(PlayerIndex.Three),
            new PlayerSelectArea(PlayerIndex.Four)
        };

        GameModes GameMode;

        public PlayerSelectScreen(GameModes gameMode)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // SaveManager is asked for a different locked set in trial mode than in the full game.
            if (Guide.IsTrialMode)
            {
                Locked_Variations = SaveManager.GetLockedVariations(true);
            }
            else
            {
                Locked_Variations = SaveManager.GetLockedVariations(false);
            }

            GameMode = gameMode;
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            safeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Quadrants in reading order. With a safe area at (64, 36) sized 1152 by 648, each
            // panel is 576 by 324 and the fourth starts at (640, 360).
            playerAreas[0].Area = new Rectangle(
                safeArea.X,
                safeArea.Y,
                safeArea.Width / 2,
                safeArea.Height / 2);

            playerAreas[1].Area = new Rectangle(
                safeArea.X + safeArea.Width / 2,
                safeArea.Y,
                safeArea.Width / 2,
                safeArea.Height / 2);

            playerAreas[2].Area = new Rectangle(
                safeArea.X,
                safeArea.Y + safeArea.Height / 2,
                safeArea.Width / 2,
                safeArea.Height / 2);

            playerAreas[3].Area = new Rectangle(
                safeArea.X + safeArea.Width / 2,
                safeArea.Y + safeArea.Height / 2,
                safeArea.Width / 2,
                safeArea.Height / 2);

            // The player who opened the screen joins automatically; with no controlling player,
            // every panel starts inactive.
            if (ControllingPlayer != null)
            {
                switch ((PlayerIndex)ControllingPlayer)
                {
                    case PlayerIndex.One:
                        playerAreas[0].Active = true;
                        break;
                    case PlayerIndex.Two:
                        playerAreas[1].Active = true;
                        break;
                    case PlayerIndex.Three:
                        playerAreas[2].Active = true;
                        break;
                    case PlayerIndex.Four:
                        playerAreas[3].Active = true;
                        break;
                }
            }

            background = ScreenManager.GetRandomBG();

            // Hopper textures must be loaded before Draw reads Hopper.primaryTextures; this
            // screen's ContentManager is passed in.
            Hopper.LoadContent(content);

            playerFont = content.Load<SpriteFont>("small");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen whatever the caller says, so the base update
            // always treats this screen as uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            PlayerIndex playerIndex;

            // Passing null accepts any controller, and the index reported through out picks the
            // panel. Inactive panels can be cycled too.
            if (input.IsNewKeyPress(Keys.Left, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickLeft, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.DPadLeft, null, out playerIndex))
            {
                int i = (int)playerIndex;

                playerAreas[i].ChangeVariation(-1);
            }

            if (input.IsNewKeyPress(Keys.Right, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickRight, null, out playerIndex) ||
                input.IsNewButtonPress(Buttons.DPadRight, null, out playerIndex))
            {
                int i = (int)playerIndex;

                playerAreas[i].ChangeVariation(1);
            }

            // A activates the pressing controller's panel; nothing on this screen deactivates a
            // panel.
            if (input.IsNewButtonPress(Buttons.A, null, out playerIndex))
            {
                int i = (int)playerIndex;
                if (!playerAreas[i].Active)
                {
                    playerAreas[i].Active = true;
                }
            }
            // Leaving and starting respond only to the controlling player.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex))
            {
                GoBackToMenu();
            }

            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex))
            {
                // trialFail being true means the start is allowed. It turns false as soon as any
                // panel, joined or not, holds a locked variation, and then Start does nothing.
                bool trialFail = true;

                foreach (PlayerSelectArea p in playerAreas)
                {
                    for (int i = 0; i < Locked_Variations.Count; i++)
                    {
                        if (p.Variation == Locked_Variations[i].Variation)
                        {
                            trialFail = false;
                            break;
                        }
                    }
                }

                if (trialFail)
                {
                    StartGame();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            ScreenManager.GraphicsDevice.Clear(
                ClearOptions.Target, Color.CornflowerBlue,
                0.0f, 0);

            ScreenManager.SpriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                null,
                null,
                null,
                null);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // The background tint rises with TransitionAlpha, so the background fades in from
            // black as the screen transitions on.
            ScreenManager.SpriteBatch.Draw(background,
                                            fullscreen,
                                            new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

            Vector2 stringSize = playerFont.MeasureString(START);
            Vector2 help2StringSize = playerFont.MeasureString(HELP2);

            help2StringSize *= .5f;
            stringSize *= .5f;

            // HELP2's top edge sits on the safe-area centre. START is stacked above it by START's
            // half height plus HELP2's half height.
            ScreenManager.SpriteBatch.DrawString(playerFont,
                                                    HELP2,
                                                    new Vector2(
                                                        safeArea.Center.X - help2StringSize.X,
                                                        safeArea.Center.Y),
                                                    Color.Black
                                                    );

            ScreenManager.SpriteBatch.DrawString(playerFont,
                                                START,
                                                new Vector2(
                                                safeArea.Center.X - stringSize.X,
                                                safeArea.Center.Y - stringSize.Y - help2StringSize.Y),
                                                Color.Black);

            foreach (PlayerSelectArea p in playerAreas)
            {
                bool allBlack = false;
                // For a locked variation, the panel shows the unlock hint 40 pixels above its
                // centre along with the hopper name, then draws its sprite near-black. An inactive
                // panel on a locked variation gets these lines plus its join prompt.
                for (int i = 0; i < Locked_Variations.Count; i++)
                {
                    if (p.Variation == Locked_Variations[i].Variation)
                    {
                        Vector2 lockedStringSize = playerFont.MeasureString(Locked_Variations[i].UnlockString);

                        lockedStringSize *= .5f;

                        ScreenManager.SpriteBatch.DrawString(playerFont,
                                                                Locked_Variations[i].UnlockString,
                                                                new Vector2(
                                                                    p.Area.Center.X - lockedStringSize.X,
                                                                    p.Area.Center.Y - lockedStringSize.Y - 40),
                                                                Color.Black
                                                                );
                        allBlack = true;
                        Vector2 playerStringSize = playerFont.MeasureString(Hopper.NAMES[p.Variation]);
                        playerStringSize *= .5f;
                        ScreenManager.SpriteBatch.DrawString(playerFont,
                                                                Hopper.NAMES[p.Variation],
                                                                new Vector2(
                                                                    p.Area.Center.X - playerStringSize.X,
                                                                    p.Area.Center.Y - playerStringSize.Y - Hopper.primaryTextures[p.Variation].Height),
                                                                Color.Black
                                                                );
                        break;
                    }
                }
                p.Draw(elapsedTime, ScreenManager.SpriteBatch, playerFont, allBlack);
            }

            ScreenManager.SpriteBatch.End();

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Sets how dark the overlay is. With TransitionAlpha at 0.25 and pauseAlpha at 0,
                // a = Lerp(0.75, 1, 0) = 0.75, so the screen is mostly black early in the
                // transition.
                float a = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(a);
            }
        }

        public void GoBackToMenu()
        {
            // Replaces this screen with the background and main menu screens through the loading
            // screen, with no controlling player.
            LoadingScreen.Load(
                                ScreenManager,
                                false,
                                null,
                                new BackgroundScreen(),
                                new MainMenuScreen());
        }

        /// <summary>
        /// Hands over the same panel objects, with each Active flag and Variation as they were left
        /// on this screen.
        /// </summary>
        public void StartGame()
        {
            LoadingScreen.Load(ScreenManager,
                                true,
                                ControllingPlayer,
                                new GameplayScreen(playerAreas, GameMode));
        }
    }
}
