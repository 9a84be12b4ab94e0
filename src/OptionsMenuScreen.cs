#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarHop
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen
    {
        #region Fields


        private MenuEntry sfxMenuEntry;
        private MenuEntry musicMenuEntry;
        private MenuEntry fullScreenMenuEntry;
        private MenuEntry changeNameMenuEntry;

        /// <summary>
        /// These levels are whole percentages from 0 to 100 in steps of 10. They are static but are
        /// overwritten from SaveManager in every constructor.
        /// </summary>
        private static int sfxLevel = 50;
        private static int musicLevel = 100;

        string error;

        bool showNameError;


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            error = "";

            // Create our menu entries.
            sfxMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);



            // Stored levels are fractions. The cast truncates, so 0.5 becomes 50.
            sfxLevel = (int)(SaveManager.sfxLevel * 100);
            musicLevel = (int)(SaveManager.musicLevel * 100);

   
            // Entries start with empty text, which is filled here before they are added to the
            // menu.
            SetMenuEntryText();

            // Back is wired to OnCancel, so leaving by this entry also saves the levels.
            MenuEntry back = new MenuEntry("Back");

            // Hook up menu event handlers.
            back.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(sfxMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(back);
        }


        void changeNameMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {

        }

        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            sfxMenuEntry.Text = string.Format("SFX Level: {0}", sfxLevel);
            musicMenuEntry.Text = string.Format("Music Level: {0}", musicLevel);
            
        }


        #endregion

        #region Handle Input

        
        /// <summary>
        /// Handles input for the screen. Overriden to support multiple options per menu entry
        /// </summary>
        /// <param name="input">Current input state</param>
        public override void HandleInput(InputState input)
        {
            PlayerIndex index;
            bool increment = false;
            bool decrement = false;

            //Filter input for pressing i.e left,right,a
            if (input.IsNewKeyPress(Keys.Left, ControllingPlayer, out index) ||
                input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer, out index) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer, out index))
            {
                decrement = true;
            }

            if (input.IsNewKeyPress(Keys.Right, ControllingPlayer, out index) ||
                input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer, out index) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer, out index))
            {
                increment = true;
            }


            //update sfx level
            if (MenuEntries[selectedEntry] == sfxMenuEntry)
            {
                if (decrement)
                    sfxLevel -= 10;

                if (increment)
                    sfxLevel += 10;

                // Values wrap at both ends. From 0, pressing Left gives -10, which jumps to 100.
                // From 100, pressing Right gives 110, which becomes 0.
                if (sfxLevel < 0)
                    sfxLevel = 100;

                if (sfxLevel > 100)
                    sfxLevel = 0;

                try
                {
                    // This is set on every input pass, even when nothing was pressed.
                    SoundEffect.MasterVolume = sfxLevel / 100f;
                }
                catch (Exception)
                {
                   
                }



                // Plays the coin sound as a preview of the new effects volume.
                if (increment || decrement)
                {
                    try
                    {
                        AudioManager.PlaySoundEffect("coin");
                    }
                    catch (Exception)
                    {
                      
                    }
                }

            }


            //update music level
            if (MenuEntries[selectedEntry] == musicMenuEntry)
            {
                if (decrement)
                    musicLevel -= 10;

                if (increment)
                    musicLevel += 10;

                if (musicLevel < 0)
                    musicLevel = 100;

                if (musicLevel > 100)
                    musicLevel = 0;

                try
                {
                    MediaPlayer.Volume = musicLevel / 100f;
                }
                catch (Exception)
                {

                  
                }
            }


            // The text is refreshed on every call, so it always matches the current levels.
            SetMenuEntryText();

            //call base
            base.HandleInput(input);
        }


        /// <summary>
        /// Writes user settings to file
        /// </summary>
        /// <param name="playerIndex">Player index</param>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            //save off our options
            float sfxVal = sfxLevel / 100f;
            // Saved as fractions, so 70 becomes 0.7.
            float musicVal = musicLevel / 100f;
            SaveManager.SaveOptions(sfxVal, musicVal);

            // Levels are saved before the screen closes.
            base.OnCancel(playerIndex);
        }

        #endregion
    }
}
