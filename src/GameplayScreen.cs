/*
 * Runs one round of the hopping game. The constructor clears the shared physics, enemy and
 * particle state, and LoadContent builds one Hopper and one Collectible for each active player
 * slot. Each Update advances hoppers, collectibles, enemies, physics and particles with one
 * elapsed time, which a close call can scale down; it also handles floating messages, the
 * time-attack countdown and the background color. Update calls EndGame once the round is over,
 * which saves scores and stats and sets winningHopper. From then on HandleInput offers replay,
 * character select or the main menu, and Draw shows the winner over the field, then particles,
 * then the border barriers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace AvatarHop
{
    #region Game Modes
    /// <summary>
    /// Normal ends once every hopper has been dead for MAX_DEAD_TIMER seconds. TimeAttack ends when
    /// a 60 second countdown runs out, and dead hoppers respawn at a 200 point cost.
    /// </summary>
    public enum GameModes
    {
        Normal,
        TimeAttack
    }
    #endregion
    class GameplayScreen : GameScreen
    {
        #region New Message System

        /// <summary>
        /// EndGame picks one of these at random to open the end-of-round text.
        /// </summary>
        public static string[] CongratMessages = { "Good Game" ,"Nice Try", "You can do better!", "Glad that's over", "Woot Woot"};
        // Hm, probably should've made a screen manager that handled the 
        // screen transitioning for a particular player, cuz I'm
        // ending up lodging things here like this deadtimer
        private float deadTimer = MAX_DEAD_TIMER;
        /// <summary>
        /// Seconds of scaled game time that every hopper must stay dead in Normal mode before
        /// EndGame runs.
        /// </summary>
        private const float MAX_DEAD_TIMER = 2f;
        // Controls whether all hoppers are dead and everything should
        // be cleaned up
        private bool allDead;
        // Keeps traack of how long this session featured gameplay for
        private float sessionTime;
        // Gets reset on game start
        private BatchRemovalCollection<GameMessage> messages = new BatchRemovalCollection<GameMessage>();
        #endregion

        #region Fields
        /// <summary>
        /// Also used in EndGame as the offset for placing the winning hopper and its message.
        /// </summary>
        public const int BARRIER_SIZE = 32;        
        // Time that any powerup effects will last
        public const float POWERUPTIME = 5f;
        #region Background Colors
        private Color bgColor = Color.CornflowerBlue;
        private Color currentBGColor = Color.CornflowerBlue;
        /// <summary>
        /// Used in order by the color logic in Update. colorIndex points at the entry that is the
        /// current target and wraps back to 0 after the last one.
        /// </summary>
        private Color[] availableColors = new Color[]{
            Color.MediumVioletRed,
            Color.CornflowerBlue,
            Color.MediumPurple,
            Color.MediumSpringGreen,
            Color.HotPink
        };
        private Color targetColor = Color.MediumPurple;
        private int colorIndex = 1;
        /// <summary>
        /// Blend weight from currentBGColor toward targetColor. It rises by 0.005 per active
        /// update, so each fade takes 200 updates whatever the frame time.
        /// </summary>
        private float colorPercentage;
        #endregion
        
        // Lazy way to hold onto coins
        private int totalCoins = 0;
        // And powerups...
        public bool ShowScary = false;
        /// <summary>
        /// Counted down in Update; while it is above zero, Draw covers the whole viewport with
        /// ScaryImage.
        /// </summary>
        public float ShowScaryTimer = 0f;
        public Texture2D ScaryImage;

        /// <summary>
        /// Counted down in Update. While it is above zero, Draw centers PowerUpUsedMessage on the
        /// viewport using PowerUpMessageSize, so the size has to be set together with the text.
        /// </summary>
        public float PowerUpUsedMessageTimer = 0f;
        public Vector2 PowerUpMessageSize;
        public string PowerUpUsedMessage = "";

        /// <summary>
        /// One entry per active player slot, in the same order as the active entries of
        /// playerAreas. Draw relies on that order to pair name labels with scores.
        /// </summary>
        private Hopper[] Hoppers;
        /// <summary>
        /// Sized to the player count and refilled as a whole in Update once none is active.
        /// </summary>
        private Collectible[] Collectibles;

        /// <summary>
        /// Turns true once EndGame has run. It keeps EndGame from running again, stops time-attack
        /// respawns and stops hopper input.
        /// </summary>
        private bool DontUpdate = false;
        /// <summary>
        /// Time-attack countdown in seconds, decremented only in TimeAttack mode.
        /// </summary>
        private float timeAttackTimer = 60f;

        /// <summary>
        /// Stays null until EndGame runs; HandleInput and Draw treat a non-null value as the
        /// end-of-round state.
        /// </summary>
        Hopper winningHopper;
        string winningMessage;
        Vector2 msgSize;
        Vector2 msgPos;

        /// <summary>
        /// Set by a close call; while slowDownTimer is positive, game time runs at a quarter speed.
        /// </summary>
        bool slowDown = false;
        float slowDownTimer = 0f;

        public GameModes GameMode;
        #endregion
        
        /// <summary>
        /// Clears the static physics, enemy and particle collections and resets EnemyManager before
        /// anything loads, so objects from an earlier round do not carry over. The player areas are
        /// kept so LoadContent can build hoppers from them and a replay can rebuild the same game.
        /// </summary>
        public GameplayScreen(PlayerSelectArea[] pas, GameModes gameMode)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            PhysicsManager.Collection.Clear();
            EnemyManager.Collection.Clear();
            ParticleSystem.Collection.Clear();
            EnemyManager.Reset();
            MediaPlayer.Stop();
            AudioManager.PlaySoundTrack();
            deadTimer = MAX_DEAD_TIMER;
            sessionTime = 0f;
            this.playerAreas = pas;
            this.DontUpdate = false;
            this.GameMode = gameMode;
        }

        /// <summary>
        /// Dimming used while another screen covers this one, stepped by 1/32 per update and kept
        /// between 0 and 1.
        /// </summary>
        private float pauseAlpha;
        private SpriteFont playerFont;
        Rectangle safeArea;
        /// <summary>
        /// Margins between the viewport edge and the title-safe area; Draw fills them with the
        /// barrier texture.
        /// </summary>
        Rectangle topBarrier;
        Rectangle bottomBarrier;
        Rectangle leftBarrier;
        Rectangle rightBarrier;
        Rectangle horizontalBarrierSource;
        Rectangle verticalBarrierSource;
        private Texture2D barrierTexture;
        private PlayerSelectArea[] playerAreas;
        private ContentManager content;

        public SpriteFont PlayerFont
        {
            get { return playerFont; }
        }
        public Rectangle SafeArea
        {
            get { return safeArea; }
            set { safeArea = value; }
        }

        #region Inheritance
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // The title-safe area becomes the physics play field, and the four barriers cover
            // everything outside it. For a 1280x720 viewport with safe area (64,36,1152,648) the
            // barriers are top (0,0,1280,36), bottom (0,684,1280,36), left (0,0,64,720) and right
            // (1216,0,64,720).
            SafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            PhysicsManager.Dimensions = SafeArea;
            Rectangle viewPortRect = new Rectangle(0,0,ScreenManager.GraphicsDevice.Viewport.Width,ScreenManager.GraphicsDevice.Viewport.Height);
            topBarrier = new Rectangle(0, 0, viewPortRect.Width, SafeArea.Y);
            bottomBarrier = new Rectangle(0, SafeArea.Y + SafeArea.Height, viewPortRect.Width, viewPortRect.Height - (SafeArea.Y + SafeArea.Height));
            leftBarrier = new Rectangle(0, 0, SafeArea.X, viewPortRect.Height);
            rightBarrier = new Rectangle(SafeArea.X + SafeArea.Width, 0, viewPortRect.Width - (SafeArea.X + SafeArea.Width), viewPortRect.Height);

            // The first pass counts active slots so the array can be sized. The second pass fills
            // it in the same order, so index i holds the i-th active slot.
            int count = 0;
            foreach (PlayerSelectArea playerArea in playerAreas)
            {
                if (playerArea.Active)
                    count++;
            }
            Hoppers = new Hopper[count];
            int index = 0;
            foreach (PlayerSelectArea playerArea in playerAreas)
            {
                if (playerArea.Active == false)
                    continue;
                // Each hopper gets the safe-area bounds, its slot's variation and its player
                // number before Initialize runs.
                Hoppers[index] = new Hopper(SafeArea);
                Hoppers[index].Variation = playerArea.Variation;
                Hoppers[index].playerIndex = playerArea.PlayerNumber;
                Hoppers[index].Initialize();
                index++;
            }

            Collectibles = new Collectible[count];
            for (int i = 0; i < Collectibles.Length; i++)
            {
                Collectibles[i] = new Collectible();
                Collectibles[i].Initialize();
            }
            playerFont = content.Load<SpriteFont>("small");
            barrierTexture = content.Load<Texture2D>("Textures/barrierEnd");
            // Source rectangles twice the safe-area length; with LinearWrap sampling in Draw, the
            // texture repeats along each strip instead of stretching.
            horizontalBarrierSource = new Rectangle(0, 0, this.SafeArea.Width * 2, barrierTexture.Width);
            verticalBarrierSource = new Rectangle(0, 0, barrierTexture.Width, this.SafeArea.Height * 2);
            // Static textures shared by all instances of each type come from this screen's content
            // manager, which UnloadContent unloads.
            BaseEnemy.LoadContent(content);
            Hopper.LoadContent(content);
            Collectible.LoadContent(content);
            Spike.LoadContent(content);
            Missle.LoadContent(content);
            Mine.LoadContent(content);
            Chaser.LoadContent(content);
            Turret.LoadContent(content);
            ParticleSystem.LoadContent(content);
            ScaryImage = content.Load<Texture2D>("Textures/skull");

            // Resets the game's elapsed time so the time spent loading is not passed to the first
            // Update.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Adds a floating message. Its measured width goes to PhysicsManager.SpawnText, which
        /// returns where to draw it, and the message stays until Update finds its alpha at zero.
        /// </summary>
        private void CreateMessage(string message)
        {
            GameMessage gm = new GameMessage();
            gm.Text = message;
            Vector2 msgoffset = playerFont.MeasureString(message);
            gm.Position = PhysicsManager.SpawnText(msgoffset.X);            
            messages.Add(gm);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update is always told the screen is not covered; the real
            // coveredByOtherScreen value only drives pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            for (int i = 0; i < Hoppers.Length; i++)
            {
                // Each close call clears the hopper's flag, posts a message and restarts a
                // one-second slowdown. Several close calls in one frame only restart it.
                if (Hoppers[i].CloseCallTriggered)
                {
                    Hoppers[i].CloseCallTriggered = false;
                    slowDownTimer = 1f;
                    CreateMessage("CLOSE CALL!\n   +50");
                    slowDown = true;
                }
            }

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // slowDownTimer counts real seconds because it is decremented before scaling, while
            // everything else gets a quarter of the time. One real second of slowdown advances the
            // game 0.25 s; at 60 fps, 0.0167 s becomes about 0.0042 s.
            if (slowDown && slowDownTimer > 0f)
            {
                slowDownTimer -= elapsedTime;
                elapsedTime *= 0.25f;
            }

            // Runs on every update while no slowdown is active, not only when one ends, and marks
            // each hopper's close call as finished.
            if (slowDownTimer <= 0f)
            {
                this.slowDown = false;
                for (int i = 0; i < Hoppers.Length; i++)
                {
                    Hoppers[i].CloseCallDone = true;
                }
            }

            // Session time uses the scaled time, so slowdown seconds count as a quarter, and stops
            // while another screen, such as the pause menu, has focus.
            if (IsActive)
                sessionTime += elapsedTime;

            // Steps 1/32 toward 1 while covered and toward 0 otherwise, so a full fade takes 32
            // updates.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
            // Everything below freezes while another screen, such as the pause menu, has focus.
            if (IsActive)
            {

                #region Powerup Timer Updater

                if (this.ShowScaryTimer > 0f)
                    this.ShowScaryTimer -= elapsedTime;
                if (this.PowerUpUsedMessageTimer > 0f)
                    this.PowerUpUsedMessageTimer -= elapsedTime;

                #endregion

                #region TimeAttack Timer
                if (this.GameMode == GameModes.TimeAttack)
                    timeAttackTimer -= elapsedTime;
                #endregion

                #region Color Cycling Logic
                // The blend is computed before the step, so the color reaches the target only
                // through the swap below. When the index passes 4 it wraps to 0, so after HotPink
                // the next target is MediumVioletRed.
                bgColor = Color.Lerp(currentBGColor, targetColor, colorPercentage);
                colorPercentage += .005f;
                if (colorPercentage >= 1)
                {
                    colorPercentage = 0;
                    currentBGColor = targetColor;
                    colorIndex++;
                    if (colorIndex > availableColors.Length - 1)
                        colorIndex = 0;
                    targetColor = availableColors[colorIndex];
                }
                #endregion

                // Removals are queued and applied after the loop so the collection is not changed
                // while it is being enumerated.
                foreach (GameMessage message in messages)
                {
                    message.RandomizeColor();
                    if (message.TextColor.A <= 0)
                        messages.QueuePendingRemoval(message);
                }
                messages.ApplyPendingRemovals();

                // allDead reads each hopper's Active state before that hopper updates. A hopper
                // that dies during this update still counts as alive until the next one.
                allDead = true;
                for (int i = 0; i < Hoppers.Length; i++)
                {
                    if (Hoppers[i].Active)
                        allDead = false;

                    Hoppers[i].Update(elapsedTime);

                    if (!Hoppers[i].Active)
                    {
                        // DeathMessageShown makes each death post its message once. In time attack
                        // the hopper respawns at once with a 200 point penalty, so 150 drops to
                        // -50, unless the round has already ended.
                        if (!Hoppers[i].DeathMessageShown && !string.IsNullOrEmpty(Hoppers[i].DeathMessage))
                        {
                            CreateMessage(Hoppers[i].DeathMessage);
                            Hoppers[i].DeathMessageShown = true;
                            if (!DontUpdate && this.GameMode == GameModes.TimeAttack)
                            {
                                Hoppers[i].Respawn();
                                Hoppers[i].Score -= 200;
                            }
                        }
                    }

                    // COMBO! is posted once for a combo above 1, while ComboMessageShown stays
                    // set.
                    if (Hoppers[i].Combo > 1 && !Hoppers[i].ComboMessageShown)
                    {                        
                        CreateMessage("COMBO!");
                        Hoppers[i].ComboMessageShown = true;
                    }
                }

                // When no collectible is left active, the whole set is replaced with fresh,
                // initialized ones, still one per player.
                bool anyActiveCollectibles = false;
                for (int i = 0; i < Collectibles.Length; i++)
                {
                    Collectibles[i].Update(elapsedTime);

                    if (Collectibles[i].Active)
                        anyActiveCollectibles = true;
                }

                if (!anyActiveCollectibles)
                {
                    for (int i = 0; i < Collectibles.Length; i++)
                    {
                        Collectibles[i] = new Collectible();
                        Collectibles[i].Initialize();
                    }
                }
                // The shared managers advance after hoppers and collectibles, all with the same
                // scaled time.
                EnemyManager.Update(elapsedTime);
                PhysicsManager.Update(elapsedTime);
                ParticleSystem.Update(elapsedTime);

                #region Game Ending Logic
                // Time attack ends when its countdown reaches zero. Normal mode ends once all
                // hoppers stay dead until deadTimer (2 s of scaled time) runs out. DontUpdate
                // keeps either case from firing twice.
                bool gameEnd = false;
                if (this.GameMode == GameModes.TimeAttack)
                {
                    if (timeAttackTimer <= 0f && !DontUpdate)
                        gameEnd = true;
                }
                else
                {
                    if (allDead)
                        deadTimer -= elapsedTime;
                    if (allDead && deadTimer <= 0f && !this.DontUpdate)
                        gameEnd = true;
                }
                if (gameEnd)
                {
                    // Session seconds become minutes for the stats, so 90 s gives 1.5. In time
                    // attack every hopper is then killed, and DontUpdate, set just before, keeps
                    // them from respawning.
                    this.EndGame(sessionTime / 60d);                    
                    this.DontUpdate = true;
                    if (this.GameMode == GameModes.TimeAttack)
                    {
                        for (int i = 0; i < Hoppers.Length; i++)
                            Hoppers[i].Die(null, false);
                    }
                }
                #endregion
            }
        }

        private void EndGame(double gameMins)
        {
            SaveManager.GetLockedVariations(Guide.IsTrialMode);
            string winningPlayer = "";

            Random random = new Random();
            string congrat = CongratMessages[random.Next(CongratMessages.Length)];
            // The default text uses the first hopper's score; with more than one hopper the winner
            // text below replaces it.
            string endMessage = string.Format("{0}\nFinal Score was: {1}", congrat, Hoppers[0].Score.ToString());

            // Only a score strictly above the best so far takes the lead, so ties go to the
            // earlier hopper; scores 300, 500, 500 make the second hopper the winner with 500.
            // Because highScore starts at 0, when no score is positive nobody leads: winningHopper
            // falls back to Hoppers[0], highScore stays 0 and the default text stays.
            int highScore = 0;
            if (Hoppers.Length > 1)
            {
                foreach (Hopper hopper in Hoppers)
                {
                    if (hopper.Score > highScore)
                    {
                        highScore = hopper.Score;
                        winningHopper = hopper;
                        winningPlayer = string.Format("Player {0}", hopper.playerIndex.Value.ToString());
                        // A signed-in gamer's gamertag replaces the Player N label.
                        if (Gamer.SignedInGamers[hopper.playerIndex.Value] != null)
                            winningPlayer = Gamer.SignedInGamers[hopper.playerIndex.Value].Gamertag;
                        endMessage = string.Format("{0} won!!\n With a high score of {1}", winningPlayer, highScore);
                    }
                }
                if (winningHopper == null)
                    winningHopper = Hoppers[0];
            }
            else
            {
                highScore = Hoppers[0].Score;
                winningHopper = Hoppers[0];
            }

            // The sum of all hoppers' scores is saved as the round's score, separate from the best
            // single score that is checked against the records.
            int score = 0;
            foreach (Hopper hopper in Hoppers)
            {
                score += hopper.Score;
            }

            // Each mode has its own all-time and daily record. A new-record line is added only
            // when highScore beats that record, and Math.Max keeps the saved record from dropping:
            // highScore 1200 against a record of 1500 saves 1500 and adds no line.
            if (this.GameMode == GameModes.Normal)
            {
                if (highScore > SaveManager.ONE_PLAYER_HIGH_SCORE)
                    endMessage += "\n NEW HIGH SCORE!";
                if (highScore > SaveManager.ONE_PLAYER_DAILY_HIGH_SCORE) 
                    endMessage += "\n NEW DAILY HIGH SCORE!";
                SaveManager.SaveGame(score, 1, Math.Max(highScore, SaveManager.ONE_PLAYER_HIGH_SCORE), Math.Max(highScore, SaveManager.ONE_PLAYER_DAILY_HIGH_SCORE), this.GameMode);
            }
            else
            {
                if (highScore > SaveManager.TIME_ATTACK_HIGH_SCORE)
                    endMessage += "\n NEW HIGH SCORE!";
                if (highScore > SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE) 
                    endMessage += "\n NEW DAILY HIGH SCORE!";
                SaveManager.SaveGame(score, 1, Math.Max(highScore, SaveManager.TIME_ATTACK_HIGH_SCORE), Math.Max(highScore, SaveManager.TIME_ATTACK_DAILY_HIGH_SCORE), this.GameMode);
            }

            #region Stat Tracking
            // Coins and jumps are summed over all hoppers, and the enemy count is read before
            // EnemyManager.ShutItDown is called.
            int coins = 0;
            int jumps = 0;
            for (int i = 0; i < Hoppers.Length; i++)
            {
                coins += Hoppers[i].totalCoins;
                jumps += Hoppers[i].totalJumps;
            }
            SaveManager.SaveStats((ulong)coins, (ulong)EnemyManager.GetEnemyCount(), (ulong)jumps, gameMins);
            #endregion

            EnemyManager.ShutItDown();

            // The winner is set upright and not jumping, 200 px above the safe-area center and
            // shifted left by BARRIER_SIZE. Its message is centered horizontally and starts
            // BARRIER_SIZE below the hopper's position.
            winningHopper.Position = new Vector2(safeArea.Center.X - BARRIER_SIZE, safeArea.Center.Y - 200);
            winningHopper.Rotation = 0;
            winningHopper.Jumping = false;

            // The text is measured with ScreenManager.Font, the font Draw uses for it, so the
            // centering matches.
            winningMessage = string.Format("{0}\nPress A to Play Again\nPress B to Select Characters Again\nPress Back to go to Main Menu", endMessage);
            msgSize = ScreenManager.Font.MeasureString(winningMessage);
            msgPos = new Vector2(safeArea.Center.X - (msgSize.X / 2), winningHopper.Position.Y + BARRIER_SIZE);

        }
        /// <summary>
        /// Allows this screen to handle user input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // If any hopper's player asks to pause, or their pad was connected last update but not
            // now, one pause menu opens for that player. The loop stops at the first match so only
            // one menu is added, and hopper input is skipped this update.
            bool pausedGame = false;
            foreach (Hopper hopper in Hoppers)
            {
                // Check to see if gamepad was disconnected for this hopper
                bool gamepadDisconnected = !input.CurrentGamePadStates[(int)hopper.playerIndex].IsConnected &&
                    input.GamePadWasConnected[(int)hopper.playerIndex];

                if (input.IsPauseGame(hopper.playerIndex) || gamepadDisconnected)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), hopper.playerIndex);
                    pausedGame = true;
                    break;
                }
            }

            if (pausedGame == false)
            {
                // Only living hoppers get input, and none does after the round ends.
                for (int i = 0; i < Hoppers.Length; i++)
                {
                    if (Hoppers[i].Active && !this.DontUpdate)
                        Hoppers[i].HandleInput(input);
                }
            }

            // The end-of-round menu, read from the controlling player once EndGame has set
            // winningHopper. A or Enter replays with the same slots and mode, B or Back key
            // returns to character select, and the Back button or Escape goes to the main menu
            // with the menu music.
            if (this.winningHopper != null)
            {
                PlayerIndex player;
                if (input.IsNewButtonPress(Buttons.A, this.ControllingPlayer, out player) ||
                   input.IsNewKeyPress(Keys.Enter, this.ControllingPlayer, out player))
                {
                    LoadingScreen.Load(this.ScreenManager, true, this.ControllingPlayer, new GameplayScreen(this.playerAreas, this.GameMode));
                }

                if (input.IsNewButtonPress(Buttons.B, this.ControllingPlayer, out player) ||
                    input.IsNewKeyPress(Keys.Back, this.ControllingPlayer, out player))
                {
                    LoadingScreen.Load(this.ScreenManager, true, this.ControllingPlayer, new PlayerSelectScreen(this.GameMode));
                }

                if (input.IsNewButtonPress(Buttons.Back, this.ControllingPlayer, out player) ||
                    input.IsNewKeyPress(Keys.Escape, this.ControllingPlayer, out player))
                {
                    MediaPlayer.Stop();
                    AudioManager.PlayMenuTrack();
                    LoadingScreen.Load(this.ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());  
                }
            }
        }

        /// <summary>
        /// Returns to the main menu and swaps the gameplay music for the menu track; its signature
        /// fits an event handler taking PlayerIndexEventArgs.
        /// </summary>
        private void mbs_Accepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(this.ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            MediaPlayer.Stop();
            AudioManager.PlayMenuTrack();
        }

        public override void Draw(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Only the color target is cleared, to the current cycling background color.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, bgColor, 0, 0);
            ScreenManager.SpriteBatch.Begin();

            if (this.PowerUpUsedMessageTimer > 0f)
            {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, this.PowerUpUsedMessage, new Vector2((ScreenManager.GraphicsDevice.Viewport.Width / 2) - (this.PowerUpMessageSize.X / 2), (ScreenManager.GraphicsDevice.Viewport.Height / 2) - (this.PowerUpMessageSize.Y / 2)), Color.White);                
            }

            foreach (GameMessage message in messages)
            {
                ScreenManager.SpriteBatch.DrawString(playerFont, message.Text, message.Position, message.TextColor);
            }

            if (this.GameMode == GameModes.TimeAttack)
            {
                if (timeAttackTimer > 0f)
                {
                    // The countdown prints with two decimals (9.5 shows as 9.50) and turns red at
                    // 10 s or less. It is no longer drawn once it reaches 0.
                    if (timeAttackTimer <= 10f)
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, timeAttackTimer.ToString("F2"), new Vector2(safeArea.Width / 2 - 50, safeArea.Y + 200), Color.Red);
                    else
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, timeAttackTimer.ToString("F2"), new Vector2(safeArea.Width / 2 - 50, safeArea.Y + 200), Color.Black);
                }
            }
            // index walks Hoppers in step with the active slots, which relies on LoadContent
            // having filled Hoppers in the same order.
            int index = 0;
            string name;
            foreach (PlayerSelectArea playerArea in playerAreas)
            {
                if (playerArea.Active == false)
                    continue;

                name = string.Format("Player {0}", Hoppers[index].playerIndex.Value.ToString());
                if (Gamer.SignedInGamers[playerArea.PlayerNumber] != null)
                    name = Gamer.SignedInGamers[playerArea.PlayerNumber].Gamertag;
                ScreenManager.SpriteBatch.DrawString(playerFont, string.Format("{0}\nScore: {1}", name, Hoppers[index].Score.ToString()), new Vector2(playerArea.Area.Left + 100, playerArea.Area.Top + 100), Color.Black);
                index++;
            }

            // Drawn only after EndGame has chosen a winner.
            if (winningHopper != null)
            {
                winningHopper.DrawWinner(elapsedTime, ScreenManager.SpriteBatch);
                if (winningMessage != null && winningMessage != "")
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, winningMessage, msgPos, Color.White);
            }

            // Field objects are drawn after the text, so they appear on top of it.
            for (int i = 0; i < Collectibles.Length; i++)
            {
                if (Collectibles[i].Active)
                    Collectibles[i].Draw(elapsedTime, ScreenManager.SpriteBatch);
            }
            for (int i = 0; i < Hoppers.Length; i++)
            {
                if (Hoppers[i].Active)
                    Hoppers[i].Draw(elapsedTime, ScreenManager.SpriteBatch);
            }
            EnemyManager.Draw(elapsedTime, ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
            // Particles get their own batch with additive blending.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            ParticleSystem.Draw(elapsedTime, ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
            // LinearWrap lets the oversized source rectangles repeat the barrier texture along
            // each strip. The scary image is drawn last in this batch, over the barriers and
            // everything else.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null);
            ScreenManager.SpriteBatch.Draw(barrierTexture, topBarrier, horizontalBarrierSource, Color.White);
            ScreenManager.SpriteBatch.Draw(barrierTexture, bottomBarrier, horizontalBarrierSource, Color.White);
            ScreenManager.SpriteBatch.Draw(barrierTexture, leftBarrier, verticalBarrierSource, Color.White);
            ScreenManager.SpriteBatch.Draw(barrierTexture, rightBarrier, verticalBarrierSource, Color.White);
            if (ShowScaryTimer > 0f)
                ScreenManager.SpriteBatch.Draw(ScaryImage, new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height), Color.White);
            ScreenManager.SpriteBatch.End();
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Mixes the transition fade with half of the pause dimming. Fully on screen
                // (TransitionAlpha 1) with pauseAlpha 1 gives Lerp(0, 1, 0.5) = 0.5, half black.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        #endregion

    }
}
