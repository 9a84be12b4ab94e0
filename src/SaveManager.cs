/*
 * Persists settings, scores and lifetime statistics as line-based text files in one storage
 * container, and keeps the latest values in public static fields that the rest of the game reads.
 * Every load checks FileExists and parses the file inside a Load callback; LoadWindows,
 * LoadGameSave and LoadGameStats fall back to defaults when a line fails to parse. Every save runs
 * only while SaveDevice.IsReady and writes through SaveAsync, so SaveDevice must be assigned
 * before any call. The loaded totals then drive GetLockedVariations, which turns unmet jump, coin,
 * time and score goals into unlock messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EasyStorage;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace AvatarHop
{
    public class SaveManager
    {
        /// <summary>
        /// Every file operation goes through this device, so it must be set before any Load or Save
        /// method runs; while IsReady is false every Save method does nothing.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice;

        /// <summary>
        /// Names of the five files, all stored inside containerName; renaming one makes existing
        /// saves invisible to the loaders.
        /// </summary>
        public static string fileName_options = "Hop_Options";
        public static string fileName_game = "Hop_Game";
        public static string fileName_stats = "Hop_Stats";
        public static string fileName_windows = "Hop_Windows_Only";
        public static string fileName_timeAttack = "Hop_Game_Time_Attack";

        public static string containerName = "Hop_Save";

        /// <summary>
        /// Default, and parse-failure fallback, for the first line of the windows file.
        /// </summary>
        public static bool fullScreen = true;
        /// <summary>
        /// Empty means no identifier yet; LoadWindows then generates a new Guid string and stores
        /// it as the windows file's second line.
        /// </summary>
        public static string GUID = "";

        /// <summary>
        /// Volumes are kept in 0 to 1; LoadOptions and SaveOptions put back these defaults, 0.5 and
        /// 1, for values outside that range.
        /// </summary>
        public static float sfxLevel = 0.5f;
        public static float musicLevel = 1.0f;
        
        /// <summary>
        /// Cumulative score across games and the first line of the game file; SaveGame raises it
        /// and CheckScoreVariation compares against it.
        /// </summary>
        public static int TOTAL_SCORE = 0;
        /// <summary>
        /// Best scores per player count, written to the game file in pairs with the matching daily
        /// score; the time attack pair lives in its own file.
        /// </summary>
        public static int ONE_PLAYER_HIGH_SCORE = 0;
        public static int TWO_PLAYER_HIGH_SCORE = 0;
        public static int THREE_PLAYER_HIGH_SCORE = 0;
        public static int FOUR_PLAYER_HIGH_SCORE = 0;
        public static int TIME_ATTACK_HIGH_SCORE = 0;

        /// <summary>
        /// Today's date in the current culture's short format, set when the type initializes; it is
        /// compared as a plain string to decide whether daily scores expire.
        /// </summary>
        public static string DAILY_HIGH_SCORE_DATE = DateTime.Now.ToShortDateString();

        public static int ONE_PLAYER_DAILY_HIGH_SCORE = 0;
        public static int TWO_PLAYER_DAILY_HIGH_SCORE = 0;
        public static int THREE_PLAYER_DAILY_HIGH_SCORE = 0;
        public static int FOUR_PLAYER_DAILY_HIGH_SCORE = 0;
        public static int TIME_ATTACK_DAILY_HIGH_SCORE = 0;

        /// <summary>
        /// Lifetime statistics from the stats file; SaveStats adds each session's amounts to them
        /// before writing.
        /// </summary>
        public static ulong TOTAL_COINS = 0;
        public static ulong ENEMIES_DODGED = 0;
        public static ulong TOTAL_JUMPS = 0;
        public static double TOTAL_TIME_MINUTES = 0;


        internal static void LoadWindows()
        {
            // A missing file leaves the static defaults in place.
            if (SaveDevice.FileExists(containerName, fileName_windows))
            {
                SaveDevice.Load(containerName, fileName_windows, delegate(Stream stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // If the first line is missing or not a bool, only fullScreen falls back;
                        // GUID is left unread, and a missing second line gives null, both of which
                        // the empty check below catches.
                        try
                        {
                            fullScreen = bool.Parse(reader.ReadLine());
                            GUID = reader.ReadLine();
                        }
                        catch
                        {
                            fullScreen = true;
                        }
                    }
                });
            }

            // Runs on first launch or after an unreadable file, so later loads find an identifier;
            // if the device is not ready the new value lives only in memory until a later
            // SaveWindows succeeds.
            if (string.IsNullOrEmpty(GUID))
            {
                GUID = Guid.NewGuid().ToString();
                SaveWindows(fullScreen);
            }
        }

        internal static void SaveWindows(bool fullScreen)
        {
            if (SaveDevice.IsReady)
            {
                SaveDevice.SaveAsync(containerName, fileName_windows, delegate(Stream stream)
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.WriteLine(fullScreen.ToString());
                        writer.WriteLine(GUID.ToString());
                    }
                });

                // Updated only after the save is issued, so an unready device leaves the previous
                // setting in memory as well as on disk.
                SaveManager.fullScreen = fullScreen;
            }
        }

        internal static void LoadOptions(out float sfx, out float music)
        {
            if (SaveDevice.FileExists(containerName, fileName_options))
            {
                SaveDevice.Load(containerName, fileName_options, delegate(Stream stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Values are parsed with the invariant culture to match SaveOptions, so a
                        // decimal point written under one locale reads back under another.
                        sfxLevel = float.Parse(reader.ReadLine(),CultureInfo.InvariantCulture);
                        musicLevel = float.Parse(reader.ReadLine(),CultureInfo.InvariantCulture);
                    }
                });
            }

            // Out-of-range stored volumes fall back to defaults; for example a stored effects
            // level of 1.5 becomes 0.5.
            if (sfxLevel < 0 || sfxLevel > 1)
            {
                sfxLevel = 0.5f;
            }
            if (musicLevel < 0 || musicLevel > 1)
            {
                musicLevel = 1;
            }
            // The out parameters always receive the validated static values, whether or not a file
            // existed.
            sfx = sfxLevel;
            music = musicLevel;
        }

        internal static void SaveOptions(float sfx, float music)
        {
            // error check inputs
            if (sfx < 0 || sfx > 1)
            {
                sfx = 0.5f;
            }
            if (music < 0 || music > 1)
            {
                music = 1;
            }
            if (SaveDevice.IsReady)
            {
                SaveDevice.SaveAsync(containerName, fileName_options, delegate(Stream stream)
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        // The invariant culture keeps the format that LoadOptions expects.
                        writer.WriteLine(sfx.ToString(CultureInfo.InvariantCulture));
                        writer.WriteLine(music.ToString(CultureInfo.InvariantCulture));
                    }
                });

                // Remembered only once a save is issued; with the device not ready the previous
                // levels stay.
                sfxLevel = sfx;
                musicLevel = music;
            }
        }

        internal static void LoadGameSave()
        {
            // Game file layout, one value per line: the total score, then best and daily pairs for
            // one to four players, then the short date of the last save, ten lines in all.
            if (SaveDevice.FileExists(containerName, fileName_game))
            {
                SaveDevice.Load(containerName, fileName_game, delegate(Stream stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        try
                        {
                            // Any missing or malformed numeric line throws inside int.Parse and
                            // sends every field, including those already read, to the catch below.
                            TOTAL_SCORE = int.Parse(reader.ReadLine());

                            ONE_PLAYER_HIGH_SCORE = int.Parse(reader.ReadLine());
                            ONE_PLAYER_DAILY_HIGH_SCORE = int.Parse(reader.ReadLine());
                            TWO_PLAYER_HIGH_SCORE = int.Parse(reader.ReadLine());
                            TWO_PLAYER_DAILY_HIGH_SCORE = int.Parse(reader.ReadLine());
                            THREE_PLAYER_HIGH_SCORE = int.Parse(reader.ReadLine());
                            THREE_PLAYER_DAILY_HIGH_SCORE = int.Parse(reader.ReadLine());
                            FOUR_PLAYER_HIGH_SCORE = int.Parse(reader.ReadLine());
                            FOUR_PLAYER_DAILY_HIGH_SCORE = int.Parse(reader.ReadLine());

                            DAILY_HIGH_SCORE_DATE = reader.ReadLine();
                        }
                        catch
                        {
                            // Resets all game-file values and stamps today's date, so the daily
                            // check below finds nothing further to clear.
                            TOTAL_SCORE = 0;

                            ONE_PLAYER_HIGH_SCORE = 0;
                            ONE_PLAYER_DAILY_HIGH_SCORE = 0;
                            TWO_PLAYER_HIGH_SCORE = 0;
                            TWO_PLAYER_DAILY_HIGH_SCORE = 0;
                            THREE_PLAYER_HIGH_SCORE = 0;
                            THREE_PLAYER_DAILY_HIGH_SCORE = 0;
                            FOUR_PLAYER_HIGH_SCORE = 0;
                            FOUR_PLAYER_DAILY_HIGH_SCORE = 0;
                            DAILY_HIGH_SCORE_DATE = DateTime.Now.ToShortDateString();
                            
                        }

                        // clear daily high scores if day has changed
                        if (DAILY_HIGH_SCORE_DATE != DateTime.Now.ToShortDateString())
                        {
                            // A stored date that differs from today's string, whether yesterday's
                            // or one written under another culture's format, zeroes every daily
                            // score; the time attack daily is checked again after its own file
                            // loads.
                            ONE_PLAYER_DAILY_HIGH_SCORE = 0;
                            TWO_PLAYER_DAILY_HIGH_SCORE = 0;
                            THREE_PLAYER_DAILY_HIGH_SCORE = 0;
                            FOUR_PLAYER_DAILY_HIGH_SCORE = 0;
                            TIME_ATTACK_DAILY_HIGH_SCORE = 0;
                        }
                    }
                });
            }
            
            // The time attack file holds two lines, best then daily, and has no date of its own;
            // it reuses DAILY_HIGH_SCORE_DATE from the game file, or the type's start-up date if
            // that file was absent.
            if (SaveDevice.FileExists(containerName, fileName_timeAttack))
            {
                SaveDevice.Load(containerName, fileName_timeAttack, delegate(Stream stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        try
                        {
                            TIME_ATTACK_HIGH_SCORE = int.Parse(reader.ReadLine());
                            TIME_ATTACK_DAILY_HIGH_SCORE = int.Parse(reader.ReadLine());
                        }
                        catch
                        {
                            TIME_ATTACK_HIGH_SCORE = 0;
                            TIME_ATTACK_DAILY_HIGH_SCORE = 0;
                        }

                        // clear daily high scores if day has changed
                        if (DAILY_HIGH_SCORE_DATE != DateTime.Now.ToShortDateString())
                        {
                            TIME_ATTACK_DAILY_HIGH_SCORE = 0;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// gameType selects the player-count slot (1 to 4) whose pair is replaced by highScore and
        /// dailyScore, and any other value rewrites the game file with only the total and date
        /// changed. In TimeAttack mode highScore and dailyScore go to the time attack file instead.
        /// </summary>
        internal static void SaveGame(int addToTotal, int gameType, int highScore, int dailyScore, GameModes gameMode)
        {
            if (SaveDevice.IsReady)
            {
                // The total is computed before the callbacks so each write records the same sum;
                // for example 12000 stored plus 350 gives 12350 in the file and, after scheduling,
                // in TOTAL_SCORE.
                int total = TOTAL_SCORE + addToTotal;
                if (gameMode != GameModes.TimeAttack)
                {
                    SaveDevice.SaveAsync(containerName, fileName_game, delegate(Stream stream)
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(total.ToString());

                            // Each of the four slots either writes the new pair and updates its
                            // static fields inside the callback or rewrites the values held in
                            // memory, keeping the ten-line layout LoadGameSave reads; for example
                            // gameType 2 with highScore 500 makes line four read 500.
                            if (gameType == 1)
                            {
                                writer.WriteLine(highScore.ToString());
                                ONE_PLAYER_HIGH_SCORE = highScore;

                                writer.WriteLine(dailyScore.ToString());
                                ONE_PLAYER_DAILY_HIGH_SCORE = dailyScore;
                            }
                            else
                            {
                                writer.WriteLine(ONE_PLAYER_HIGH_SCORE.ToString());
                                writer.WriteLine(ONE_PLAYER_DAILY_HIGH_SCORE.ToString());
                            }
                            if (gameType == 2)
                            {
                                writer.WriteLine(highScore.ToString());
                                TWO_PLAYER_HIGH_SCORE = highScore;

                                writer.WriteLine(dailyScore.ToString());
                                TWO_PLAYER_DAILY_HIGH_SCORE = dailyScore;
                            }
                            else
                            {
                                writer.WriteLine(TWO_PLAYER_HIGH_SCORE.ToString());
                                writer.WriteLine(TWO_PLAYER_DAILY_HIGH_SCORE.ToString());
                            }
                            if (gameType == 3)
                            {
                                writer.WriteLine(highScore.ToString());
                                THREE_PLAYER_HIGH_SCORE = highScore;

                                writer.WriteLine(dailyScore.ToString());
                                THREE_PLAYER_DAILY_HIGH_SCORE = dailyScore;
                            }
                            else
                            {
                                writer.WriteLine(THREE_PLAYER_HIGH_SCORE.ToString());
                                writer.WriteLine(THREE_PLAYER_DAILY_HIGH_SCORE.ToString());
                            }
                            if (gameType == 4)
                            {
                                writer.WriteLine(highScore.ToString());
                                FOUR_PLAYER_HIGH_SCORE = highScore;

                                writer.WriteLine(dailyScore.ToString());
                                FOUR_PLAYER_DAILY_HIGH_SCORE = dailyScore;
                            }
                            else
                            {
                                writer.WriteLine(FOUR_PLAYER_HIGH_SCORE.ToString());
                                writer.WriteLine(FOUR_PLAYER_DAILY_HIGH_SCORE.ToString());
                            }

                            // Stamping today's date marks the daily scores as current for the next
                            // LoadGameSave.
                            writer.WriteLine(DateTime.Now.ToShortDateString());
                        }
                    });

                    // That date also stands for the time attack daily score, so its file is
                    // rewritten from memory too.
                    SaveDevice.SaveAsync(containerName, fileName_timeAttack, delegate(Stream stream)
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(TIME_ATTACK_HIGH_SCORE.ToString());
                            writer.WriteLine(TIME_ATTACK_DAILY_HIGH_SCORE.ToString());
                        }
                    });
                }
                else
                {
                    // Time attack scores go to their own file, and the static fields change only
                    // when this callback runs.
                    SaveDevice.SaveAsync(containerName, fileName_timeAttack, delegate(Stream stream)
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(highScore.ToString());
                            writer.WriteLine(dailyScore.ToString());

                            TIME_ATTACK_HIGH_SCORE = highScore;
                            TIME_ATTACK_DAILY_HIGH_SCORE = dailyScore;
                        }
                    });

                    // The game file is still rewritten from memory, so the new total and today's
                    // date are saved.
                    SaveDevice.SaveAsync(containerName, fileName_game, delegate(Stream stream)
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(total.ToString());

                            writer.WriteLine(ONE_PLAYER_HIGH_SCORE.ToString());
                            writer.WriteLine(ONE_PLAYER_DAILY_HIGH_SCORE.ToString());

                            writer.WriteLine(TWO_PLAYER_HIGH_SCORE.ToString());
                            writer.WriteLine(TWO_PLAYER_DAILY_HIGH_SCORE.ToString());

                            writer.WriteLine(THREE_PLAYER_HIGH_SCORE.ToString());
                            writer.WriteLine(THREE_PLAYER_DAILY_HIGH_SCORE.ToString());

                            writer.WriteLine(FOUR_PLAYER_HIGH_SCORE.ToString());
                            writer.WriteLine(FOUR_PLAYER_DAILY_HIGH_SCORE.ToString());

                            writer.WriteLine(DateTime.Now.ToShortDateString());
                        }
                    });
                } 
                // Set after the saves are issued; with the device not ready neither the file nor
                // this total changes.
                TOTAL_SCORE = total;
            }  
        }

        internal static void LoadGameStats()
        {
            // Stats file layout: coins, enemies dodged and jumps as unsigned integers, then
            // minutes as an invariant-culture double.
            if (SaveDevice.FileExists(containerName, fileName_stats))
            {
                SaveDevice.Load(containerName, fileName_stats, delegate(Stream stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        try
                        {
                            TOTAL_COINS = ulong.Parse(reader.ReadLine());
                            ENEMIES_DODGED = ulong.Parse(reader.ReadLine());
                            TOTAL_JUMPS = ulong.Parse(reader.ReadLine());
                            TOTAL_TIME_MINUTES = double.Parse(reader.ReadLine(),CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            // Any bad line zeroes all four stats, including ones already parsed.
                            TOTAL_COINS = 0;
                            ENEMIES_DODGED = 0;
                            TOTAL_JUMPS = 0;
                            TOTAL_TIME_MINUTES = 0;
                        }
                    }
                });
            }
        }

        internal static void SaveStats(ulong total_coins, ulong enemies, ulong jumps, double minutes)
        {
            if (SaveDevice.IsReady)
            {
                SaveDevice.SaveAsync(containerName, fileName_stats, delegate(Stream stream)
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        // The additions happen inside the callback, so the static totals grow only
                        // when the write runs; for example 90 stored jumps plus 15 gives 105 in
                        // memory and in the file.
                        TOTAL_COINS += total_coins;
                        ENEMIES_DODGED += enemies;
                        TOTAL_JUMPS += jumps;
                        TOTAL_TIME_MINUTES += minutes;
                        writer.WriteLine(TOTAL_COINS.ToString());
                        writer.WriteLine(ENEMIES_DODGED.ToString());
                        writer.WriteLine(TOTAL_JUMPS.ToString());
                        writer.WriteLine(TOTAL_TIME_MINUTES.ToString(CultureInfo.InvariantCulture));
                    }
                });    
            }
        }

        /// <summary>
        /// returns the variations locked - returns empty list if all unlocked
        /// </summary>
        /// <returns></returns>
        internal static List<VariationUnlock> GetLockedVariations(bool isTrial)
        {
            List<VariationUnlock> lockedList = new List<VariationUnlock>();
            if (isTrial)
            {
                string lockedString = "Unlock in the Full Version";
                // Trial builds lock every variation from 4 up to Hopper.Variations - 1 with one
                // fixed message, leaving 0 to 3 open.
                for (int i = 4; i < Hopper.Variations; i++)
                {
                    lockedList.Add(new VariationUnlock() { Variation = i, UnlockString = lockedString });
                }

                return lockedList;
            }
            else
            {
                // Declared outside the loop; cases 0 to 3 never assign it but run first while it
                // is still null, and cases 4 to 25 each reassign it, so no entry is added twice.
                VariationUnlock vu = null;

                // hard coded here - make sure these match the settings in Hopper
                for (int i = 0; i < 26; i++)
                {
                    // Variations 0 to 3 have no goal and are always open; each of the others
                    // compares one lifetime total with a fixed goal.
                    switch (i)
                    {
                        case 0:
                            break;

                        case 1:
                            break;

                        case 2:
                            break;

                        case 3:
                            break;

                        case 4:
                            vu = CheckJumpVariation(i, 100);
                            break;

                        case 5:
                            vu = CheckJumpVariation(i,1000);
                            break;

                        case 6:
                            vu = CheckJumpVariation(i, 3000);
                            break;

                        case 7:
                            vu = CheckCoinsVariation(i, 100);
                            break;

                        case 8:
                            vu = CheckCoinsVariation(i, 1000);
                            break;

                        case 9:
                            vu = CheckCoinsVariation(i, 2000);
                            break;

                        case 10:
                            vu = CheckCoinsVariation(i, 3000);
                            break;

                        case 11:
                            vu = CheckTimeVariation(i, 2);
                            break;

                        case 12:
                            vu = CheckTimeVariation(i, 5);
                            break;

                        case 13:
                            vu = CheckTimeVariation(i, 10);
                            break;

                        case 14:
                            vu = CheckScoreVariation(i, 1000);
                            break;

                        case 15:
                            vu = CheckScoreVariation(i, 100000);
                            break;

                        case 16:
                            vu = CheckScoreVariation(i, 1000000);
                            break;

                        case 17:
                            vu = CheckJumpVariation(i, 2000);
                            break;

                        case 18:
                            vu = CheckScoreVariation(i, 50000);
                            break;

                        case 19:
                            vu = CheckJumpVariation(i, 500);
                            break;

                        case 20:
                            vu = CheckScoreVariation(i, 20000);
                            break;

                        case 21:
                            vu = CheckScoreVariation(i, 25000);
                            break;

                        case 22:
                            vu = CheckJumpVariation(i, 100);
                            break;

                        case 23:
                            vu = CheckJumpVariation(i, 300);
                            break;

                        case 24:
                            vu = CheckCoinsVariation(i, 10000);
                            break;

                        case 25:
                            vu = CheckScoreVariation(i, 25000);
                            break;
                            
                        default:
                            break;
                    }
                    
                    // A null result means the goal is met, so only unmet variations reach the
                    // list.
                    if(vu != null)
                    {
                        lockedList.Add(vu);
                    }
                }

                return lockedList;
            }
        }

        /// <summary>
        /// Returns null once TOTAL_JUMPS reaches the goal; otherwise the message carries the
        /// remainder, so 40 jumps toward 100 reads "Jump 60 more times to unlock".
        /// </summary>
        private static VariationUnlock CheckJumpVariation(int variation, ulong goal)
        {
            if (TOTAL_JUMPS < goal)
            {
                return new VariationUnlock() { Variation = variation, UnlockString = string.Format("Jump {0} more times to unlock", goal - TOTAL_JUMPS) };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Minutes are a double, so the remainder is shown with two decimals in the current
        /// culture; 1.25 minutes played toward 2 reads 0.75.
        /// </summary>
        private static VariationUnlock CheckTimeVariation(int variation, ulong goal)
        {
            if (TOTAL_TIME_MINUTES < goal)
            {
                double time_remaining = goal - TOTAL_TIME_MINUTES;
                return new VariationUnlock() { Variation = variation, UnlockString = string.Format("Play for {0} more minutes to unlock",time_remaining.ToString("F2")) };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern for TOTAL_COINS: 250 collected toward 1000 reads "Collect 750 more coins to
        /// unlock".
        /// </summary>
        private static VariationUnlock CheckCoinsVariation(int variation, ulong goal)
        {
            if (TOTAL_COINS < goal)
            {
                return new VariationUnlock() { Variation = variation, UnlockString = string.Format("Collect {0} more coins to unlock", goal - TOTAL_COINS) };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Compares the cumulative TOTAL_SCORE, not a high score; 800 toward 1000 gives "Score 200
        /// points to unlock", where the number is the points still needed.
        /// </summary>
        private static VariationUnlock CheckScoreVariation(int variation, int goal)
        {
            if (TOTAL_SCORE < goal)
            {
                return new VariationUnlock() { Variation = variation, UnlockString = string.Format("Score {0} points to unlock", goal - TOTAL_SCORE) };
            }
            else
            {
                return null;
            }
        }
    }
}
