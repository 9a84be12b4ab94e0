// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox LIVE sign-in, marketplace and
// avatar services that MonoGame does not have. Nothing here signs in, sells or renders: the game
// runs as an unpaid trial with nobody signed in.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Always true (unpaid) unless a test sets it itself.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// There is no marketplace here: nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public string Gamertag { get; }
        public bool IsSignedInToLive { get; }
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Nobody is signed in on any controller.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class AvatarRenderer
    {
    }

    public class AvatarDescription
    {
    }

    public interface IAvatarAnimation
    {
    }
}
