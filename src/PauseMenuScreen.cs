#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            // Resume shares OnCancel, so selecting it behaves exactly like pressing back.
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Uses the default "A=ok, B=cancel" prompt.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");

            // Only Accepted is handled. Cancelling just closes the box and leaves the pause menu
            // open.
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // The box gets the same controlling player, so only that player can confirm.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        /// <summary>
        /// Event handler for when the user selects yes on the "confirm quit" message box.
        /// This uses the loading screen to transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Replaces the current screens with a new background and main menu.
            LoadingScreen.Load(ScreenManager, false, null,
                                   new BackgroundScreen(),
                                   new MainMenuScreen());

            // Stops the gameplay track before the menu track starts.
            MediaPlayer.Stop();

            AudioManager.PlayMenuTrack();


        }


        #endregion
    }
}
