namespace AvatarHop
{
    /// <summary>
    /// The statistics screen is brought up over the top of the main menu
    /// screen, and shows the saved lifetime totals of the game.
    /// </summary>
    class StatsScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public StatsScreen()
            : base("Statistics")
        {
            // Statistics are loaded before the entries are built, because each entry's text is
            // fixed once it is created.
            SaveManager.LoadGameStats();

            // Create our menu entries.
            MenuEntry coins = new MenuEntry(string.Format("Total Coins Collected: {0}", SaveManager.TOTAL_COINS));
            MenuEntry dodged = new MenuEntry(string.Format("Total Enemies Dodged: {0}", SaveManager.ENEMIES_DODGED));
            MenuEntry jumps = new MenuEntry(string.Format("Total Number of Jumps: {0}", SaveManager.TOTAL_JUMPS));
            // The F2 format shows minutes with two decimals, for example 12.5 becoming "12.50".
            MenuEntry playtime = new MenuEntry(string.Format("Total Minutes Played: {0} minutes", SaveManager.TOTAL_TIME_MINUTES.ToString("F2")));
            MenuEntry back = new MenuEntry("Back");

            // Only Back has a handler; the statistic entries only display values.
            back.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(coins);
            MenuEntries.Add(dodged);
            MenuEntries.Add(jumps);
            MenuEntries.Add(playtime);
            MenuEntries.Add(back);
        }
        #endregion
    }
}
