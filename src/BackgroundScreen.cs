namespace AvatarHop
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Seconds a background stays fully shown before it starts fading to the next one.
        /// </summary>
        const float BG_TIMER = 10f;

        ContentManager content;
        Texture2D backgroundTexture;
        float bgTransitionTimer = BG_TIMER;
        float bgTransitionAlpha = 1f;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MainMenuScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // The texture comes from ScreenManager rather than from this screen's content manager,
            // so unloading content does not free it.
            backgroundTexture = ScreenManager.GetRandomBG();
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime,
                                   bool otherScreenHasFocus,
                                   bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps the base class from transitioning this
            // screen off while menus sit on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);

            bgTransitionTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (bgTransitionTimer <= 0)
            {
                // The fade steps a fixed 0.01 per update rather than per second, so it takes 100
                // updates, about 1.7 s at 60 updates per second.
                bgTransitionAlpha -= 0.01f;

                if (bgTransitionAlpha <= 0)
                {
                    // The image is swapped while fully faded out, then the else branch fades it
                    // back in over about 100 updates.
                    backgroundTexture = ScreenManager.GetRandomBG();
                    bgTransitionTimer = BG_TIMER;
                }
            }
            else
            {
                if(bgTransitionAlpha < 1f)
                    bgTransitionAlpha += 0.01f;
            }
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();

            // The screen transition darkens the RGB channels, and bgTransitionAlpha scales the
            // whole colour, including alpha.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha) * bgTransitionAlpha);

            spriteBatch.End();
        }


        #endregion
    }

}
