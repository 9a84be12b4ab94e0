#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    internal class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion
        
        #region Initialization


        ///// <summary>
        ///// Constructor automatically includes the standard "A=ok, B=cancel"
        ///// usage text prompt.
        ///// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        ///// <summary>
        ///// Constructor lets the caller supply its own usage text prompt.
        ///// </summary>
        public MessageBoxScreen(string message, string usageText)
        {
            // usageText is appended with no separator, so callers must supply their own leading
            // newline if they want the prompt on a separate line.
            this.message = message + usageText;

            // As a popup, this screen sits over whatever is already showing, which Draw then dims
            // instead of clearing.
            IsPopup = true;

            // Both transitions take 0.2 s. TransitionAlpha ramps over this time and drives the
            // fade in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            // With includeUsageText false, the message is shown exactly as passed.
            if (includeUsageText)
                this.message = message + "\nA button = ok\nB button = cancel";
            else
                this.message = message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // The event is raised before ExitScreen, so handlers run while this box is still
                // on the screen stack.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // MeasureString counts the "\n" breaks, so the standard prompt makes the text three
            // lines taller.
            Vector2 textSize = font.MeasureString(message);
            // At 1280x720 with a 400x100 message, the text starts at (440, 310) and the background
            // below becomes (408, 294, 464, 132).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle gradientRectangle = new Rectangle((int)textPosition.X - 32,
                               (int)textPosition.Y - 16,
                               (int)textSize.X + 64,
                               (int)textSize.Y + 32);

            // Fade the popup alpha during transitions.
            Color gradientColor = Color.White * TransitionAlpha;

            // Default Begin settings. The background is drawn first so the text lands on top of
            // it.
            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, gradientRectangle, gradientColor);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, gradientColor);

            spriteBatch.End();
        }


        #endregion
    }
}
