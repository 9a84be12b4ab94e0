#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// Plays the sound effects, each named by its file name in the folder handed to
    /// Initialize, and the menu and round music through the MediaPlayer.
    /// </summary>
    public static class AudioManager
    {
        #region Fields

        static Dictionary<string, SoundEffect> soundEffects = new Dictionary<string, SoundEffect>();

        static Song menuTrack;
        static Song soundTrack;

        #endregion

        #region Initialization

        /// <summary>
        /// Loads every sound effect in the folder, and the two music tracks from the
        /// music folder beside it.
        /// </summary>
        public static void Initialize(Game game, DirectoryInfo directory)
        {
            foreach (FileInfo file in directory.GetFiles("*.wav"))
            {
                soundEffects[Path.GetFileNameWithoutExtension(file.Name)] =
                    SoundEffect.FromFile(file.FullName);
            }

            string music = Path.Combine(game.Content.RootDirectory, "audio", "music");
            menuTrack = Song.FromUri("menu", new Uri(Path.Combine(music, "menu.ogg"), UriKind.Relative));
            soundTrack = Song.FromUri("game", new Uri(Path.Combine(music, "game.ogg"), UriKind.Relative));
        }

        #endregion

        #region Playback

        public static void PlaySoundEffect(string name)
        {
            soundEffects[name].Play();
        }

        /// <summary>
        /// Plays the effect and hands out its instance, so the caller can stop it.
        /// </summary>
        public static void PlaySoundEffect(string name, bool isLooped, out SoundEffectInstance instance)
        {
            instance = soundEffects[name].CreateInstance();
            instance.IsLooped = isLooped;
            instance.Play();
        }

        public static void PlayMenuTrack()
        {
            MediaPlayer.Play(menuTrack);
        }

        public static void PlaySoundTrack()
        {
            MediaPlayer.Play(soundTrack);
        }

        #endregion
    }
}
