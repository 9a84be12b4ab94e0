/*
 * Models one player's panel on the hopper selection screen, plus an event-argument type that
 * carries a controller index. The owning screen gives each panel its Rectangle, sets Active when
 * that player joins and steps Variation through the Hopper variations. It then calls Draw every
 * frame, which shows either a join prompt or the chosen hopper's sprite and name.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHop
{
    class PlayerSelectArea
    {
        public const string JOIN_GAME = "Press A to Join";
        public Rectangle Area { get; set; }
        public bool Active { get; set; }
        public int Variation { get; set; }
        public PlayerIndex PlayerNumber { get; set; }

        public PlayerSelectArea(PlayerIndex p)
        {
            Variation = 0;
            Active = false;
            this.PlayerNumber = p;

        }
        /// <summary>
        /// Steps the selected variation with wrap-around. Any result at or past Hopper.Variations
        /// becomes 0, and any negative result becomes the last index. With 4 variations, 3+1 gives
        /// 0 and 0-1 gives 3.
        /// </summary>
        public void ChangeVariation(int change)
        {
            int newVariation = Variation + change;

            //wrapping
            if (newVariation >= Hopper.Variations)
            {
                newVariation = 0;
            }
            if (newVariation < 0)
            {
                newVariation = Hopper.Variations - 1;
            }

            Variation = newVariation;
        }
        public void Draw(float elapsedTime, SpriteBatch spriteBatch, SpriteFont font, bool allBlack)
        {
            if (Active)
            {
                Color col = Color.White;
                // Locked variations arrive as allBlack, which tints the sprite almost black
                // instead of drawing it in full colour.
                if (allBlack)
                {
                    col = new Color(20, 20, 20);
                }
                spriteBatch.Draw(Hopper.primaryTextures[Variation],
                    new Vector2(Area.Center.X - 32, Area.Center.Y + 32),
                    new Rectangle(0, 0, 64, 64),
                    col
                    );
                // The name is centred horizontally with its bottom one texture height above the
                // panel centre; the sprite is drawn just below the centre.
                Vector2 stringSize = font.MeasureString(Hopper.NAMES[Variation]);
                stringSize *= .5f;

                spriteBatch.DrawString(font, Hopper.NAMES[Variation],
                    new Vector2(Area.Center.X - stringSize.X,
                        Area.Center.Y - stringSize.Y - Hopper.primaryTextures[Variation].Height),
                    Color.Black);

            }
            else
            {
                Vector2 stringSize = font.MeasureString(JOIN_GAME);
                stringSize *= .5f;

                spriteBatch.DrawString(font, JOIN_GAME,
                    new Vector2(Area.Center.X - stringSize.X, Area.Center.Y - stringSize.Y),
                    Color.Black);
            }
        }
    }

    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
