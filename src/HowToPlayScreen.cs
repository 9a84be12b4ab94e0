/*
 * Shows a rules page: lines of text with small game sprites and controller icons placed beside
 * them. LoadContent must run before Draw. It fixes each row's position from the title-safe area,
 * loads the font and icons, and calls each enemy class's static LoadContent so the shared textures
 * that Draw reads exist. Update treats the screen as never covered. HandleInput returns to the
 * main menu on Escape, Back or B. Draw fades the background and a black overlay with the
 * transition.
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
    class HowToPlayScreen : GameScreen
    {
        #region Constants
        const string RULE1 = "You get one life!";
        const string RULE2 = "Collect these to score points (Green is double points): ";
        const string RULE3 = "Avoid these: ";
        const string RULE4 = "This tells you where enemies are coming: ";
        const string RULE5 = "Get close to obstacles while jumping for bonus points.";
        const string RULE6 = "Use either of these to move: ";
        const string RULE7 = "Use this to jump: ";
        const string RULEEND = "Press Back or B to go back";
        #endregion

        #region Fields
        float pauseAlpha;

        SpriteFont playerFont;
        Rectangle safeArea;

        Vector2 rule1Pos;
        Vector2 rule2Pos;
        Vector2 rule3Pos;
        Vector2 rule4Pos;
        Vector2 rule5Pos;
        Vector2 rule6Pos;
        Vector2 rule7Pos;
        Vector2 rule8Pos;
        Vector2 ruleEndPos;

        Texture2D buttonA;
        Texture2D Dpad;
        Texture2D leftStick;
        Texture2D background;

        ContentManager content;
        #endregion

        #region Constructors
        public HowToPlayScreen()
        {
            // Fades in over 1.5 seconds and out over 0.5 seconds.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion

        #region Methods

        public override void LoadContent()
        {
            // The manager is created only once, so a repeated LoadContent reuses it; UnloadContent
            // frees whatever it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Rows start inside the title-safe area so text is not cut off at the screen edges.
            safeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Rows sit 50 pixels apart and 32 pixels in from the left, so rule 3 lands at
            // safeArea.Y + 150; the closing line uses row 9, leaving row 8 empty.
            int ruleSpacing = 50;
            rule1Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing);
            rule2Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 2);
            rule3Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 3);
            rule4Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 4);
            rule5Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 5);
            rule6Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 6);
            rule7Pos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 7);

            ruleEndPos = new Vector2(safeArea.X + 32, safeArea.Y + ruleSpacing * 9);
            playerFont = content.Load<SpriteFont>("small");

            // Draw reads static textures such as Collectible.primaryTextures[0],
            // Mine.primaryTexture and BaseEnemy.warningTexture, so each class's textures are
            // loaded here through this screen's manager before any drawing.
            Chaser.LoadContent(content);
            Collectible.LoadContent(content);
            Mine.LoadContent(content);
            Missle.LoadContent(content);
            Spike.LoadContent(content);
            Turret.LoadContent(content);
            BaseEnemy.LoadContent(content);
           
            buttonA = content.Load<Texture2D>("Textures/xboxControllerButtonA");
            Dpad = content.Load<Texture2D>("Textures/xboxControllerDPad");
            leftStick = content.Load<Texture2D>("Textures/xboxControllerLeftThumbstick");

            // A new background is picked each time the screen loads.
            background = ScreenManager.GetRandomBG();

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Releases every asset loaded through this screen's own manager, including the enemy
            // textures loaded above.
            content.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Always passes false for coveredByOtherScreen, so the base logic treats this screen
            // as uncovered whatever lies on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        public override void HandleInput(InputState input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            PlayerIndex playerIndex;

            // The checks stop at the first match, and playerIndex is not used afterwards; any of
            // the three presses leads back to the menu.
            if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                GoBackToMenu();
            }
        }


        /// <summary>
        /// Begins one batch with non-premultiplied blending and tints the background grey by
        /// TransitionAlpha so it fades with the transition. Each icon is drawn at 0.375 scale just
        /// right of its text, at the measured string width. Icons are raised 12 pixels, or 15 for
        /// the stick and pad, and extra icons step 70 pixels right. The green collectible reuses
        /// the normal texture with a green tint. A 128-pixel missile frame ends up 48 pixels wide.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This game has a blue background. Why? Because!
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               Color.CornflowerBlue, 0, 0);

            // start up the spritebatch
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // retrieve the viewport - holds the current resolution
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // create our world rectangle
            Rectangle rect = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // draw the background image
            ScreenManager.SpriteBatch.Draw(background, rect, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

            #region Rules
            //lives
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE1, 
                rule1Pos, Color.Black);

            //collectibles
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE2,
                rule2Pos, Color.Black);

            //normal collectible
            ScreenManager.SpriteBatch.Draw(Collectible.primaryTextures[0], 
                rule2Pos + new Vector2(playerFont.MeasureString(RULE2).X, -12 ), 
                null, Color.White, 0f, 
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //green collectible
            ScreenManager.SpriteBatch.Draw(Collectible.primaryTextures[0],
                rule2Pos + new Vector2(playerFont.MeasureString(RULE2).X + 70, -12),
                null, Color.Green, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);


            //enemucs
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE3,
                rule3Pos, Color.Black);

            // The enemy row shares one offset: the width of RULE3, with y forced to -12. The five
            // icons then sit at extra x offsets of 0, 70, 140, 210 and 280.
            Vector2 ruleOff = playerFont.MeasureString(RULE3);
            ruleOff = new Vector2(ruleOff.X, -12);

            //chaser
            ScreenManager.SpriteBatch.Draw(Chaser.primaryTextures[0], 
                rule3Pos + ruleOff, 
                null, Color.CornflowerBlue, 0f, 
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //mines
            ScreenManager.SpriteBatch.Draw(Mine.primaryTexture,
                rule3Pos + ruleOff + new Vector2(70, 0),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //missle
            ScreenManager.SpriteBatch.Draw(Missle.primaryTexture,
                rule3Pos + ruleOff + new Vector2(140, 0),
                new Rectangle(0,0, 128, 128), Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);


            //spike
            ScreenManager.SpriteBatch.Draw(Spike.primaryTexture,
                rule3Pos + ruleOff + new Vector2(210, 0),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //turret
            ScreenManager.SpriteBatch.Draw(Turret.primaryTexture,
                rule3Pos + ruleOff + new Vector2(280, 0),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);


            //warnings
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE4,
                rule4Pos, Color.Black);

            // The warning sprite is tinted red to match how warnings look in play.
            ScreenManager.SpriteBatch.Draw(BaseEnemy.warningTexture,
                rule4Pos + new Vector2(playerFont.MeasureString(RULE4).X, -12),
                null, Color.Red, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //bonus points
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE5,
                rule5Pos, Color.Black);


            //controls

            //LEFT STICK
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE6,
                rule6Pos, Color.Black);

            // The stick and the pad share the same start, with the pad 70 pixels further right.
            ScreenManager.SpriteBatch.Draw(leftStick,
                rule6Pos + new Vector2(playerFont.MeasureString(RULE6).X, -15),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //d pad
            ScreenManager.SpriteBatch.Draw(Dpad,
                rule6Pos + new Vector2(playerFont.MeasureString(RULE6).X, -15) + new Vector2(70, 0),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //jump
            ScreenManager.SpriteBatch.DrawString(playerFont, RULE7,
                rule7Pos, Color.Black);

            //A
            ScreenManager.SpriteBatch.Draw(buttonA,
                rule7Pos + new Vector2(playerFont.MeasureString(RULE7).X, 0),
                null, Color.White, 0f,
                Vector2.Zero, 0.375f, SpriteEffects.None, 0);

            //end
            ScreenManager.SpriteBatch.DrawString(playerFont, RULEEND,
                ruleEndPos, Color.Black);

            #endregion

            // finish up, draw to the screen!
            ScreenManager.SpriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // With pauseAlpha at 0 this is just 1 - TransitionAlpha: a TransitionAlpha of 0.25
                // gives a 0.75 black overlay, and a fully shown screen gets none.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }


        /// <summary>
        /// method to exit the game to the main menu
        /// </summary>
        public void GoBackToMenu()
        {
            // Replaces this screen with a new background and main menu, passing null for the
            // player argument.
            LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });

        }
        #endregion
    }
}
