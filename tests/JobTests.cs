/*
 * Drives the shared game through each player task from the keyboard, using the GameTest helpers.
 * Each test goes back to the main menu or starts a round through the menus, presses keys and steps
 * frames, then checks the top screen, private fields read by reflection, or the files saved under
 * the fixture's folder. All tests share one game and one save folder, so a test that reads saved
 * data writes or saves that data itself first.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AvatarHop.Tests
{
    /// <summary>
    /// One test for each thing a player does, from the keyboard.
    /// </summary>
    public class JobTests : GameTest
    {
        /// <summary>
        /// The base constructor turns trial mode back on and releases every key, so no test starts
        /// with keys held or the full version unlocked.
        /// </summary>
        public JobTests(GameFixture fixture) : base(fixture) { }

        [Fact]
        public void Start_ShowsMainMenuLoadsSavedOptionsAndPlaysMenuMusic()
        {
            // The fixture ran one frame before any test, so these values are what the game set at
            // start: a ready device, and the fixture's options file (0.3 and 0.6) applied to sound
            // and music volume.
            Assert.True(SaveManager.SaveDevice.IsReady);
            Assert.Equal(0.3f, Fixture.StartSoundVolume);
            Assert.Equal(0.6f, Fixture.StartMusicVolume);
            Assert.Equal(MediaState.Playing, Fixture.StartMusicState);
            Assert.Equal("menu", Fixture.StartSong);

            // Going back through the loading screen leaves the background screen at the bottom of
            // the stack, beneath the menu.
            MainMenu();
            Assert.IsType<BackgroundScreen>(Screens.GetScreens()[0]);
        }

        [Fact]
        public void MainMenu_TrialEntriesWrapAndFullVersionOnlyEntriesDoNothing()
        {
            MainMenuScreen menu = MainMenu();
            Assert.Equal(new[] { "Play Normal Mode", "Play Time Attack Mode", "How to Play",
                "HighScores - Full Version Only", "Statistics - Full Version Only", "Buy Full Version",
                "Options", "Exit" }, Entries(menu));

            // The selection wraps: Up from entry 0 goes to the last entry (7), and Down from there
            // goes back to 0.
            Press(Keys.Up);
            Assert.Equal(7, menu.selectedEntry);
            Press(Keys.Down);
            Assert.Equal(0, menu.selectedEntry);

            // Three Downs reach HighScores (index 3). Enter there, then Space on Statistics one
            // entry down, must both leave the menu on top, because these entries do nothing in
            // trial mode.
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter, Keys.Down, Keys.Space);
            Assert.Same(menu, Top);
        }

        [Fact]
        public void BuyFullVersion_NobodySignedInShowsBoxThatEnterCloses()
        {
            MainMenuScreen menu = MainMenu();
            // Five Downs reach Buy Full Version (index 5). The stub reports nobody signed in on
            // any controller, so selecting it opens a message box and trial mode stays on.
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);

            MessageBoxScreen box = Screen<MessageBoxScreen>();
            Assert.StartsWith("You must be signed in to purchase", Field<string>(box, "message"));
            Assert.True(Guide.IsTrialMode);

            // Accepting the box closes it and leaves the same menu on top.
            Press(Keys.Enter);
            Assert.Same(menu, Top);
        }

        [Fact]
        public void HopperSelect_JoinsPlayerOneChangesWrapsAndRefusesLockedHoppers()
        {
            MainMenu();
            Press(Keys.Enter);
            PlayerSelectScreen select = Screen<PlayerSelectScreen>();
            PlayerSelectArea area = Field<PlayerSelectArea[]>(select, "playerAreas")[0];
            Assert.True(area.Active);
            Assert.Equal(PlayerIndex.One, select.ControllingPlayer);

            // Variations wrap both ways: Right from 0 gives 1, and two Lefts go 1, 0, 25.
            Press(Keys.Right);
            Assert.Equal(1, area.Variation);
            Press(Keys.Left, Keys.Left);
            Assert.Equal(25, area.Variation);

            // Variation 25 is locked in trial mode, so Enter leaves the select screen on top.
            // Right wraps to variation 0, and Enter then starts a Normal round.
            Press(Keys.Enter);
            Assert.Same(select, Top);

            Press(Keys.Right, Keys.Enter);
            Assert.Equal(GameModes.Normal, Screen<GameplayScreen>().GameMode);

            MainMenu();
            // The second menu entry carries Time Attack into hopper select, and Escape goes back
            // to the main menu.
            Press(Keys.Down, Keys.Enter);
            Assert.Equal(GameModes.TimeAttack, Field<GameModes>(Screen<PlayerSelectScreen>(), "GameMode"));
            Press(Keys.Escape);
            Screen<MainMenuScreen>();
        }

        [Fact]
        public void NormalRound_WalkJumpCoinDeathEndAndSave()
        {
            // These are read before the round because the totals saved after it are checked
            // against them plus the round's score.
            int total = SaveManager.TOTAL_SCORE;
            int highScore = SaveManager.ONE_PLAYER_HIGH_SCORE;
            GameplayScreen round = StartRound(0);
            Hopper hopper = Player(round);
            Collectible coin = Field<Collectible[]>(round, "Collectibles")[0];
            float start = hopper.Position.X;

            // The coin is placed 100 pixels to the right, so holding Right reaches it within 30
            // frames. The loop stops early once the coin is collected.
            coin.Position = hopper.Position + new Vector2(100, 0);
            Hold(Keys.Right);
            for (int i = 0; i < 30 && coin.Active; i++)
                Step();
            Assert.True(hopper.Position.X > start + 30);
            Assert.False(coin.Active);
            Assert.Equal(coin.Value, hopper.Score);
            Assert.Equal(1, hopper.totalCoins);

            // A second of Space jumps from the floor. The hopper lands on the ceiling upside down
            // (rotation pi) after one counted jump.
            Hold(Keys.Space);
            Step(60);
            Hold();
            Assert.Equal(MathHelper.Pi, hopper.Rotation);
            Assert.Equal(1, hopper.totalJumps);

            // Six more seconds take the round past the wait before enemies spawn.
            Step(360);
            Assert.NotEmpty(EnemyManager.Collection);

            HitWithMine(hopper);
            Step(2);
            Assert.False(hopper.Active);
            Assert.NotNull(hopper.DeathMessage);

            // 130 frames outlast the two-second wait before the end text is set. The round then
            // saves the new total and the larger of the old high score and this score, and saves
            // total coins as the first line of the stats file.
            Step(130);
            string end = Field<string>(round, "winningMessage");
            Assert.Contains("Final Score was: " + hopper.Score, end);
            Assert.StartsWith((total + hopper.Score) + "\n" + System.Math.Max(highScore, hopper.Score) + "\n", Saved("Hop_Game"));
            Assert.StartsWith(SaveManager.TOTAL_COINS + "\n", Saved("Hop_Stats"));

            // Enter on the end text starts a new round. After that round ends, Back returns to
            // hopper select.
            Press(Keys.Enter);
            GameplayScreen again = Screen<GameplayScreen>();
            Assert.NotSame(round, again);
            HitWithMine(Player(again));
            Step(130);
            Press(Keys.Back);
            Screen<PlayerSelectScreen>();
        }

        [Fact]
        public void TimeAttack_DeathCostsPointsRespawnsAndTimeUpSaves()
        {
            GameplayScreen round = StartRound(1);
            Hopper hopper = Player(round);
            hopper.Score = 500;

            // In Time Attack a death does not end the round: it costs 200 points (500 to 300) and
            // the hopper stays active.
            HitWithMine(hopper);
            Step(2);
            Assert.True(hopper.Active);
            Assert.Equal(300, hopper.Score);

            // A timer of 0.05 seconds runs out within five frames (5 × 1/60 ≈ 0.083 s). The round
            // then ends, deactivates the hopper and writes the Time Attack save.
            SetField(round, "timeAttackTimer", 0.05f);
            Step(5);
            Assert.Contains("Final Score was: 300", Field<string>(round, "winningMessage"));
            Assert.False(hopper.Active);
            Assert.Equal("300\n" + SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE + "\n", Saved("Hop_Game_Time_Attack"));
            Press(Keys.Escape);
            Screen<MainMenuScreen>();
        }

        [Fact]
        public void Pause_ResumesOrQuitsToMenuAfterConfirming()
        {
            GameplayScreen round = StartRound(0);
            // Escape pauses the round, and Enter on the first pause entry resumes the same round.
            Press(Keys.Escape);
            Screen<PauseMenuScreen>();
            Press(Keys.Enter);
            Assert.Same(round, Top);

            // The second pause entry asks first. Accepting returns to the main menu and puts the
            // menu song back.
            Press(Keys.Escape, Keys.Down, Keys.Enter);
            Screen<MessageBoxScreen>();
            Press(Keys.Enter);
            Screen<MainMenuScreen>();
            Assert.Equal("menu", MediaPlayer.Queue.ActiveSong.Name);
        }

        [Fact]
        public void HowToPlay_ShowsRulesAndEscapeGoesBack()
        {
            MainMenu();
            Press(Keys.Down, Keys.Down, Keys.Enter);
            Screen<HowToPlayScreen>();
            Press(Keys.Escape);
            Screen<MainMenuScreen>();
        }

        [Fact]
        public void HighScores_FullVersionShowsSavedScores()
        {
            // The file is written before the menu opens, and its first two lines are shown as the
            // total and the one-player high score.
            File.WriteAllLines(Path.Combine(Fixture.SaveFolder, "Hop_Game"),
                new[] { "1234", "700", "0", "0", "0", "0", "0", "0", "0", "1/1/2000" });
            // Trial mode is off here so the score entries open; the next test's base constructor
            // turns it back on.
            Guide.IsTrialMode = false;
            MainMenu();
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);

            string[] entries = Entries(Screen<HighScoreScreen>());
            Assert.Equal("Total High Score: 1234", entries[0]);
            Assert.Equal("High Score: 700", entries[1]);
        }

        [Fact]
        public void Statistics_FullVersionShowsSavedStats()
        {
            // Minutes are shown with two decimals, so 1.5 becomes 1.50.
            File.WriteAllLines(Path.Combine(Fixture.SaveFolder, "Hop_Stats"), new[] { "7", "8", "9", "1.5" });
            Guide.IsTrialMode = false;
            MainMenu();
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);

            Assert.Equal(new[] { "Total Coins Collected: 7", "Total Enemies Dodged: 8", "Total Number of Jumps: 9",
                "Total Minutes Played: 1.50 minutes", "Back" }, Entries(Screen<StatsScreen>()));
        }

        [Fact]
        public void Options_StepWrapAndSaveOnLeaving()
        {
            // Options are saved first, so the screen opens at 30 and 60 whatever earlier tests
            // left.
            SaveManager.SaveOptions(0.3f, 0.6f);
            MainMenu();
            // Two Ups from entry 0 wrap to Exit and then to Options.
            Press(Keys.Up, Keys.Up, Keys.Enter);
            OptionsMenuScreen options = Screen<OptionsMenuScreen>();
            Assert.Equal("SFX Level: 30", Entries(options)[0]);

            // Levels step by 10 and wrap: four Lefts from 30 give 20, 10, 0, 100, and one Right
            // from 100 wraps to 0. Music goes from 60 to 70.
            Press(Keys.Left, Keys.Left, Keys.Left, Keys.Left);
            Assert.Equal("SFX Level: 100", Entries(options)[0]);
            Press(Keys.Right);
            Assert.Equal("SFX Level: 0", Entries(options)[0]);
            Press(Keys.Down, Keys.Right);
            Assert.Equal("Music Level: 70", Entries(options)[1]);

            // Leaving the screen saves both levels as fractions, one per line.
            Press(Keys.Escape);
            Assert.Equal("0\n0.7\n", Saved("Hop_Options"));
            Screen<MainMenuScreen>();
        }

        [Fact]
        public void Exit_AsksThenClosesTheGame()
        {
            MainMenu();
            // Escape on the main menu asks before exiting, and Escape on that box cancels.
            Press(Keys.Escape);
            string message = Field<string>(Screen<MessageBoxScreen>(), "message");
            Assert.StartsWith("Exit ", message);
            Assert.EndsWith("?\nA button = ok\nB button = cancel", message);
            Press(Keys.Escape);
            Screen<MainMenuScreen>();

            // Up wraps to Exit. Enter asks the same question and the second Enter accepts it,
            // which sets MonoGame's private exit flag on the game.
            Press(Keys.Up, Keys.Enter, Keys.Enter);
            Assert.True((bool)typeof(Game).GetField("_shouldExit",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Fixture.Game));
        }
    }
}
