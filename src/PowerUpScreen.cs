namespace AvatarHop
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The powerups screen is brought up over the top of the main menu
    /// screen.
    /// </summary>
    class PowerUpScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PowerUpScreen()
            : base("Powerups")
        {      
        }
        #endregion
    }
}
