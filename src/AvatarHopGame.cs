using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using EasyStorage;
using Microsoft.Xna.Framework.Media;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace AvatarHop
{
    public class AvatarHopGame : Game
    {
        public GraphicsDeviceManager graphics;

        ScreenManager screenManager;

        IAsyncSaveDevice saveDevice;
        bool mediaPaused;

        #region Initialization

        /// <summary>
        /// The main game constructor.
        /// </summary>
        public AvatarHopGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            // Only a preference. The device may still be created without multisampling.
            graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples, which few devices offer; 4 is offered by every OpenGL 3 device.
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;

            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;

            screenManager = new ScreenManager(this);

            Components.Add(new GamerServicesComponent(this));
            Components.Add(screenManager);

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            // The main menu is added after the background so it sits above it.
            screenManager.AddScreen(new MainMenuScreen(), null);

            // Initialize the save manager
            SharedSaveDevice saveDevice = new SharedSaveDevice();
            // Registered as a component so it receives the per-frame updates that drive its
            // prompts.
            Components.Add(saveDevice);
            this.saveDevice = saveDevice;

            // Cancelling the selector or losing the device forces the user to pick a device again
            // rather than carrying on without storage.
            saveDevice.DeviceSelectorCanceled += (s, e) => e.Response =
                SaveDeviceEventResponse.Force;
            saveDevice.DeviceDisconnected += (s, e) => e.Response =
                SaveDeviceEventResponse.Force;

            // Prompt the user for a device on which to save your game.
            saveDevice.PromptForDevice();

            // The selector appears during later component updates, so attaching this handler after
            // PromptForDevice still catches the first selection.
            saveDevice.DeviceSelected += (s, e) =>
            {
                // Assigned before the loads below so they use the newly chosen device.
                SaveManager.SaveDevice = (s as SaveDevice);

                // Load user-specific data
                float sLevel;
                float mLevel;
                SaveManager.LoadOptions(out sLevel, out mLevel);
                SaveManager.LoadGameSave();
                SaveManager.LoadGameStats();
                
                // Any exception here is swallowed. Saved data still loads, but the volumes and
                // menu track may not be applied.
                try
                {
                    SoundEffect.MasterVolume = sLevel;
                    MediaPlayer.Volume = mLevel;
                    MediaPlayer.IsRepeating = true;
                    AudioManager.PlayMenuTrack();
                }
                catch (Exception)
                {
                }

            };

            screenManager.gdm = graphics;

            //Initialize AudioManager
            AudioManager.Initialize(this, new DirectoryInfo(Path.Combine(Content.RootDirectory, "audio", "wav")));
        }

        #endregion

        #region Preloading
        /// <summary>
        /// Preload assets to get menu on screen faster
        /// </summary>
        static readonly string[] preloadAssets =
        {
            "gradient",
        };

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        protected override void LoadContent()
        {
            foreach (string asset in preloadAssets)
            {
                // Loading into the shared ContentManager caches the asset, so MessageBoxScreen's
                // later Load<Texture2D>("gradient") returns it at once.
                Content.Load<object>(asset);
            }
        }
        #endregion


        #region Update and Draw

        /// <summary>
        /// Allows the game to run logic.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Pause while the game is deactivated.
            if (!IsActive)
            {
                // This runs on every inactive frame. The flag records that this method paused the
                // music.
                MediaPlayer.Pause();
                mediaPaused = true;
            }

            // Resumes only what was paused above, on the first frame the game is active again.
            if (mediaPaused && IsActive)
            {
                MediaPlayer.Resume();
                mediaPaused = false;
            }

            // The real updating happens inside the screen manager component.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            
            // The real drawing happens inside the screen manager component.
            graphics.GraphicsDevice.Clear(Color.Black);

            // Components, including the screen manager, draw over the black clear.
            base.Draw(gameTime);
        }

        #endregion
    }
}
