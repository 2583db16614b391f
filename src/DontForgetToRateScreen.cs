/*
 * Runs a seven-second countdown screen that loads and updates a stored high-score table,
 * optionally reloads saved game options, and then closes itself. Update fires each storage step
 * once, as the timer passes fixed fractions: the device prompt past 5%, a table reload at 25%, the
 * player's insertion at 50% and the settings load at 70%. All data lives in shared WorldRules
 * fields. Every storage call goes through OpenContainer, which blocks until the device container
 * opens. When the countdown ends, the table is written back if it changed, Accepted is raised and
 * the screen exits, either at once or, with auto close off, once B has been pressed.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;


#endregion

namespace MahjongMoves
{
    /// <summary>
    /// This is a High Scores screen for the Mahjong Moves game.
    /// </summary>
    public class DontForgetToRateScreen: GameScreen
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        /// <summary>
        /// Recomputed on every Update from the timer; it turns true only after the timer stops
        /// running.
        /// </summary>
        bool timeOver;
        
        IAsyncResult result;
        Object stateobj;
        
        GamePadState currentState;
        
        SpriteFont smallFont;

        Texture2D titleTexture, questionBoxTexture;
        
        /// <summary>
        /// Tints the progress bar and marks which storage stage has run: Orange, then OrangeRed
        /// after the reload, Red after the insertion, and DarkRed after the settings load.
        /// </summary>
        Color saveColor = Color.Orange;
        /// <summary>
        /// Holds -1 while no row has been placed; InsertHighScore sets it to the row index that the
        /// new score took.
        /// </summary>
        int flashIndex;
        
        SpriteFont BBFont, BBLrgFont;
        
        Texture2D blankTexture;
        
        string myName;
        int myCorrectAnswers, myTotalQuestions, myScore;

        /// <summary>
        /// Event raised when the game is accepted.
        /// </summary>
        public event EventHandler<EventArgs> Accepted, Cancelled;

        /// <summary>
        /// Started for 7 seconds in the constructor; its PercentComplete schedules every stage in
        /// Update and sets the width of the bar in Draw.
        /// </summary>
        Timer timer = new Timer();
        bool GameSaveRequested = false;
        /// <summary>
        /// Each step flag is cleared after its step runs, so no step repeats. CloseScreen is set by
        /// a B press in HandleInput or by AutoClose.
        /// </summary>
        bool SaveNow = true, AutoClose = true, InsertDummy = true, InsertNow = false, LoadSettings = false, CloseScreen = false;
        /// <summary>
        /// Gates the write-back at close, so an unchanged table is never rewritten.
        /// </summary>
        bool ScoresChanged = false, SettingsChanged = false;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public DontForgetToRateScreen(string myName, int myCorrectAnswers, int myTotalQuestions, int myScore, bool autoClose)
        {                 
            AutoClose = autoClose;
            this.myName = myName;
            this.myCorrectAnswers = myCorrectAnswers;
            this.myTotalQuestions = myTotalQuestions;
            this.myScore = myScore;
            // A score of -1 means there is no game result to record. The screen skips the
            // insertion and reloads the saved options instead; any other score is inserted at the
            // 50% mark.
            if (myScore == -1)
            {
                InsertNow = false;
                LoadSettings = true;
            }
            else
            {
                InsertNow = true;
                LoadSettings = false;
            }
            flashIndex = -1;
            timer.Start(7.0);
        }


        /// <summary>
        /// Load graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
            BBFont     = ScreenManager.Content.Load<SpriteFont>("Fonts/KootenaySmallFont");
            BBLrgFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
            blankTexture = ScreenManager.Content.Load<Texture2D>("Textures/blank");

            titleTexture = ScreenManager.
                Game.Content.Load<Texture2D>("Textures/Headers/high_scores_title");
            questionBoxTexture = ScreenManager.
                Game.Content.Load<Texture2D>("Textures/Screens/ScrollScreen");
        }

        public override void UnloadContent()
        {
        }


        /// <summary>
        /// Updates the screen. This steps through the timed storage work
        /// and closes the screen when the timer runs out.
        /// </summary>
        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Ensure the device has been selected
            if (WorldRules.storageDeviceRequested == false
                && Guide.IsVisible == false && timer.PercentComplete > 0.05f)
            {
                // The shared storageDeviceRequested flag limits the prompt to once across screens.
                // It waits until the guide is closed and 5% of the countdown (0.35 s of 7) has
                // passed.
                JalsaDexGame.deviceManager.PromptForDevice();
                WorldRules.storageDeviceRequested = true;
            }

            if (SaveNow)
            {
                if (!Guide.IsVisible)
                {
                    if (!GameSaveRequested)
                    {
                        GameSaveRequested = true;
                        SaveNow = false;
                    }
                }
            }
            // A score of 0 lands in the table only if some stored score is below zero. Otherwise
            // the call only reloads the table from the device when connected, so the table is
            // current before the real insertion at 3.5 s.
            if (InsertDummy && timer.PercentComplete > 0.25f)
            {
                InsertHighScore("", 0, 0, 0);
                InsertDummy = false;
                saveColor = Color.OrangeRed;
            }
            if (InsertNow && timer.PercentComplete > 0.5f)
            {
                InsertHighScore(myName, myCorrectAnswers, myTotalQuestions, myScore);
                InsertNow = false;
                saveColor = Color.Red;
            }
            // The flag is cleared even when the device is not connected, so the settings load is
            // tried at most once.
            if (LoadSettings && timer.PercentComplete > 0.7f)
            {
                if (JalsaDexGame.deviceManager.Device.IsConnected)
                    LoadGameSettings(JalsaDexGame.deviceManager.Device);
                LoadSettings = false;
                saveColor = Color.DarkRed;
            }
        
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The timer advances only while the guide is hidden, so the countdown and its stages
            // pause while the guide is open.
            if (timer.IsActive)
            {
                timeOver = false;
                if(!Guide.IsVisible)
                    timer.Update(gameTime);
            }
            else
            {
                timeOver = true;
            }

            // A B press made before the countdown ends is kept in CloseScreen and acted on only
            // here, once the timer has stopped.
            if (timeOver)
            {
                if (AutoClose)
                    CloseScreen = true;
                if (CloseScreen)
                {
                    // Writes the table only when a connected device exists and InsertHighScore
                    // actually placed a row.
                    if (JalsaDexGame.deviceManager.Device.IsConnected == true && ScoresChanged == true)
                        SaveHighScores(JalsaDexGame.deviceManager.Device);

                    if (Accepted != null)
                        Accepted(this, EventArgs.Empty);

                    ExitScreen();
                }
            }
        }


        /// <summary>
        /// Lets the screen respond to player input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Close the screen if the B key or the controller B button was pressed
            if (input.IsNewButtonPress(Buttons.B) ||
                input.IsNewKeyPress(Keys.B))
                CloseScreen = true;
        }


        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkens whatever lies behind the screen to 90% of the current transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha*9/10);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            
            Color headerColor = Color.White;
            Vector2 ORIGIN = new Vector2(0.0f, 0.0f);
            Vector2 titlePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * 0.03f);

            // The slide offset squares the transition position, so the title eases in. For
            // example, a position of 0.5 gives 0.25 × 256 = 64 pixels above its resting place.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            titlePosition.Y -= transitionOffset * 256;

            spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            Color titleColor = Color.Lerp(Color.DeepSkyBlue, Color.White, 0.2f);
            spriteBatch.Draw(titleTexture, titlePosition,
                new Color(titleColor.R, titleColor.G, titleColor.B, TransitionAlpha));
            
            //draw save progress bar
            int barWidth = 700;
            // The left edge stays at x = 45 while the width shrinks with the countdown. At 50%
            // complete it is 700 − 350 = 350 pixels, and at 100% it is zero.
            Rectangle saveBarRectangle = new Rectangle((int)(ORIGIN.X + 45), (int)(ORIGIN.Y + 24), barWidth - (int)(timer.PercentComplete * barWidth), 40);

            spriteBatch.Draw(blankTexture, saveBarRectangle, saveColor * (TransitionAlpha / 255.0f));

            Color flashColor = Color.White;

            // Drawn after the bar, so in the batch's call order the scroll texture is layered over
            // the bar.
            spriteBatch.Draw(questionBoxTexture, ORIGIN,
                new Color(headerColor.R, headerColor.G, headerColor.B, TransitionAlpha));
            
            // The B hint appears only in the last 5% of the countdown, and only when the screen is
            // waiting for B rather than closing on its own.
            if (timer.PercentComplete > 0.95f && !AutoClose)
                Font.DrawScaledUncorrected(spriteBatch, FontStyle.grade_Tiles, 1100, 595, "B",
                    new Color(flashColor.R, flashColor.G, flashColor.B, TransitionAlpha), -30, 0.85f, 5, 2, true, false, 1);


            spriteBatch.End();
        
        }

        
        // Helper overload makes it easy to use IAsyncResult to wait for operation to finish.
        static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            // Blocks the calling thread, here the game's Update or a save call, until the device
            // has opened the named container.
            IAsyncResult result =
                storageDevice.BeginOpenContainer(saveGameName, null, null);
            
            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            // EndOpenContainer must follow the wait so the finished result is read. The wait
            // handle is closed only after that.
            StorageContainer container = storageDevice.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            return container;
        }

        /// <summary>
        /// Reloads the table from the device when connected, then finds the first row whose score
        /// the new score strictly beats. Ties therefore rank below existing entries. Example: with
        /// stored scores 2008, 2000, 1968…, a score of 1990 takes row 2, rows 2 and below move down
        /// one, and the last row is dropped.
        /// </summary>
        private void InsertHighScore(string myName, int myCorrectAnswers, int myTotalQuestions, int myScore)
        {
            if (JalsaDexGame.deviceManager.Device.IsConnected == true)
                LoadHighScores(JalsaDexGame.deviceManager.Device);

            int whereMyTurn = -1;
            for (int i = 0; i < WorldRules.highScores.Count; i++)
            {
                if (myScore > WorldRules.highScores.Score[i])
                {
                    whereMyTurn = i;
                    break;
                }
            }
            if (whereMyTurn > -1)
            {
                // A placed score turns auto close off, so the screen stays until B is pressed and
                // the new row stays on view.
                AutoClose = false;
                // Copies from the bottom up, so each row is moved before it is overwritten; the
                // old last row is lost.
                for (int i = (WorldRules.highScores.Count - 1); i > whereMyTurn; i--)
                {
                    WorldRules.highScores.PlayerName[i] = WorldRules.highScores.PlayerName[i - 1];
                    WorldRules.highScores.Score[i] = WorldRules.highScores.Score[i - 1];
                    WorldRules.highScores.TotalTiles[i] = WorldRules.highScores.TotalTiles[i - 1];
                    WorldRules.highScores.TotalTime[i] = WorldRules.highScores.TotalTime[i - 1];
                }

                WorldRules.highScores.PlayerName[whereMyTurn] = myName;
                WorldRules.highScores.Score[whereMyTurn] = myScore;
                // The correct-answer and total-question counts are written into the TotalTiles and
                // TotalTime columns of the shared table.
                WorldRules.highScores.TotalTiles[whereMyTurn] = myCorrectAnswers;
                WorldRules.highScores.TotalTime[whereMyTurn] = myTotalQuestions;

                flashIndex = whereMyTurn;
                
                ScoresChanged = true;
            }
        }

        /// <summary>
        /// High Scores 
        /// </summary>
        private static void SaveHighScores(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // FileMode.Create replaces any existing file of this name, so the whole table is
            // rewritten on each save.
            string filename = "highscores.sav";

            // Open the file, creating it if necessary
            Stream stream = container.OpenFile(filename, FileMode.Create);

            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
            serializer.Serialize(stream, WorldRules.highScores);

            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();
        }

        private static void LoadHighScores(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path of the save game.
            string filename = "highscores.sav";

            // Check to see whether the save exists.
            if (!container.FileExists(filename))
            {
                // With no saved file, the first eight rows receive built-in defaults. The table
                // must hold at least eight rows; any further rows keep their current values.
                WorldRules.highScores.PlayerName[0] = "Sam T"; WorldRules.highScores.TotalTiles[0] = 144; WorldRules.highScores.TotalTime[0] = 325; WorldRules.highScores.Score[0] = 2008;
                WorldRules.highScores.PlayerName[1] = "Kim L"; WorldRules.highScores.TotalTiles[1] = 144; WorldRules.highScores.TotalTime[1] = 380; WorldRules.highScores.Score[1] = 2000;
                WorldRules.highScores.PlayerName[2] = "JalsaDex"; WorldRules.highScores.TotalTiles[2] = 144; WorldRules.highScores.TotalTime[2] = 420; WorldRules.highScores.Score[2] = 1968;
                WorldRules.highScores.PlayerName[3] = "FanBigBig"; WorldRules.highScores.TotalTiles[3] = 144; WorldRules.highScores.TotalTime[3] = 512; WorldRules.highScores.Score[3] = 1918;
                WorldRules.highScores.PlayerName[4] = "JetFli"; WorldRules.highScores.TotalTiles[4] = 144; WorldRules.highScores.TotalTime[4] = 614; WorldRules.highScores.Score[4] = 1879;
                WorldRules.highScores.PlayerName[5] = "ZhangZiyiMMM"; WorldRules.highScores.TotalTiles[5] = 144; WorldRules.highScores.TotalTime[5] = 724; WorldRules.highScores.Score[5] = 1642;
                WorldRules.highScores.PlayerName[6] = "YaoMingEr"; WorldRules.highScores.TotalTiles[6] = 144; WorldRules.highScores.TotalTime[6] = 933; WorldRules.highScores.Score[6] = 1564;
                WorldRules.highScores.PlayerName[7] = "WongSongFaye"; WorldRules.highScores.TotalTiles[7] = 144; WorldRules.highScores.TotalTime[7] = 1042; WorldRules.highScores.Score[7] = 384;

                container.Dispose();
                return;
            }

            // Open the file.
            Stream stream = container.OpenFile(filename, FileMode.Open);

            // A damaged file leaves the scores held before.
            try
            {
                // If deserialization throws InvalidOperationException, WorldRules.highScores keeps
                // the table it held before this call.
                XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
                WorldRules.highScores = (WorldRules.HighScoreData)serializer.Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
            }

            // The stream is closed on both the success and the caught-error paths before the
            // container is disposed.
            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();
        }

        /// <summary>
        /// load the last options used
        /// </summary>
        private static void LoadGameSettings(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path of the save game.
            string filename = WorldRules.OptionsFilename;

            // Check to see whether the save exists.
            if (!container.FileExists(filename))
            {
                container.Dispose();
                return;
            }

            // Open the file.
            Stream stream = container.OpenFile(filename, FileMode.Open);

            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.MajGameSettingsData));
            WorldRules.gameSettings = (WorldRules.MajGameSettingsData)serializer.Deserialize(stream);

            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();

            // Copies each loaded option into its live WorldRules field. The current layout and
            // tileset are then reset to the starting ones, which is why those two lines must
            // follow the assignments of the starting values.
            WorldRules.moveTimerOn = WorldRules.gameSettings.moveTimerOn;
            WorldRules.startingLayout = WorldRules.gameSettings.startingLayout;
            WorldRules.layoutChangeMode = WorldRules.gameSettings.layoutChangeMode;
            WorldRules.layoutSource = WorldRules.gameSettings.layoutSource;
            WorldRules.startingTileset = WorldRules.gameSettings.startingTileset;
            WorldRules.tilesetChangeMode = WorldRules.gameSettings.tilesetChangeMode;
            WorldRules.mouseSpeed = WorldRules.gameSettings.mouseSpeed;
            WorldRules.musicVolume = WorldRules.gameSettings.musicVolume;
            WorldRules.sfxVolume = WorldRules.gameSettings.sfxVolume;
            WorldRules.currentLayout = WorldRules.startingLayout;
            WorldRules.currentTileSet = WorldRules.startingTileset;
        }

        /// <summary>
        /// Parallel arrays indexed by rank. The constructor sizes all four to count and records
        /// that size in Count. The storage code above serializes WorldRules.HighScoreData, not this
        /// struct.
        /// </summary>
        public struct HighScoreData
        {
            public string[] PlayerName;
            public int[] Score;
            public int[] TotalCorrect;
            public int[] TotalQuestions;
            public int Count;

            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                TotalCorrect = new int[count];
                TotalQuestions = new int[count];
                Count = count;
            }
        }
        /// <summary>
        /// A plain bag of option fields with no constructor, so a default instance holds false, 0
        /// and 0.0.
        /// </summary>
        public struct GameSettingsData
        {
            public bool faceDown;
            public bool navAssist;
            public bool letterMatching;
            public bool reviseMode;
            public int currentGameType;
            public int rounds;
            public int roundOneQuestions;
            public double questionTime;
        }
    }
}
