/*
 * Builds a menu that lists the saved total, high and daily scores for both modes. The constructor
 * loads the save first and then reads SaveManager's values into plain text entries, so the numbers
 * are fixed when the screen is built. Only the Back entry has a handler, which runs OnCancel.
 */
using Microsoft.Xna.Framework;


namespace AvatarHop
{
    class HighScoreScreen :MenuScreen
    {
        public HighScoreScreen()
            : base("HighScores")
        {
            // Loading must come before the entries are built, or they would show stale values.
            SaveManager.LoadGameSave();
            MenuEntry totalScore = new MenuEntry(string.Format("Total High Score: {0}", SaveManager.TOTAL_SCORE));
            MenuEntry onePlayerHS = new MenuEntry(string.Format("High Score: {0}", SaveManager.ONE_PLAYER_HIGH_SCORE));
            MenuEntry onePlayerDaily = new MenuEntry(string.Format("Daily High Score: {0}", SaveManager.ONE_PLAYER_DAILY_HIGH_SCORE));
            MenuEntry timeAttackHS = new MenuEntry(string.Format("Time Attack High Score: {0}", SaveManager.TIME_ATTACK_HIGH_SCORE));
            MenuEntry timeAttackDaily = new MenuEntry(string.Format("Daily Time Attach High score: {0}", SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE));
            MenuEntry back = new MenuEntry("Back");

            back .Selected += OnCancel;
            MenuEntries.Add(totalScore);
            MenuEntries.Add(onePlayerHS);
            MenuEntries.Add(onePlayerDaily);
            MenuEntries.Add(timeAttackHS);
            MenuEntries.Add(timeAttackDaily);
            MenuEntries.Add(back);
        }
    }
}
