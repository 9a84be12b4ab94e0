/*
 * Checks the game's rules one part at a time on the shared game. The save manager is tested
 * against files written into the fixture's save folder, the hopper and collisions with the physics
 * manager stepped by hand, and enemy spawning with a queued Random that fixes each random choice.
 * Screens, the loading screen and input state are tested too. The physics and enemy tests clear
 * the static collections and set the arena in their constructors, because these managers are
 * static and keep what earlier tests left. Each swap of EnemyManager.RandomMath is undone in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarHop.Tests
{
    /// <summary>
    /// Hands out the numbers a test chooses, in order.
    /// </summary>
    class FixedRandom : Random
    {
        /// <summary>
        /// The numbers are handed out in the order given. A call after they run out throws, because
        /// Queue.Dequeue throws on an empty queue, so an empty FixedRandom shows that no random
        /// number was drawn.
        /// </summary>
        readonly Queue<int> values;

        public FixedRandom(params int[] values)
        {
            this.values = new Queue<int>(values);
        }

        /// <summary>
        /// Both overloads ignore their bounds, so the test's value reaches the game unchanged.
        /// </summary>
        public override int Next(int maxValue)
        {
            return values.Dequeue();
        }

        public override int Next(int minValue, int maxValue)
        {
            return values.Dequeue();
        }
    }

    public class SaveManagerTests : GameTest
    {
        public SaveManagerTests(GameFixture fixture) : base(fixture) { }

        string Today
        {
            // This is today's short date in the current culture. A save ending with it counts as
            // today, so its daily scores are kept.
            get { return DateTime.Now.ToShortDateString(); }
        }

        void Write(string file, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Fixture.SaveFolder, file), lines);
        }

        [Fact]
        public void SaveGame_NormalWritesEverySlotInOrderAndTimeAttackHasItsOwnFile()
        {
            // In this save, line one is the total score, lines two and three are the one-player
            // high and daily high scores, six more slots follow, and the date comes last. Loading
            // it first makes these the values that SaveGame adds to.
            Write("Hop_Game", "100", "1", "2", "3", "4", "5", "6", "7", "8", Today);
            Write("Hop_Game_Time_Attack", "9", "10");
            SaveManager.LoadGameSave();

            // The total becomes 100 + 50 = 150, and the passed high and daily scores replace lines
            // two and three. The other slots and the date are written back unchanged, and the Time
            // Attack file is left alone.
            SaveManager.SaveGame(50, 1, 900, 400, GameModes.Normal);
            Assert.Equal(string.Join("\n", "150", "900", "400", "3", "4", "5", "6", "7", "8", Today) + "\n", Saved("Hop_Game"));
            Assert.Equal("9\n10\n", Saved("Hop_Game_Time_Attack"));

            // Time Attack writes its own file from the two passed scores but still adds to the
            // total in Hop_Game, giving 150 + 25 = 175.
            SaveManager.SaveGame(25, 1, 300, 200, GameModes.TimeAttack);
            Assert.Equal("300\n200\n", Saved("Hop_Game_Time_Attack"));
            Assert.StartsWith("175\n900\n400\n", Saved("Hop_Game"));
            Assert.Equal(175, SaveManager.TOTAL_SCORE);
        }

        [Fact]
        public void LoadGameSave_ABadLineResetsEveryScoreAndANewDayOnlyTheDailyOnes()
        {
            // One line that does not parse ("x") resets every score, not just the one on that
            // line.
            Write("Hop_Game", "100", "1", "x", "3", "4", "5", "6", "7", "8", Today);
            SaveManager.LoadGameSave();
            Assert.Equal(0, SaveManager.TOTAL_SCORE);
            Assert.Equal(0, SaveManager.ONE_PLAYER_HIGH_SCORE);

            // With every line valid but an old date in the save, the all-time scores load while
            // both daily scores reset to 0.
            Write("Hop_Game", "100", "50", "40", "3", "4", "5", "6", "7", "8", "1/1/2000");
            Write("Hop_Game_Time_Attack", "90", "80");
            SaveManager.LoadGameSave();
            Assert.Equal(50, SaveManager.ONE_PLAYER_HIGH_SCORE);
            Assert.Equal(0, SaveManager.ONE_PLAYER_DAILY_HIGH_SCORE);
            Assert.Equal(90, SaveManager.TIME_ATTACK_HIGH_SCORE);
            Assert.Equal(0, SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE);

            // After a Normal save, which writes today's date, a reload still gives 90 and 0 for
            // Time Attack, so the earlier daily reset holds.
            SaveManager.SaveGame(0, 1, 50, 0, GameModes.Normal);
            SaveManager.LoadGameSave();
            Assert.Equal(90, SaveManager.TIME_ATTACK_HIGH_SCORE);
            Assert.Equal(0, SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE);
        }

        [Fact]
        public void LoadOptions_OutOfRangeLevelsFallBackToDefaults()
        {
            // Levels of 7 and -1 both fall back to the defaults: 0.5 for sound and 1 for music.
            Write("Hop_Options", "7", "-1");
            float sfx, music;
            SaveManager.LoadOptions(out sfx, out music);
            Assert.Equal(0.5f, sfx);
            Assert.Equal(1f, music);
        }

        [Fact]
        public void SaveStats_AddsToTheSavedTotals()
        {
            // The lines are coins, enemies dodged, jumps and minutes. SaveStats adds each argument
            // to its loaded total: 5+3, 6+2, 7+1 and 0.5+0.25.
            Write("Hop_Stats", "5", "6", "7", "0.5");
            SaveManager.LoadGameStats();
            SaveManager.SaveStats(3, 2, 1, 0.25);
            Assert.Equal("8\n8\n8\n0.75\n", Saved("Hop_Stats"));

            // A file with too few lines and a bad value resets the loaded totals, so coins come
            // back as 0.
            Write("Hop_Stats", "5", "bad");
            SaveManager.LoadGameStats();
            Assert.Equal(0UL, SaveManager.TOTAL_COINS);
        }

        [Fact]
        public void LockedVariations_TrialLocksFromFourAndFullVersionFollowsTheStats()
        {
            // Range(4, 22) covers variations 4 through 25, and trial mode locks all of them with
            // one message.
            List<VariationUnlock> trial = SaveManager.GetLockedVariations(true);
            Assert.Equal(Enumerable.Range(4, 22), trial.Select(v => v.Variation));
            Assert.All(trial, v => Assert.Equal("Unlock in the Full Version", v.UnlockString));

            // This sets 150 jumps, no minutes and a total score of 20000. Variations below 5, 20
            // and 22 are then open. Variation 5 wants 1000 jumps (1000 − 150 = 850 left),
            // variation 11 wants 2 minutes, and variation 21 stays locked whatever the 20000
            // total.
            Write("Hop_Stats", "0", "0", "150", "0");
            SaveManager.LoadGameStats();
            SaveManager.TOTAL_SCORE = 20000;
            List<VariationUnlock> full = SaveManager.GetLockedVariations(false);
            Assert.DoesNotContain(full, v => v.Variation < 5 || v.Variation == 20 || v.Variation == 22);
            Assert.Equal("Jump 850 more times to unlock", full.Single(v => v.Variation == 5).UnlockString);
            Assert.Equal("Play for 2.00 more minutes to unlock", full.Single(v => v.Variation == 11).UnlockString);
            Assert.Equal("Score 5000 points to unlock", full.Single(v => v.Variation == 21).UnlockString);
        }
    }

    public class PhysicsAndHopperTests : GameTest
    {
        static readonly Rectangle Arena = new Rectangle(0, 0, 1280, 720);

        /// <summary>
        /// These managers are static, so each test clears what earlier tests and rounds left in
        /// them and resets the arena.
        /// </summary>
        public PhysicsAndHopperTests(GameFixture fixture) : base(fixture)
        {
            PhysicsManager.Dimensions = Arena;
            PhysicsManager.Collection.Clear();
            EnemyManager.Collection.Clear();
            ParticleSystem.Collection.Clear();
        }

        static Hopper NewHopper()
        {
            // A new hopper starts on the floor, as the next test checks.
            Hopper hopper = new Hopper(Arena) { playerIndex = PlayerIndex.One };
            hopper.Initialize();
            return hopper;
        }

        static void Jump(Hopper hopper)
        {
            // The key state goes straight to the hopper, without the screen manager.
            hopper.HandleInput(new InputState { CurrentKeyboardState = new KeyboardState(Keys.Space) });
        }

        static void Run(Hopper hopper, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                // One frame is a hopper update followed by a physics pass, each 1/60 s.
                hopper.Update(1 / 60f);
                PhysicsManager.Update(1 / 60f);
            }
        }

        [Fact]
        public void SpawnObjectOnWall_KeepsEveryWallInsideTheArena()
        {
            // The wall and spot come from random numbers, so many spawns are tried. Each must keep
            // the spike's whole radius inside the arena, and a spike on the bottom wall has
            // rotation 0.
            for (int i = 0; i < 2000; i++)
            {
                Spike spike = new Spike();
                WallLocation wall = PhysicsManager.SpawnObjectOnWall(spike);
                Assert.InRange(spike.Position.X, Arena.Left + spike.Radius, Arena.Right - spike.Radius);
                Assert.InRange(spike.Position.Y, Arena.Top + spike.Radius, Arena.Bottom - spike.Radius);
                if (wall == WallLocation.BOTTOM)
                    Assert.Equal(0, spike.Rotation);
            }
        }

        [Fact]
        public void Hopper_WalksToTheWallJumpsStraightAndLandsUpsideDownOnTheCeiling()
        {
            Hopper hopper = NewHopper();
            Assert.Equal(Arena.Bottom - hopper.Radius, hopper.Position.Y);

            // Left is given once and the hopper keeps walking. After two seconds it stands within
            // 5 pixels of the left wall.
            hopper.HandleInput(new InputState { CurrentKeyboardState = new KeyboardState(Keys.Left) });
            Run(hopper, 120);
            Assert.InRange(hopper.Position.X, Arena.Left + hopper.Radius - 5, Arena.Left + hopper.Radius);

            // Combo is set to 3 to show that landing resets it. The jump goes straight up at 800
            // pixels per second (y grows downward), and a second Jump in the air counts no new
            // jump.
            hopper.Combo = 3;
            Jump(hopper);
            Assert.True(hopper.Jumping);
            Assert.Equal(new Vector2(0, -800), hopper.Velocity);
            Jump(hopper);
            Assert.Equal(1, hopper.totalJumps);

            // One second is enough to reach the ceiling. Landing turns the hopper upside down,
            // clears the combo and makes 20 particles.
            Run(hopper, 60);
            Assert.False(hopper.Jumping);
            Assert.Equal(Arena.Top + hopper.Radius, hopper.Position.Y);
            Assert.Equal(MathHelper.Pi, hopper.Rotation);
            Assert.Equal(0, hopper.Combo);
            Assert.Equal(20, ParticleSystem.Collection.Count);

            Jump(hopper);
            // A jump from the ceiling goes down, so the velocity is +800.
            Assert.Equal(800, hopper.Velocity.Y);
        }

        [Fact]
        public void Collisions_CoinScoresOnceAndAnEnemyKillsWithItsMessage()
        {
            Hopper hopper = NewHopper();
            Collectible coin = new Collectible();
            coin.Initialize();
            // The coin is 40 pixels away and is collected within two frames. This adds its Value,
            // one coin and one combo step.
            coin.Position = hopper.Position + new Vector2(40, 0);
            Run(hopper, 2);
            Assert.False(coin.Active);
            Assert.Equal(coin.Value, hopper.Score);
            Assert.Equal(1, hopper.totalCoins);
            Assert.Equal(1, hopper.Combo);

            // The queued 0 fixes the random choice drawn here, and with it the death message is
            // KABLOOMEY!.
            EnemyManager.RandomMath = new FixedRandom(0);
            try
            {
                Missle missle = new Missle();
                missle.Initialize();
                missle.Spawn();
                missle.Position = hopper.Position + new Vector2(40, 0);
                Run(hopper, 2);
                Assert.False(hopper.Active);
                Assert.False(missle.Active);
                Assert.Equal("KABLOOMEY!", hopper.DeathMessage);
                // A kill takes the hopper out of the physics collection and deactivates the
                // missile too.
                Assert.DoesNotContain(hopper, PhysicsManager.Collection);
            }
            finally
            {
                EnemyManager.RandomMath = new Random();
            }

            hopper.Score = 70;
            // Respawn puts the hopper back on the floor and into physics, and the score is kept.
            hopper.Respawn();
            Assert.True(hopper.Active);
            Assert.Contains(hopper, PhysicsManager.Collection);
            Assert.Equal(Arena.Bottom - hopper.Radius, hopper.Position.Y);
            Assert.Equal(70, hopper.Score);
        }

        [Fact]
        public void CloseCall_PaysOnlyWhileJumpingAndOncePerSlowMotion()
        {
            Hopper hopper = NewHopper();
            Mine mine = new Mine();
            mine.Initialize();
            mine.Spawn();
            // A mine 70 pixels away is near but not touching, and standing still earns nothing.
            mine.Position = hopper.Position + new Vector2(70, 0);

            PhysicsManager.Update(1 / 60f);
            Assert.Equal(0, hopper.Score);

            Jump(hopper);
            // Passes with zero time move nothing. While jumping, the close call pays 50 once
            // across two passes and is left triggered but not done.
            PhysicsManager.Update(0);
            PhysicsManager.Update(0);
            Assert.Equal(50, hopper.Score);
            Assert.True(hopper.CloseCallTriggered);
            Assert.False(hopper.CloseCallDone);
        }
    }

    public class EnemyManagerTests : GameTest
    {
        public EnemyManagerTests(GameFixture fixture) : base(fixture)
        {
            PhysicsManager.Dimensions = new Rectangle(0, 0, 1280, 720);
            PhysicsManager.Collection.Clear();
            EnemyManager.Collection.Clear();
            // Reset makes the spawn timing start over for each test.
            EnemyManager.Reset();
        }

        /// <summary>
        /// Runs one update with the given random and elapsed time, restores a fresh Random, and
        /// returns the enemy count.
        /// </summary>
        static int Spawned(Random random, float seconds)
        {
            EnemyManager.RandomMath = random;
            try
            {
                EnemyManager.Update(seconds);
                return EnemyManager.Collection.Count;
            }
            finally
            {
                EnemyManager.RandomMath = new Random();
            }
        }

        [Fact]
        public void Spawning_WaitsFiveSecondsThenKeepsToTheLevel()
        {
            // The empty queues show that nothing is drawn: no enemy by 5.1 s, one at 5.2 s (a Mine
            // with 55 queued), none 0.1 s later, and a Missle with 30 queued five seconds after
            // that.
            Assert.Equal(0, Spawned(new FixedRandom(), 4.9f));
            Assert.Equal(0, Spawned(new FixedRandom(), 0.2f));
            Assert.Equal(1, Spawned(new FixedRandom(55), 0.1f));
            Assert.IsType<Mine>(EnemyManager.Collection[0]);
            Assert.Equal(1, Spawned(new FixedRandom(), 0.1f));
            Assert.Equal(2, Spawned(new FixedRandom(30), 5f));
            Assert.IsType<Missle>(EnemyManager.Collection[1]);
            Assert.Equal(2, EnemyManager.GetEnemyCount());
        }

        [Theory]
        [InlineData(0, 1, 21)]
        [InlineData(1, 0, 8)]
        [InlineData(2, 0, 10)]
        public void MassWave_SpikeWallMissileBlastOrMineField(int wave, int wall, int count)
        {
            Spawned(new FixedRandom(), 5.1f);
            // The queue is 90, then the wave, then the wall, then zeros for any further draws.
            // Waves 0, 1 and 2 give 21, 8 and 10 enemies.
            Assert.Equal(count, Spawned(new FixedRandom(Enumerable.Repeat(0, 30).Prepend(wall).Prepend(wave).Prepend(90).ToArray()), 0.01f));
        }

        [Fact]
        public void Turret_MissilesJoinAfterTheUpdate()
        {
            Turret turret = new Turret();
            turret.Initialize();
            turret.Spawn();
            EnemyManager.Collection.Add(turret);
            // The turret is added by hand, and then ShutItDown is called.
            EnemyManager.ShutItDown();

            // The update adds the turret's missile after the turret, at its position, while
            // GetEnemyCount still reports 1.
            EnemyManager.Update(0.01f);
            Missle missle = Assert.IsType<Missle>(EnemyManager.Collection[1]);
            Assert.Equal(turret.Position, missle.Position);
            Assert.Equal(1, EnemyManager.GetEnemyCount());
        }
    }

    public class ScreenRuleTests : GameTest
    {
        public ScreenRuleTests(GameFixture fixture) : base(fixture) { }

        [Fact]
        public void Round_NormalEndWaitsTwoSecondsAndAnnouncesRecords()
        {
            // The records are set to 10, so 500 beats both.
            SaveManager.ONE_PLAYER_HIGH_SCORE = SaveManager.ONE_PLAYER_DAILY_HIGH_SCORE = 10;
            GameplayScreen round = StartRound(0);
            Hopper hopper = Player(round);
            hopper.Score = 500;
            HitWithMine(hopper);
            // The death message shows at once. After 102 frames the end text is still unset, and
            // after 132 frames (2.2 s) it is set and names both records.
            Step(2);
            Assert.Contains(hopper.DeathMessage, Field<BatchRemovalCollection<GameMessage>>(round, "messages").Select(m => m.Text));
            Step(100);
            Assert.Null(Field<string>(round, "winningMessage"));
            Step(30);
            string end = Field<string>(round, "winningMessage");
            Assert.Contains("Final Score was: 500\n NEW HIGH SCORE!\n NEW DAILY HIGH SCORE!", end);
        }

        [Fact]
        public void Round_CloseCallSlowsTheRoundAndComboIsAnnounced()
        {
            GameplayScreen round = StartRound(0);
            Hopper hopper = Player(round);
            var messages = Field<BatchRemovalCollection<GameMessage>>(round, "messages");
            // These are the flags a close call leaves. One frame starts slow motion and shows the
            // close-call message and, with combo 2, the combo message. The close call is done
            // about a second later, and the messages are gone half a second after that.
            hopper.CloseCallTriggered = true;
            hopper.CloseCallDone = false;
            hopper.Combo = 2;
            Step();
            Assert.True(Field<bool>(round, "slowDown"));
            Assert.Contains("CLOSE CALL!\n   +50", messages.Select(m => m.Text));
            Assert.Contains("COMBO!", messages.Select(m => m.Text));

            Step(61);
            Assert.True(hopper.CloseCallDone);
            Step(30);
            Assert.Empty(messages);
        }

        [Fact]
        public void MessageBox_EnterAcceptsEscapeCancelsAndBothClose()
        {
            MainMenu();
            string said = "";
            MessageBoxScreen box = new MessageBoxScreen("?");
            // said records which event fired, and in what order: Enter accepts and Escape cancels,
            // and each closes the box.
            box.Accepted += (s, e) => said += "accepted ";
            box.Cancelled += (s, e) => said += "cancelled ";
            Screens.AddScreen(box, null);
            Press(Keys.Enter);
            Assert.DoesNotContain(box, Screens.GetScreens());

            box = new MessageBoxScreen("?");
            box.Accepted += (s, e) => said += "accepted ";
            box.Cancelled += (s, e) => said += "cancelled ";
            Screens.AddScreen(box, null);
            Press(Keys.Escape);
            Assert.DoesNotContain(box, Screens.GetScreens());
            Assert.Equal("accepted cancelled ", said);
        }

        [Fact]
        public void LoadingScreen_AddsTheNewScreensOnlyOnceTheOldOnesAreGone()
        {
            MainMenuScreen menu = MainMenu();
            HowToPlayScreen rules = new HowToPlayScreen();
            // The current screens start exiting at once. The new screen is added only after they
            // are gone, and it is controlled by the player passed in.
            LoadingScreen.Load(Screens, true, PlayerIndex.Two, rules);
            Assert.True(menu.IsExiting);
            Step(3);
            Assert.DoesNotContain(rules, Screens.GetScreens());

            Step(30, 0.1f);
            Assert.Equal(new GameScreen[] { rules }, Screens.GetScreens());
            Assert.Equal(PlayerIndex.Two, rules.ControllingPlayer);
        }

        [Fact]
        public void MainMenu_FullVersionRestoresEntriesAndTrialBringsBuyBack()
        {
            MainMenuScreen menu = MainMenu();
            // The menu follows trial mode on its next update. The full version drops the buy entry
            // and the marks (7 entries), and trial mode puts the buy entry back at index 5.
            Guide.IsTrialMode = false;
            Step();
            Assert.Equal(7, Entries(menu).Length);
            Assert.Equal("HighScores", Entries(menu)[3]);
            Guide.IsTrialMode = true;
            Step();
            Assert.Equal("Buy Full Version", Entries(menu)[5]);
        }

        [Fact]
        public void Input_AnyPlayerReportsWhoPressedAndTheKeyboardIsPlayerOne()
        {
            InputState input = new InputState();
            // Pad three holds A and the keyboard holds Enter, and both count as new presses here.
            input.CurrentGamePadStates[2] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
            input.CurrentKeyboardState = new KeyboardState(Keys.Enter);

            PlayerIndex player;
            // With null, every pad is checked and the one pressing is reported. The keyboard
            // counts only for player one or for null.
            Assert.True(input.IsMenuSelect(PlayerIndex.Three, out player));
            Assert.True(input.IsNewButtonPress(Buttons.A, null, out player));
            Assert.Equal(PlayerIndex.Three, player);
            Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One, out player));
            Assert.False(input.IsNewKeyPress(Keys.Enter, PlayerIndex.Two, out player));
            Assert.True(input.IsNewKeyPress(Keys.Enter, null, out player));
            Assert.Equal(PlayerIndex.One, player);
        }
    }
}
