#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// The global scoreboard screen.
    /// </summary>
    internal class LeaderboardScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor sets the screen title.
        /// </summary>
        public LeaderboardScreen()
            : base("Global Scoreboard")
        {


        }

        #endregion
    }
}
