using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHop
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Hop Til You Drop!")
        {
            // initialize each MenuEntry
            MenuEntry playGameMenuEntry = new MenuEntry("Play Normal Mode");
            MenuEntry playTimeAttackEntry = new MenuEntry("Play Time Attack Mode");
            MenuEntry howToPlayEntry = new MenuEntry("How to Play");
            // The high scores, statistics and buy entries are kept in fields because Update
            // relabels them, unhooks them or moves them.
            highScoresMenuEntry = new MenuEntry("HighScores");
            statsMenuEntry = new MenuEntry("Statistics");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            buyMenuEntry = new MenuEntry("Buy Full Version");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            leaderboardEntry = new MenuEntry("Online Leaderboards");
            powerUpEntry = new MenuEntry("Bombs");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            playTimeAttackEntry.Selected += playTimeAttack_Selected;
            highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            statsMenuEntry.Selected += StatisticsMenuEntrySelected;
            buyMenuEntry.Selected += BuyMenuEntrySelected;
            howToPlayEntry.Selected += HowToPlayMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;
            leaderboardEntry.Selected += leaderboardEntry_Selected;
            powerUpEntry.Selected += powerUpEntry_Selected;

            // add all the menu entries
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(playTimeAttackEntry);
            MenuEntries.Add(howToPlayEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(statsMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            // The resulting order is 0 play, 1 time attack, 2 how to play, 3 high scores, 4
            // statistics, 5 options, 6 exit. Update inserts at index 5, so it depends on this
            // order.
            MenuEntries.Add(exitMenuEntry);
        }

        void playTimeAttack_Selected(object sender, PlayerIndexEventArgs e) {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new PlayerSelectScreen(GameModes.TimeAttack));
        }

        void leaderboardEntry_Selected(object sender, PlayerIndexEventArgs e) {
            ScreenManager.AddScreen(new LeaderboardScreen(), e.PlayerIndex);
        }

        void powerUpEntry_Selected(object sender, PlayerIndexEventArgs e) {
            ScreenManager.AddScreen(new PowerUpScreen(), e.PlayerIndex);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Trial status is checked every frame because it can change while the game runs. The
        /// high-scores text serves as the state flag, so each branch runs once per change. Both
        /// comparisons and the assignments must use the exact same strings.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // disable high scores and stats if in trial mode
            if (Guide.IsTrialMode &&
                highScoresMenuEntry.Text != "HighScores - Full Version Only")
            {
                highScoresMenuEntry.Text = "HighScores - Full Version Only";
                // Unhooking the handlers makes selecting these entries do nothing in trial mode.
                highScoresMenuEntry.Selected -= HighScoresMenuEntrySelected;

                statsMenuEntry.Text = "Statistics - Full Version Only";
                statsMenuEntry.Selected -= StatisticsMenuEntrySelected;

                // add the buyMenuEntry under the highscores
                MenuEntries.Insert(5, buyMenuEntry);
            }

            // in the full version they are reenabled
            if (!Guide.IsTrialMode &&
                highScoresMenuEntry.Text == "HighScores - Full Version Only")
            {
                highScoresMenuEntry.Text = "HighScores";
                // The handlers are re-added only in this branch. The text check keeps them from
                // being subscribed twice.
                highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;

                statsMenuEntry.Text = "Statistics";
                statsMenuEntry.Selected += StatisticsMenuEntrySelected;

                // Contains makes the removal harmless if the entry was never inserted.
                if (MenuEntries.Contains(buyMenuEntry))
                    MenuEntries.Remove(buyMenuEntry);
            }

            // This runs after the list is adjusted, so the entry update loop sees the current
            // entries.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,new PlayerSelectScreen(GameModes.Normal));
        }

        /// <summary>
        /// Event handler for when the How to Play menu entry is selected.
        /// </summary>

        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            ScreenManager.AddScreen(new HowToPlayScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Scores menu entry is selected.
        /// </summary>
        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Stats menu entry is selected.
        /// </summary>
        void StatisticsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new StatsScreen(), e.PlayerIndex);
        }

        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Both conditions are required: a gamer signed in on that controller and a Live
            // connection. Otherwise the marketplace is not opened.
            if (Gamer.SignedInGamers[e.PlayerIndex] != null && Gamer.SignedInGamers[e.PlayerIndex].IsSignedInToLive)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                MessageBoxScreen msge = new MessageBoxScreen("You must be signed in to purchase", "\nA button = ok");
                msge.Accepted += mbs_Accepted;
                // Cancelling closes the notice in the same way as accepting.
                msge.Cancelled += mbs_Accepted;
                ScreenManager.AddScreen(msge, ControllingPlayer);
            }            
        }

        void mbs_Accepted(Object sender, PlayerIndexEventArgs e)
        {
            ((MessageBoxScreen)sender).ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// When the user cancels the main menu, ask if
        /// they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Exit is hooked to OnCancel, so choosing Exit and backing out both go through this
            // confirmation.
            const string message = "Exit Hop Til You Drop?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The game exits only when the confirmation is accepted.
            ScreenManager.Game.Exit();
        }

        #endregion

        #region Private Variables
        private MenuEntry highScoresMenuEntry;
        private MenuEntry statsMenuEntry;
        private MenuEntry buyMenuEntry;
        private MenuEntry leaderboardEntry;
        private MenuEntry powerUpEntry;
        #endregion
    }
}
