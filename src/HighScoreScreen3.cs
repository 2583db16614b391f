/*
 * Shows the high-score table as a timed overlay and runs storage work in stages, keyed to how far
 * a countdown started with 4 has progressed. The constructor picks the mode: a score of -1 means
 * only saved game settings get loaded; any other score is inserted into the table. Update fires
 * each stage once, after its timer threshold: device prompt, table load, insertion, settings load.
 * It also recolours a shrinking bar that Draw renders. The table lives in the shared
 * WorldRules.highScores, which the insert, load, save and draw code all read or replace. When the
 * countdown ends the screen saves a changed table, raises Accepted and exits.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;

namespace MahjongMoves
{
    public class HighScoreScreen3 : GameScreen
    {

        // Struct that represents the data associated with a single different
        // kind of high score, all the names and scores needed to associate
        // each player with how well they did.
        public struct HighScoreData
        {
            /// <summary>
            /// Parallel arrays indexed by rank, so index i in every array describes the same entry;
            /// the constructor sizes all of them to the same count.
            /// </summary>
            public string[] PlayerName;
            public int[] Score;
            public int[] TotalCorrect;
            public int[] TotalQuestions;
            /// <summary>
            /// Holds the length that the constructor gave every array, so loops can use it as the
            /// shared bound.
            /// </summary>
            public int Count;


            // Constructor to fill this out
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                TotalCorrect = new int[count];
                TotalQuestions = new int[count];
                Count = count;
            }
        }
        // Struct that represents the saved game settings.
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

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        bool timeOver;
        Timer timer = new Timer();

        IAsyncResult result;
        object stateobj;
        GamePadState currentState;
        bool GameSaveRequested = false;

        SpriteFont smallFont;
        Texture2D titleTexture;

        Texture2D questionBoxTexture;
        /// <summary>
        /// Cleared by the first Update that runs while the guide is hidden, together with setting
        /// GameSaveRequested, so that block runs only once.
        /// </summary>
        bool SaveNow = true;

        /// <summary>
        /// True closes the screen as soon as the countdown ends; InsertHighScore sets it false when
        /// a new entry is placed, so the player must press B to leave.
        /// </summary>
        bool AutoClose = true;

        /// <summary>
        /// Drives the first table load at the 25% stage, done by inserting an empty name with score
        /// 0, which is placed only ahead of a stored score below zero.
        /// </summary>
        bool InsertDummy = true;

        bool InsertNow = false;
        bool LoadSettings = false;

        bool CloseScreen = false;

        /// <summary>
        /// Colour of the progress bar, stepped Orange, OrangeRed, Red, DarkRed as each timed stage
        /// finishes, so the bar shows which stage has run.
        /// </summary>
        Color saveColor;

        /// <summary>
        /// Set only when InsertHighScore places an entry; the close path writes the table to
        /// storage only when this is true.
        /// </summary>
        bool ScoresChanged = false;



        bool SettingsChanged = false;

        SpriteFont BBFont;
        SpriteFont BBLrgFont;
        Texture2D blankTexture;
        string myName;
        int myCorrectAnswers;
        int myTotalQuestions;
        int myScore;

        /// <summary>
        /// Rank of the newly placed entry, whose row Draw flashes; -1 matches no row, so nothing
        /// flashes.
        /// </summary>
        int flashIndex;

        // Message sender.
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        // Constructor.
        public HighScoreScreen3(string myName, int myCorrectAnswers, int myTotalQuestions, int myScore, bool autoClose)
        {
            saveColor = Color.Orange;
            AutoClose = autoClose;
            this.myName = myName;
            this.myCorrectAnswers = myCorrectAnswers;
            this.myTotalQuestions = myTotalQuestions;
            this.myScore = myScore;

            // A score of -1 picks settings-only mode: nothing is inserted, and the saved settings
            // are loaded at the 70% stage instead.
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
            // Every stage in Update and the bar width in Draw depend on this timer's
            // PercentComplete, so it must be started before the first frame.
            timer.Start(4);
        }

        public override void LoadContent()
        {
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
            BBFont = ScreenManager.Content.Load<SpriteFont>(@"Fonts/KootenaySmallFont");
            BBLrgFont = ScreenManager.Content.Load<SpriteFont>(@"Fonts/MirLargeFont2");

            blankTexture = ScreenManager.Content.Load<Texture2D>(@"Textures/blank");
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures/Headers/high_scores_title");
            questionBoxTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures/Screens/HighScoreScreen");

        }
        public override void UnloadContent()
        {
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
                // Present a storage device prompt if needed.
            if (WorldRules.storageDeviceRequested == false && !Guide.IsVisible && timer.PercentComplete > .05f)
            {
            // The device prompt is held back until 5% of the countdown has passed and the guide is
            // closed, and the shared flag stops it from being raised again on later visits.
            JalsaDexGame.deviceManager.PromptForDevice();
            WorldRules.storageDeviceRequested = true;
            }
            if (SaveNow && !Guide.IsVisible)
            {
              
                if (GameSaveRequested == false)

                {
                    GameSaveRequested = true;
                   SaveNow = false;
                }


            }

            // Each stage tests its own flag and a rising threshold (0.25, 0.5, 0.7) and then
            // clears the flag, so each stage runs exactly once, in this order, even if several
            // thresholds are passed in one frame.
            if (InsertDummy && timer.PercentComplete > .25f)
            {
                InsertHighScore("", 0, 0, 0);
                InsertDummy = false;
                saveColor = Color.OrangeRed;
            }

            if (InsertNow && timer.PercentComplete > .5f)
            {
                // Runs after the dummy insert, whose call has already loaded the stored table, so
                // the player's result is ranked against the current saved entries.
                InsertHighScore(myName, myCorrectAnswers, myTotalQuestions, myScore);
                
                InsertNow = false;
                saveColor = Color.Red;
            }
            if (LoadSettings && timer.PercentComplete > .7f)
            {
                // Settings are read only when a storage device is connected; either way the flag
                // is cleared, so the stage does not retry.
                if (JalsaDexGame.deviceManager.Device.IsConnected == true)
                LoadGameSettings(JalsaDexGame.deviceManager.Device);
                LoadSettings = false;    
               
                saveColor = Color.DarkRed;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The countdown is advanced only while the guide is hidden, so a storage prompt pauses
            // every stage and the bar.
            if (timer.IsActive)
            {
                timeOver = false;
                if (!Guide.IsVisible)
                    timer.Update(gameTime);
            }
            else
                timeOver = true;
            if (timeOver==true)
            {
                // A B press only sets CloseScreen; it takes effect here, once the countdown has
                // finished, so pressing B early closes the screen only when the timer ends.
                if (AutoClose) CloseScreen = true;
                if (CloseScreen)
                {
                    // The save happens before Accepted is raised, so a listener that reads storage
                    // sees the updated table.
                    if (JalsaDexGame.deviceManager.Device.IsConnected == true && ScoresChanged == true)
                        SaveHighScores(JalsaDexGame.deviceManager.Device);
                    if (Accepted != null) Accepted(this, EventArgs.Empty);
                    ExitScreen();
                }
             }       
        }
        public override void HandleInput(InputState input)
        {
            // Either the gamepad B button or the B key requests closing; Update acts on the
            // request.
            if (input.IsNewButtonPress(Buttons.B) ||
                input.IsNewKeyPress(Keys.B)) CloseScreen = true;

        }
        public override void Draw(GameTime gameTime)
        {
            // darken screen


            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 9 / 10);
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Color white = Color.White;
            Vector2 ctPos = new Vector2(0, 0);
            // Centres the title horizontally and places it 3% of the viewport height down from the
            // top.
            Vector2 sbPos = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * .03f);

            int tabSpacing = 50;


            // Squaring the transition position eases the title's slide; at position 0.5 the offset
            // is 0.25 * 256 = 64 pixels upward, and at 0 it sits in place.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            sbPos.Y -= transitionOffset * 256;





            ScreenManager.SpriteBatch.Begin();

            Color colorG = Color.Lerp(Color.DeepSkyBlue, Color.White, .2f);
            ScreenManager.SpriteBatch.Draw(titleTexture, sbPos,
                   new Color(colorG.R, colorG.G, colorG.B, TransitionAlpha));


            int maxWidth = 700;

            // The bar shrinks as the countdown runs: with maxWidth 700 and PercentComplete 0.5 it
            // is 700 - 350 = 350 pixels wide, and it reaches zero width at the end.
            Rectangle outputRect = new Rectangle((int)(ctPos.X + 45), (int)(ctPos.Y + 24),
                maxWidth - (int)(timer.PercentComplete * maxWidth), 40);

            // Multiplying by TransitionAlpha / 255 fades the bar in and out with the screen
            // transition.
            ScreenManager.SpriteBatch.Draw(blankTexture, outputRect, saveColor * (TransitionAlpha * 1f / 255f));


            Color colorDark = Color.White;
            ScreenManager.SpriteBatch.Draw(questionBoxTexture, ctPos, new Color(white.R, white.G, white.B, TransitionAlpha));

            Color colorU;

            // Draw the high score rows

            for (int i = 0; i < WorldRules.highScores.Count; i++)
            {
                // Only the row whose rank equals flashIndex is drawn with flashing enabled.
                bool flashon = flashIndex == i;

                // Ranks whose name is null are skipped, so only filled entries are drawn; their
                // vertical slot stays reserved at 160 + i * 50.
                if (WorldRules.highScores.PlayerName[i] != null)
                {
                    Vector2 rowPosition = new Vector2(575, 160 + i * tabSpacing);

                    
                    // Row colours shift from dark orange toward red by 10% per rank; rank 3 is 30%
                    // of the way to red.
                    colorU = Color.Lerp(Color.DarkOrange, Color.Red, .1f * i);

                    float scale = 1.3f;
                    // Long names are shrunk to fit 280 pixels: a name that measures 250 would be
                    // 325 wide at 1.3, so the scale becomes 280 / 250 = 1.12.
                    if (BBLrgFont.MeasureString(WorldRules.highScores.PlayerName[i]).X * scale > 280)
                        scale = 280 / BBLrgFont.MeasureString(WorldRules.highScores.PlayerName[i]).X;
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)(rowPosition.X), (int)(rowPosition.Y),
                        WorldRules.highScores.PlayerName[i],
                         new Color(colorU.R, colorU.G, colorU.B, TransitionAlpha),
                         0, scale, 1.2f, 1, 1, flashon, true, 1);

                    // Columns are laid out at fixed x positions: name at 575, TotalTime at 790 and
                    // Score at 890, with the grade drawn at 350.
                    rowPosition.X = 790;
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)(rowPosition.X), (int)(rowPosition.Y),
                        WorldRules.highScores.TotalTime[i].ToString(),
                         new Color(colorU.R, colorU.G, colorU.B, TransitionAlpha),
                         0, 1f, 1.2f, 1, 1, flashon, true, 0);

                    rowPosition.X = 890;
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)(rowPosition.X), (int)(rowPosition.Y),
                        WorldRules.highScores.Score[i].ToString(),
                         new Color(colorU.R, colorU.G, colorU.B, TransitionAlpha),
                         0, 1f, 1.2f, 1, 1, flashon, true, 0);


                    rowPosition.X = 350;
                    // The grade is computed from TotalTime and TotalTiles at draw time rather than
                    // read from the stored table.
                    int myGrade = WorldRules.GetGrade(WorldRules.highScores.TotalTime[i], WorldRules.highScores.TotalTiles[i]);
                    Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.grade_Tiles, (int)(rowPosition.X), (int)(rowPosition.Y),
                        myGrade.ToString(),
                        new Color(colorDark.R, colorDark.G, colorDark.B, TransitionAlpha), -30,
                        .5f, 5, 2, flashon, false, 1);

                }

            }
            // The "B" hint appears only near the end of the countdown, and only when the screen
            // waits for input because AutoClose was turned off.
            if (timer.PercentComplete > 0.95f && AutoClose == false )
                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.grade_Tiles, 1100, 595, "B",
                    new Color(colorDark.R, colorDark.G, colorDark.B, TransitionAlpha), -30,
                    .85f, 5, 2, true, false, 1);

            ScreenManager.SpriteBatch.End();





        }

        /// Helper for opening the specified storage container,
        /// blocking until the user selects a device.
        /// 
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            //  Open a storage container.
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);
            // Blocks the calling thread until the container is open; these helpers are called from
            // Update, so the frame waits for the open to finish.
            result.AsyncWaitHandle.WaitOne();

            // The returned container is owned by the caller, and each caller disposes it after
            // use.
            StorageContainer container = storageDevice.EndOpenContainer(result);

            // close the wait handle.
            result.AsyncWaitHandle.Close();
            return container;
        }
        private void InsertHighScore(string myName, int myCorrectAnswers, int myTotalQuestions, int myScore)
        {
            // Reloading first means the insert works on the saved table rather than on an older
            // in-memory copy; with no device connected, the table already in memory is used.
            if (JalsaDexGame.deviceManager.Device.IsConnected == true)
                LoadHighScores(JalsaDexGame.deviceManager.Device);
            int insertPlaceIndex = -1;

            // Scans from the top rank down for the first entry the new score strictly beats; a tie
            // does not beat an entry, so an equal score lands below it.
            for (int i = 0; i < WorldRules.highScores.Count; i++)
            {

                if (myScore > WorldRules.highScores.Score[i])
                {
                    insertPlaceIndex = i;
                    break;
                }
            }
            if (insertPlaceIndex > -1)
            {
                AutoClose = false;
                // Shifts entries down from the bottom toward the insert point, which overwrites
                // and drops the last entry. For example, with scores 2008, 2000 and 1968 at the
                // top, a score of 1990 gets index 2, and every entry from index 2 moves down one
                // place.
                for (int i = WorldRules.highScores.Count - 1; i > insertPlaceIndex; i--)
                {
                    WorldRules.highScores.PlayerName[i] = WorldRules.highScores.PlayerName[i - 1];
                    WorldRules.highScores.Score[i] = WorldRules.highScores.Score[i - 1];
                    WorldRules.highScores.TotalTiles[i] = WorldRules.highScores.TotalTiles[i - 1];
                    WorldRules.highScores.TotalTime[i] = WorldRules.highScores.TotalTime[i - 1];
                }
                WorldRules.highScores.PlayerName[insertPlaceIndex] = myName;
                WorldRules.highScores.Score[insertPlaceIndex] = myScore;
                // The correct-answer count is stored in TotalTiles and the question count in
                // TotalTime, and Draw then shows these slots as time and grade inputs.
                WorldRules.highScores.TotalTiles[insertPlaceIndex] = myCorrectAnswers;
                WorldRules.highScores.TotalTime[insertPlaceIndex] = myTotalQuestions;
                    
                flashIndex = insertPlaceIndex;
                ScoresChanged = true;
            }
        }
        /// Custom method for saving the high scores data.
        /// <param name="device">storage device to save to.</param>
        /// 

        private static void SaveHighScores(StorageDevice device)
        {
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);
            string filename = "highscores.sav";

            // FileMode.Create replaces any earlier save file, so each save writes the whole table.
            Stream stream = container.OpenFile(filename, FileMode.Create);

            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
            // The whole shared table is written as XML through WorldRules.HighScoreData;
            // LoadHighScores reads this format back.
            serializer.Serialize(stream, WorldRules.highScores);

            stream.Close();
            container.Dispose();
        }


        private static void LoadHighScores(StorageDevice device)
        {
            // Open the device.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path to the save game.  
            string filename = "highscores.sav";

            // Check to see whether the save exists.
            if (!container.FileExists(filename))
            {
                
                // With no save file, ranks 0 to 7 are filled with built-in entries in descending
                // score order, so the first insert has a full table to rank against.
                WorldRules.highScores.PlayerName[0] = "Morgan T";
                WorldRules.highScores.TotalTiles[0] = 144;
                WorldRules.highScores.TotalTime[0] = 325;
                WorldRules.highScores.Score[0] = 2008;
                WorldRules.highScores.PlayerName[1] = "Casey B";
                WorldRules.highScores.TotalTiles[1] = 144;
                WorldRules.highScores.TotalTime[1] = 380;
                WorldRules.highScores.Score[1] = 2000;
                
                WorldRules.highScores.PlayerName[2] = "ElvishJumpSuit";
                WorldRules.highScores.TotalTiles[2] = 144;
                WorldRules.highScores.TotalTime[2] = 420;
                WorldRules.highScores.Score[2] = 1968;
                WorldRules.highScores.PlayerName[3] = "FanBigBig";
                WorldRules.highScores.TotalTiles[3] = 144;
                WorldRules.highScores.TotalTime[3] = 512;
                WorldRules.highScores.Score[3] = 1918;
                WorldRules.highScores.PlayerName[4] = "JetFli";
                WorldRules.highScores.TotalTiles[4] = 144;
                WorldRules.highScores.TotalTime[4] = 614;
                WorldRules.highScores.Score[4] = 1879;
                WorldRules.highScores.PlayerName[5] = "ZhangZiyiMMM";
                WorldRules.highScores.TotalTiles[5] = 144;
                WorldRules.highScores.TotalTime[5] = 724;
                WorldRules.highScores.Score[5] = 1642;
                WorldRules.highScores.PlayerName[6] = "YaoMingEr";
                WorldRules.highScores.TotalTiles[6] = 144;
                WorldRules.highScores.TotalTime[6] = 933;
                WorldRules.highScores.Score[6] = 1564;
                WorldRules.highScores.PlayerName[7] = "WongSongFaye";
                WorldRules.highScores.TotalTiles[7] = 144;
                WorldRules.highScores.TotalTime[7] = 1042;
                WorldRules.highScores.Score[7] = 384;

                // On this path only the container is opened, so disposing it is the only cleanup
                // needed.
                container.Dispose();
            }
            else
            {
                // Open the file.
                Stream stream = container.OpenFile(filename, FileMode.Open);

                // Read the data from the file; a damaged file leaves the scores held before.
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
                    // Replaces the shared table with the deserialized one, so the arrays' sizes
                    // and Count come from the file.
                    WorldRules.highScores = (WorldRules.HighScoreData)serializer.Deserialize(stream);

                }
                catch (InvalidOperationException)
                {
                }

                // Dispose the container, to commit changes.
                stream.Close();
                container.Dispose();
            }
        }
        private static void LoadGameSettings(StorageDevice device)
        {
            // Open the device.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path to the save game.  

            string filename = WorldRules.OptionsFilename;

            // Check to see whether the save exists.

            if (!container.FileExists(filename))
            {
                // With no options file, the current WorldRules settings are left as they are.
                container.Dispose();
                return;

            }
            // Open the file.
            Stream stream = container.OpenFile(filename, FileMode.Open);

            // Read the data from the file.
            {

                XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.MajGameSettingsData));
                // Reads the saved options as XML into WorldRules.gameSettings before the
                // individual values are copied out below.
                WorldRules.gameSettings = (WorldRules.MajGameSettingsData)serializer.Deserialize(stream);

            }

            // Dispose the container, to commit changes.
            stream.Close();
            container.Dispose();


            // Copies each saved option into the live WorldRules fields that the game reads.
            WorldRules.moveTimerOn = WorldRules.gameSettings.moveTimerOn;
            WorldRules.startingLayout = WorldRules.gameSettings.startingLayout;
            WorldRules.layoutChangeMode = WorldRules.gameSettings.layoutChangeMode;
            WorldRules.layoutSource = WorldRules.gameSettings.layoutSource;
            WorldRules.startingTileset = WorldRules.gameSettings.startingTileset;
            WorldRules.tilesetChangeMode = WorldRules.gameSettings.tilesetChangeMode;
            WorldRules.mouseSpeed = WorldRules.gameSettings.mouseSpeed;
            WorldRules.musicVolume = WorldRules.gameSettings.musicVolume;
            WorldRules.sfxVolume = WorldRules.gameSettings.sfxVolume;
            // The current layout and tileset are reset to the saved starting choices, so the next
            // game starts from them.
            WorldRules.currentLayout = WorldRules.startingLayout;
            WorldRules.currentTileSet = WorldRules.startingTileset;
        }

    }
}
