#region Using Statements
#endregion

#if WINDOWS
using System.Windows.Forms;
#endif

namespace AvatarHop
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (AvatarHopGame game = new AvatarHopGame())
            {
                game.Run();
            }
        }
    }
}
