using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarHop.Tests
{
    /// <summary>
    /// One real game for the whole run, started the way Program starts it, with its saves in a
    /// folder of its own that already holds saved options.
    /// </summary>
    public class GameFixture
    {
        public readonly AvatarHopGame Game;
        public readonly ScreenManager Screens;
        public readonly string SaveFolder;
        public readonly float StartSoundVolume;
        public readonly float StartMusicVolume;
        public readonly MediaState StartMusicState;
        public readonly string StartSong;

        public GameFixture()
        {
            string dataHome = Path.Combine(Path.GetTempPath(), "avatarhop-tests-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            SaveFolder = Path.Combine(dataHome, "AvatarHop", "Hop_Save");
            Directory.CreateDirectory(SaveFolder);
            File.WriteAllLines(Path.Combine(SaveFolder, "Hop_Options"), new[] { "0.3", "0.6" });

            Game = new AvatarHopGame();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            StartSoundVolume = SoundEffect.MasterVolume;
            StartMusicVolume = MediaPlayer.Volume;
            StartMusicState = MediaPlayer.State;
            StartSong = MediaPlayer.Queue.ActiveSong.Name;
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Drives the game as a player does: keys go into the keyboard state that MonoGame's SDL
    /// window fills, and frames run through the ScreenManager.
    /// </summary>
    [Collection("game")]
    public abstract class GameTest
    {
        protected readonly GameFixture Fixture;
        protected readonly ScreenManager Screens;
        static TimeSpan total;

        protected GameTest(GameFixture fixture)
        {
            Fixture = fixture;
            Screens = fixture.Screens;
            Guide.IsTrialMode = true;
            Hold();
        }

        static List<Keys> Keyboard
        {
            get
            {
                return (List<Keys>)typeof(Microsoft.Xna.Framework.Input.Keyboard)
                    .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            }
        }

        protected static void Hold(params Keys[] keys)
        {
            Keyboard.Clear();
            Keyboard.AddRange(keys);
        }

        protected void Step(int frames = 1, float seconds = 1 / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                total += elapsed;
                GameTime time = new GameTime(total, elapsed);
                Screens.Update(time);
                Screens.Draw(time);
            }
        }

        /// <summary>
        /// Presses and releases the keys one after another, then lets transitions finish.
        /// </summary>
        protected void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hold(key);
                Step();
                Hold();
                Step();
            }
            Step(30, 0.1f);
        }

        protected GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        protected T Screen<T>() where T : GameScreen
        {
            Assert.IsType<T>(Top);
            return (T)Top;
        }

        /// <summary>
        /// Back to the main menu the way the game goes back to it.
        /// </summary>
        internal MainMenuScreen MainMenu()
        {
            LoadingScreen.Load(Screens, false, null, new BackgroundScreen(), new MainMenuScreen());
            Step(30, 0.1f);
            return Screen<MainMenuScreen>();
        }

        internal static string[] Entries(MenuScreen menu)
        {
            var entries = (IList<MenuEntry>)typeof(MenuScreen)
                .GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            return entries.Select(e => e.Text).ToArray();
        }

        protected static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(target);
        }

        protected static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(target, value);
        }

        protected string Saved(string file)
        {
            return File.ReadAllText(Path.Combine(Fixture.SaveFolder, file));
        }

        /// <summary>
        /// From the main menu entry (0 normal, 1 time attack) through hopper select into a round.
        /// </summary>
        internal GameplayScreen StartRound(int entry)
        {
            MainMenu();
            for (int i = 0; i < entry; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
            Press(Keys.Enter);
            return Screen<GameplayScreen>();
        }

        internal static Hopper Player(GameplayScreen round)
        {
            return Field<Hopper[]>(round, "Hoppers")[0];
        }

        /// <summary>
        /// An enemy of the round's own kinds, dropped onto the hopper.
        /// </summary>
        protected static void HitWithMine(Hopper hopper)
        {
            Mine mine = new Mine();
            mine.Initialize();
            mine.Spawn();
            EnemyManager.Collection.Add(mine);
            mine.Position = hopper.Position;
        }
    }
}
