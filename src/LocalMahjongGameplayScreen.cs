/*
 * Runs a local Mahjong game in either play or edit mode, with a PanelView that handles tile input
 * and drawing for the current Field. The constructor picks a layout through RestartGame, which
 * builds a Field from a ReverseGenerator and hands it to the panel; LoadContent then loads
 * textures and particle effects and sets up avatars. Each Update polls request flags that the
 * panel raises (save, load, random layout, clear, play edited level, game won), acts on them and
 * resets them. HandleInput opens the pause menu, offers a reshuffle at a dead end and returns to
 * the main menu. Layout, tileset, clock and score state lives in the static WorldRules, and the
 * particle manager is shared through static properties on PanelView and Field.
 */
#region File Description

#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;


using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using System.Runtime;


#endregion

namespace MahjongMoves
{
    /// <summary>
    /// This screen is used for a Local Mahjong game
    /// </summary>
    public class LocalMahjongGameplayScreen : GameScreen, IDisposable
    {
        #region Fields

        const int LeftEdge = 240;
        const int TopEdge  = 170;
        
        /// <summary>
        /// These counters appear only in the debug HUD; Update resets totalActivePlayers to 1 on
        /// every frame.
        /// </summary>
        int totalAlivePlayers = 0;
        int totalActivePlayers = 0;
        int totalReadyPlayers = 0;
       
        /// <summary>
        /// Created in LoadContent and published to the static PanelView.ParticleEffectManager and
        /// Field.ParticleEffectManager; Dispose clears those statics and unregisters the same nine
        /// effects.
        /// </summary>
        ParticleEffectManager particleEffectManager;

        AvatarDescription avatarDescription;

        /// <summary>
        /// The current Field. ClearGame, RestartGame, LoadSavedLayout and LoadTileLayout replace
        /// it, and Update runs a save or load request only while it is non-null.
        /// </summary>
        Field _field = null;

        /// <summary>
        /// Created in the constructor before RestartGame runs, because RestartGame assigns
        /// panelView.Field. Update polls its request flags every frame.
        /// </summary>
        PanelView panelView = null;

        /// <summary>
        /// Path taken from WorldRules.LayoutPaths for the layout now in play; the debug HUD shows
        /// it.
        /// </summary>
        public String LayoutFilename = null;

        /// <summary>
        /// Written by Draw as the frame time in seconds and read by the next Update to advance
        /// particles, so particles move by the previous drawn frame's time.
        /// </summary>
        float elapsedTime = 0;

        Texture2D titleTexture;
        Texture2D gameBGTexture;
        Texture2D editBGTexture;
        Texture2D imageBGTexture;
        Texture2D pressStartTexture;
        Texture2D pressYTexture;
        SpriteFont BBLrgFont;
        SpriteFont BBFont;
        Texture2D blankTexture;

        bool gameOver = false; // Flag if game is over.
        /// <summary>
        /// Keeps the finishing time from being recorded more than once after panelView.gameWon
        /// becomes true.
        /// </summary>
        bool timeRecorded = false;
        /// <summary>
        /// Set while a save or load request is handled, so a second request is not acted on in the
        /// same pass.
        /// </summary>
        bool _fileOperationInProgress = false;

        bool editMode = false;

        // Signify current state of the timer.
        bool timerStarted = false;
        /// <summary>
        /// The join countdown in Draw is drawn only while timerStarted is true and timerEnded is
        /// false; the constructor sets both to false.
        /// </summary>
        bool timerEnded = false;
      
        /// <summary>
        /// Four entries per array, one per player slot, indexed 0 to 3.
        /// </summary>
        int[] ScoreZoneX = new int[4] { 115, 925, 115, 925 };
        public int[] ScoreX = new int[4] { 145, 935, 145, 935 };
        int[] HangmanX = new int[4] { 120, 1060, 120, 1060 };
        int[] IconX = new int[4] { 158, 1063, 158, 1063 };

        int[] ScoreZoneY = new int[4] { 95, 95, 406, 406 };
        public int[] ScoreY = new int[4] { 85, 85, 576, 576 };
        int[] HangmanY = new int[4] { 152, 152, 492, 492 };

        /// <summary>
        /// PercentComplete drives the countdown colour, and TotalDuration minus CurrentDuration
        /// gives the seconds shown.
        /// </summary>
        private Timer timer = new Timer();

        // Needed to restore screen after each player ready.
        public static bool PauseMenuActive = false;

        // Data stuff
        string[] playerNameCue = { "MUM_Player1", "MUM_Player2", "MUM_Player3", "MUM_Player4" };

        RumbleWorld world;
        Ship localShip;
        private string winnerString = string.Empty;
        private Vector2 winnerStringPosition;

        /// <summary>
        /// Disposed and set to null in Dispose if it is non-null.
        /// </summary>
        BloomComponent bloomComponent;

        #endregion
        #region Initialization

        // LocalMahjongGameplayScreen constructor. Start local Mahjong game.
        public LocalMahjongGameplayScreen(Game game, bool editmode)
        {

            editMode = editmode;

            // Each branch below calls RestartGame, which needs this panel to exist.
            panelView = new PanelView(game);


            _fileOperationInProgress = false;

                // Edit mode still builds a full layout, then sets ClearLayout so the first Update
                // empties the board and the editor starts with no tiles.
                if (editmode)
                {
                    panelView.Mode = PanelMode.Edit;
                    RestartGame();
                    panelView.ClearLayout = true;
                }
                else
                {
                    panelView.Mode = PanelMode.Play;
                    RestartGame();
                }

          
          
      
            // Clears a kill request left by an earlier screen, which HandleInput would otherwise
            // act on at once and close this screen.
            WorldRules.killGameplayScreen = false;
            WorldRules.networkedGame = false;

            timerStarted = false;
            timerEnded = false;

            // A new music cue is fetched only when the current one has stopped. It is started here
            // only in play mode; in edit mode Update fetches a cue each frame without playing it.
            if (!WorldRules.gameBGMusic.IsPlaying)
            {
                WorldRules.gameBGMusic = AudioManager.GetCue("MahjongGameMusic");
                if (!editmode)
                    WorldRules.gameBGMusic.Play();
            }

          
           

            // Both transitions last one second; Draw uses TransitionPosition and TransitionAlpha
            // to slide and fade content during them.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);

        }

        #endregion
        #region Load/Unload

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            WorldRules.AllocateDrawOrderGrid();

            BBLrgFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont");
            BBFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont2");

            Random rnd = new Random();

            int randomNum = rnd.Next(1, 9);
            // This overwrites the random pick, so the game background is always GameScreen1.
            randomNum = 1;
            editBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/EditScreen");
            gameBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/GameScreen" + randomNum);

            // Next(0, 9) returns 0 to 8, so one of ImageBG0 to ImageBG8 is loaded.
            randomNum = rnd.Next(0, 9);
            imageBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/ImageBG/ImageBG" + randomNum);

            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/game_title");
            pressStartTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/press_x_to_join_sml");
            pressYTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/press_y_if_ready_sml");
            blankTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/blank");


            // Nine effects are registered under ParticleEffectType keys; Dispose unregisters
            // exactly these nine.
            particleEffectManager = new ParticleEffectManager(ScreenManager.Content);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.LaserExplosion, "Particles/laserExplosion.xml", 40);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.MineExplosion, "Particles/mineExplosion.xml", 8);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.RocketExplosion, "Particles/rocketExplosion.xml", 24);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.RocketTrail, "Particles/rocketTrail.xml", 16);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.ShipExplosion, "Particles/shipExplosion.xml", 4);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.ShipSpawn, "Particles/shipSpawn.xml", 4);
            // Play pair found effects as we find pairs.
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.PairFound1, "Particles/showSignPairFound1.xml", 4);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.PairFound2, "Particles/showSignPairFound2.xml", 4);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.ShowMessage, "Particles/showMessage.xml", 4);

            // These static assignments let PanelView and Field raise effects without holding a
            // reference to this screen.
            PanelView.ParticleEffectManager = particleEffectManager;
            Field.ParticleEffectManager = particleEffectManager;
            

            // Player setup
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                // The loop runs for i from 0 to 3. A signed-in gamer's avatar is loaded, but the
                // description is then replaced by a random one, which is regenerated once more if
                // it is not valid; empty slots get a random description straight away.
                if (Gamer.SignedInGamers[(PlayerIndex)i] != null)
                {
                    WorldRules.LoadAvatar(Gamer.SignedInGamers[(PlayerIndex)i], i);
                    WorldRules.avatarDescription[i] = AvatarDescription.CreateRandom();
                    if (!WorldRules.avatarDescription[i].IsValid) {
                        WorldRules.avatarDescription[i] = AvatarDescription.CreateRandom();
                    }
                }
                else
                    WorldRules.avatarDescription[i] = AvatarDescription.CreateRandom();

                // Every slot, signed in or not, gets a renderer and the Stand3 animation.
                WorldRules.avatarRenderer[i] = new AvatarRenderer(WorldRules.avatarDescription[i]);
                WorldRules.avatarAnimation[i] = new AvatarAnimation(AvatarAnimationPreset.Stand3);


            }





            // Update adds each frame's milliseconds to this clock, and the win time is taken from
            // it.
            WorldRules.gameClockTime = 0;

            
            base.LoadContent();
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        #endregion

  

        /// <summary>
        /// Replaces the field with one built from an EmptyGenerator and points the panel at it.
        /// </summary>
        private void ClearGame()
        {
            _field = new Field(new EmptyGenerator());
            panelView.Field = _field;
        }


        private void LoadSavedLayout(int SaveSlot)
        {
        
            Random rnd = new Random();

            int i = rnd.Next(0, WorldRules.LayoutPaths.Length - 1);

            // Advances the layout index by one modulo Length - 1, so the last path is never
            // chosen; with 5 paths the index cycles 0, 1, 2, 3.
            WorldRules.currentLayout = (WorldRules.currentLayout +1) % (WorldRules.LayoutPaths.Length - 1);

            // Picks any tileset index from 0 to TileStyle.Length - 1.
            WorldRules.currentTileSet = rnd.Next(0, WorldRules.TileStyle.Length);

      
            LayoutFilename = WorldRules.LayoutPaths[WorldRules.currentLayout];

            ClearGame();
        
			// The new field is held only in _field. The panel keeps the empty Field made by
			// ClearGame, whose Tiles collection is cleared and then replaced by the new field's
			// Tiles.
			_field = new Field( new ReverseGenerator( LayoutFilename, "content/textures/mahjong/oldtiles/mytilenames.txt",false));
            panelView.Field.Tiles.Clear();
            panelView.Field.Tiles = _field.Tiles;

        }



        /// <summary>
        /// Chooses the next tileset and layout under the WorldRules change modes, then builds a
        /// fresh field from that layout's file and gives it to the panel.
        /// </summary>
        private void RestartGame()
        {

            string[] layoutFiles = WorldRules.LayoutPaths;

            int tileset = WorldRules.TileStyle.Length;
            // Length - 1 keeps the last layout path out of both random and sequence selection.
            int numLayouts = WorldRules.LayoutPaths.Length - 1;
            // Trial mode = much reduced
            if (Guide.IsTrialMode)
            {
                 // In trial mode, selection is limited to tilesets 0 to 1 and layouts 0 to 2.
                 tileset =  2;
                 numLayouts = 3;
            }
            


            Random rnd = new Random();

           


            // After the first game, Sequence mode steps each index by one before wrapping. The
            // first game only clears the flag, so it keeps the indices WorldRules already holds.
            if (!WorldRules.FirstGame)
            {
                if (WorldRules.layoutChangeMode == (int)SelectMode.Sequence)
                {
                    WorldRules.currentLayout ++ ;
                }
                if (WorldRules.tilesetChangeMode == (int)SelectMode.Sequence)
                {
                    WorldRules.currentTileSet ++;
                }
            }
            else
                WorldRules.FirstGame = false;


            // Random picks 0 to tileset - 1, and Sequence wraps; with 6 tilesets an index stepped
            // from 5 to 6 becomes 0. Any other mode leaves the index unchanged.
            switch (WorldRules.tilesetChangeMode)
            {
                case (int)SelectMode.Random:
                    WorldRules.currentTileSet = rnd.Next(0, tileset);
                    break;
                case (int)SelectMode.Sequence:
                    WorldRules.currentTileSet = WorldRules.currentTileSet % tileset;
                    break;
                 
            }
            // With 10 layout paths numLayouts is 9, so a sequence index stepped from 8 to 9 wraps
            // to 0.
            switch (WorldRules.layoutChangeMode)
            {
                
                case (int)SelectMode.Random:
                    WorldRules.currentLayout = rnd.Next(0, numLayouts);
                    break;
                case (int)SelectMode.Sequence:
                    WorldRules.currentLayout = WorldRules.currentLayout % numLayouts;
                    break;
               
            }

        
            LayoutFilename = layoutFiles[WorldRules.currentLayout];

            ClearGame();

      
            // The field is built from the chosen layout file and the tile name list, with the
            // generator's last argument set to true.
            _field = new Field( new ReverseGenerator( LayoutFilename, "content/textures/mahjong/oldtiles/mytilenames.txt", true));


            // The panel takes the new field, so input and drawing now act on it.
            panelView.Field = _field;


            
        }


        #region Handle Input

        private void startMenuItem_Click(object sender, EventArgs e)
        {
            RestartGame();


        }

        private void clearMenuItem_Click(object sender, EventArgs e)
        {
            ClearGame();
        }

        /// <summary>
        /// Builds one "X Y Z" line per tile, only when the tile count is even; with an odd count
        /// the string stays empty.
        /// </summary>
        private void saveMenuItem_Click(object sender, EventArgs e)
        {

            string saveString = "";

            if (panelView.Field.Tiles.Count % 2 != 0)
            {

            }
            else
            {

                foreach (KeyValuePair<int, Tile> tile in panelView.Field.Tiles)
                {

                    saveString = saveString + tile.Value.X + " " + tile.Value.Y + " " + tile.Value.Z + "\n";


                }
            }




          

        }

     

        #endregion
  


        #region Save and Load Game Layout

        /// <summary>
        /// Waits on the async handle, so the calling thread blocks until the device opens the
        /// container. The caller owns the container and must dispose it, as each method below does.
        /// </summary>
        static StorageContainer OpenContainer(
            StorageDevice storageDevice, string saveGameName)
        {
            // Begin the asynchronous process.
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            // Get the StorageContainer.
            StorageContainer container = storageDevice.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            return container;
        }


        // Writes all tile x,y,z to file.
        private void SaveTileLayout(StorageDevice device, int SaveSlot)
        {

            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            int savenum = SaveSlot;
            string saveFile = "MyLayout" + savenum + ".sav";


            // Every entry is set to -1 first, so entries past the current tile count hold -1
            // rather than values left from an earlier save.
            for (int i = 0; i < WorldRules.tileLayout.tileX.Length; i++)
            {

                WorldRules.tileLayout.tileX[i] = -1;
                WorldRules.tileLayout.tileY[i] = -1;
                WorldRules.tileLayout.tileZ[i] = -1;

            }

            int index = 0;
            // Tiles are written in the dictionary's enumeration order, and the arrays must hold at
            // least as many entries as there are tiles.
            foreach (KeyValuePair<int, Tile> tile in panelView.Field.Tiles)
            {
                WorldRules.tileLayout.tileX[index] = tile.Value.X;
                WorldRules.tileLayout.tileY[index] = tile.Value.Y;
                WorldRules.tileLayout.tileZ[index] = tile.Value.Z;
                index++;

            }


            // FileMode.Create replaces any existing file of that name; slot 2 writes
            // "MyLayout2.sav".
            Stream stream = container.OpenFile(saveFile, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.TileLayoutData));
            serializer.Serialize(stream, WorldRules.tileLayout);
            stream.Close();

            container.Dispose();

            _fileOperationInProgress = false;


            panelView.SaveLayout = false;


        }

		// Loads tile file data into a tile data struct
        private void LoadTileLayout(StorageDevice device, int SaveSlot)
        {

            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            int savenum = SaveSlot;
            string saveFile = "MyLayout" + savenum + ".sav";

            // Can't find a saved layout with that name... return.
            if (!container.FileExists(saveFile))
            {
                // A missing file sets message index 16, clears the busy flag and disposes the
                // container before returning, so later requests are not blocked.
                WorldRules.currentMessageIndex = 16;
                _fileOperationInProgress = false;
                container.Dispose();
                return;
            }


            Stream stream = container.OpenFile(saveFile, FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.TileLayoutData));
            // The shared layout data is replaced first; the Field is built only afterwards.
            WorldRules.tileLayout = (WorldRules.TileLayoutData)serializer.Deserialize(stream);
            stream.Close();

            container.Dispose();



            _field = new Field(new ReverseGenerator());
            panelView.Field = _field;

            _fileOperationInProgress = false;

            panelView.LoadLayout = false;


        }


        /// <summary>
        /// Serializes WorldRules.gameSettings as XML into "MyLayout" plus the slot number plus
        /// ".sav" in the same container that layouts use.
        /// </summary>
        private static void SaveGameSettings(
            StorageDevice device, int SaveSlot)
        {


            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);


            int savenum = SaveSlot;
            string saveFile = "MyLayout" + savenum + ".sav";


            // Open the file for writing
            Stream stream = container.OpenFile(saveFile,   FileMode.Create);

            // Convert the data to XML and save it in storage
            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.GameSettingsData));
            serializer.Serialize(stream, WorldRules.gameSettings);
            stream.Close();

            container.Dispose();

        }




        #endregion
        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Player names are refreshed every frame: a signed-in gamer's gamertag, otherwise
            // "Player " and the slot number plus one, so slot 0 shows "Player 1".
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                if (Gamer.SignedInGamers[(PlayerIndex)i] != null)
                {
                    WorldRules.playerName[i] = Gamer.SignedInGamers[(PlayerIndex)i].Gamertag;
                }
                else
                    WorldRules.playerName[i] = "Player " + (i + 1);
            }
            // The music restarts only in play mode; in edit mode a new cue is fetched each frame
            // while none is playing.
            if (!WorldRules.gameBGMusic.IsPlaying)
            {

                WorldRules.gameBGMusic = AudioManager.GetCue("MahjongGameMusic");
                if (PanelView._mode == PanelMode.Play)
                    WorldRules.gameBGMusic.Play();

            }

            // The int cast drops each frame's fraction of a millisecond, so a 16.67 ms frame adds
            // 16.
            WorldRules.gameClockTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
      

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Because this is always 1, the block below runs every frame, keeping gameStarted true
            // and gameOver false.
            totalActivePlayers = 1;
          
            if (!coveredByOtherScreen)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.nothing;

            // Input goes to the panel only when Draw has allowed it (not during the transition on)
            // and no pause menu is open.
            if (panelView != null && panelView.GameplayInputAllowed && !PauseMenuActive)
                panelView.GetInput();

            // This stops a count being incremented after quitting from the menu.
            if (PauseMenuActive)
                panelView.PauseCounter = 0;
          

            if (totalActivePlayers > 0)
            {
                WorldRules.gameStarted = true;
                gameOver = false;
            }


            // A save runs only with a connected storage device and a non-null field. The flags are
            // reset whether or not it ran, so a failed request is dropped and not retried.
            if (panelView.SaveLayout && !_fileOperationInProgress)
            {
                _fileOperationInProgress = true;

                if (JalsaDexGame.deviceManager.Device.IsConnected && _field != null)
                    SaveTileLayout(JalsaDexGame.deviceManager.Device, WorldRules.currentSaveSlot);

                panelView.SaveLayout = false;
                _fileOperationInProgress = false;
            }

            // Handled the same way as a save, with LoadTileLayout in place of SaveTileLayout.
            if (panelView.LoadLayout && !_fileOperationInProgress)
            {
                _fileOperationInProgress = true;
                if (JalsaDexGame.deviceManager.Device.IsConnected && _field != null)
                    LoadTileLayout(JalsaDexGame.deviceManager.Device, WorldRules.currentSaveSlot);

                panelView.LoadLayout = false;
                _fileOperationInProgress = false;
            }
            // RestartGame applies the current change modes, so a sequence mode steps to the next
            // layout or tileset.
            if (panelView.LoadRandomLayout)
            {
                RestartGame();
                panelView.LoadRandomLayout = false;
            }

            // Empties the current field's tiles in place and sets MarkMovers on it. The flag is
            // cleared so this runs once per request.
            if (panelView.ClearLayout)
            {
                panelView.Field.Tiles.Clear();
                panelView.Field.MarkMovers = true;
                panelView.ClearLayout = false;
            }
            if (panelView.PlayEditedLevel)
            {
                PlayEditedLevel();
            }







            // The finishing time is stored once, in whole seconds by integer division (83450 ms
            // gives 83), for the current player. This screen is then replaced by the game over
            // screen.
            if (panelView.gameWon)
            {

                if (!timeRecorded)
                {

                    WorldRules.playerResponseTime[WorldRules.currentActivePlayer] = (WorldRules.gameClockTime / 1000);
                    timeRecorded = true;

                }


                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new GameOverScreen(gameTime));
                gameOver = true;

            }


        

            // Uses the frame time stored by the previous Draw.
            if (particleEffectManager != null)
                particleEffectManager.Update(elapsedTime);

         
        }

        public override void HandleInput(InputState input)
        {
            if (input == null) throw new ArgumentNullException("input");

            if (!IsExiting)
            {
                // The pause menu is told whether the panel is in play mode.
                if (input.PauseGame)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(PanelView._mode == PanelMode.Play));

                }
                // At a dead end, a message box offers a reshuffle (ShuffleTiles) or giving up
                // (ExitMessageBoxAccepted).
                if (panelView.deadEndReached)
                {
                    MessageBoxScreen reshuffle = new MessageBoxScreen("No further moves...?", false, "A  Reshuffle", "B  Give Up.....(Wimp Option)");

                    reshuffle.Accepted += ShuffleTiles;
                    reshuffle.Cancelled += ExitMessageBoxAccepted;

                    ScreenManager.AddScreen(reshuffle);
                }

                // Another screen can set WorldRules.killGameplayScreen to close this one; the
                // screen is removed before the main menu is added.
                if (WorldRules.killGameplayScreen)
                {

                    if (!IsExiting)
                    {
                        ScreenManager.RemoveScreen(this);
                        killGameplayScreen();
                    }

                }

                if (input.MenuSelect)
                {

                    if (!IsExiting)
                    {
                    }
                }
            }



        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Giving up at a dead end returns to the main menu.
            ScreenManager.RemoveScreen(this);
            killGameplayScreen();
        }


        /// <summary>
        /// Clears the dead-end flag so the prompt is not raised again, scrambles the tiles and
        /// charges the current player a quarter of their score.
        /// </summary>
        void ShuffleTiles(object sender, EventArgs e)
        {
            panelView.deadEndReached = false;
            panelView.ScrambleTiles();

            // The quarter is truncated before it is subtracted: 1000 becomes 750, and 7 becomes 6
            // because 1.75 truncates to 1.
            WorldRules.playerTotalScore[WorldRules.currentActivePlayer] -= (int)(WorldRules.playerTotalScore[WorldRules.currentActivePlayer] * 0.25f) ;

        
        }

        /// <summary>
        /// Switches an edited board to play mode and scrambles its tiles; clearing the request flag
        /// first keeps Update from calling this again.
        /// </summary>
        private void PlayEditedLevel()
        {
            panelView.PlayEditedLevel = false;
            panelView.Mode = PanelMode.Play;
            panelView.deadEndReached = false;
            panelView.ScrambleTiles();
        }

        /// <summary>
        /// Stops the music at once and adds the main menu. Callers remove this screen before
        /// calling it.
        /// </summary>
        private void killGameplayScreen()
        {
            WorldRules.gameBGMusic.Stop(AudioStopOptions.Immediate);

            this.ScreenManager.AddScreen(new MainMenuScreen());

      
        }

        /// <summary>
        /// Stops the music and removes this screen without adding any other screen.
        /// </summary>
        private void killGameplayScreen2()
        {

            WorldRules.gameBGMusic.Stop(AudioStopOptions.Immediate);


            ScreenManager.RemoveScreen(this);
        }



        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            bool useBloom = true;

            // Bloom starts here and is drawn at the end of this method, only once the screen is
            // fully transitioned on (TransitionPosition 0).
            if (TransitionPosition == 0 && useBloom)
            {
                JalsaDexGame.bloom.Settings = BloomSettings.PresetSettings[0];
                JalsaDexGame.bloom.BeginDraw();
            }

            // Kept for the next Update, which advances particles by it.
            elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;


            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // The title strings and position
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * .12f);


            // Squaring the position eases the slide; at 0.5 the offset is 0.25, which moves the
            // title 64 pixels on the way on and 128 on the way off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 512;

        
            Vector2 titleLoc = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * .805f);

            Vector2 imageloc = new Vector2((viewportSize.X - pressStartTexture.Width) / 2, viewportSize.Y * .38f);

            // The title slides up and the join image slides down by the same amount.
            titleLoc.Y -= transitionOffset * 256;
            imageloc.Y += transitionOffset * 256;
      
            Color bgcol = Color.White;

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw clouds
            Color brighterColor = Color.Gray;
            // Each colour channel is scaled by TransitionAlpha so the layer fades with the
            // transition; Gray's 128 at alpha 128 gives 128 * 128 / 255 = 64.
            ScreenManager.SpriteBatch.Draw(imageBGTexture, new Vector2(0, 50), new Color(brighterColor.R * TransitionAlpha / 255, brighterColor.G * TransitionAlpha / 255, brighterColor.B * TransitionAlpha / 255, TransitionAlpha));



            Color boardColor = WorldRules.currentBoardColor;
            // Edit mode draws the edit board and play mode draws the game board, both tinted by
            // WorldRules.currentBoardColor.
            if (panelView.Mode == PanelMode.Edit)
            {
                ScreenManager.SpriteBatch.Draw(editBGTexture, new Vector2(0, 0), new Color(boardColor.R * TransitionAlpha / 255, boardColor.G * TransitionAlpha / 255, boardColor.B * TransitionAlpha / 255, TransitionAlpha));
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(gameBGTexture, new Vector2(0, 0), new Color(boardColor.R * TransitionAlpha / 255, boardColor.G * TransitionAlpha / 255, boardColor.B * TransitionAlpha / 255, TransitionAlpha));
            }
    

            // The board and join prompts are drawn only when the screen is fully on.
            if (TransitionPosition == 0)
            {
                if (panelView.Field != null)
                    panelView.Draw(ScreenManager.SpriteBatch, gameTime);


                // Update sets gameStarted on every frame, so this block draws only if Draw runs
                // while the flag is still false.
                if (!WorldRules.gameStarted)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // The join prompt is drawn once for each inactive player, all at the same
                        // position.
                        if (!WorldRules.activePlayer[i])
                            ScreenManager.SpriteBatch.Draw(pressStartTexture, imageloc, new Color(bgcol.R, bgcol.G, bgcol.B, TransitionAlpha));

                        // DRAW Timer
                        if (timerStarted && !timerEnded)
                        {
                            Color c = Color.Blue;
                            float color = 155f;
                            float cv = color / 255;

                            // cv is about 0.61, so the text starts green (0, 155, 0) at 0 percent
                            // and ends at (155, 0, 155) at 100 percent. Its alpha is 155 scaled by
                            // TransitionAlpha.
                            c = new Color(
                             (byte)((255 * timer.PercentComplete) * cv),
                             (byte)(((255 - ((255 * timer.PercentComplete))) * cv)),
                             (byte)((255 * timer.PercentComplete) * cv)

                             , (byte)(color * TransitionAlpha / 255.0f));
                            // The seconds left are rounded to a whole number for display.
                            String displaySecondsLeft = "JOIN NOW " + Math.Round(timer.TotalDuration - timer.CurrentDuration, 0).ToString();
                            Font.DrawSFWrapped(ScreenManager.SpriteBatch,
                                    BBFont,
                                    viewport.Width,
                                    390,
                                    viewport.Height / 2 - 50,
                                    displaySecondsLeft,
                                    c,
                                    0,
                                    2.5f,
                                    3f
                                    , 2
                                    , 10
                                    , true, true);
                        }
                    }

                }

            }






            // This alpha-blended particle pass is part of the background batch; a second, additive
            // pass follows in its own batch.
            if (particleEffectManager != null)
                particleEffectManager.Draw(ScreenManager.SpriteBatch, SpriteBlendMode.AlphaBlend);

            // The batch must end here because DrawHud begins its own batch.
            ScreenManager.SpriteBatch.End();
            DrawHud((float)gameTime.TotalGameTime.TotalSeconds);


            // Input stays off while the screen fades in. It is turned back on in every other
            // state, including the transition off.
            if (ScreenState == MahjongMoves.ScreenState.TransitionOn && TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                panelView.GameplayInputAllowed = false;
            }
            else
            {
                panelView.GameplayInputAllowed = true;
            }

            // Draw particles (rockets, explosions and trails) using additive blending,
            // because they are supposed to be glowing light effects.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.Additive);
            if (particleEffectManager != null)
            {
                particleEffectManager.Draw(ScreenManager.SpriteBatch, SpriteBlendMode.Additive);
            }
            ScreenManager.SpriteBatch.End();

    

            // Draw bloom after everything else has been drawn.
            if (TransitionPosition == 0 && useBloom)
                JalsaDexGame.bloom.Draw(gameTime);
    
        }


        /// <summary>
        /// Draws the player counters and the current layout index and path, only when
        /// WorldRules.debug is true.
        /// </summary>
        private void DrawHud(float totalTime)
        {
            ScreenManager.SpriteBatch.Begin();

            if (WorldRules.debug == true)
            {

                Font.Draw(ScreenManager.SpriteBatch, FontStyle.Font01, 950, 330, string.Format("{0:#####0}", "ALIVE  " + totalAlivePlayers), new Color(255, 255, 255, 250), -10, 5, 2, true, true);
                Font.Draw(ScreenManager.SpriteBatch, FontStyle.Font01, 950, 350, string.Format("{0:#####0}", "ACTIVE " + totalActivePlayers), new Color(255, 255, 255, 250), -10, 5, 2, true, true);
                Font.Draw(ScreenManager.SpriteBatch, FontStyle.Font01, 950, 370, string.Format("{0:#####0}", "READY  " + totalReadyPlayers), new Color(255, 255, 255, 250), -10, 5, 2, true, true);


                Font.Draw(ScreenManager.SpriteBatch, FontStyle.Font01, 250, 20, string.Format("{0:#####0}", "Layout :" + WorldRules.currentLayout + " : " + LayoutFilename), Color.Lime, -15, 20, 3, true, false);

            }


            ScreenManager.SpriteBatch.End();
        }

        #endregion

        #region "IDisposable"

        /// <summary>
        /// Dispose(false) does no work, so finalization releases nothing.
        /// </summary>
        ~LocalMahjongGameplayScreen()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        // Implement IDisposable
        public void Dispose()
        {
            // Dispose(true) releases the bloom component and the particle effects.
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The managed cleanup runs only when disposing is true. It needs particleEffectManager to
        /// be non-null, which it is once LoadContent has run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Lock access to ensure that the object is not already disposed.
                lock (this)
                {
                    if (bloomComponent != null)
                    {
                        bloomComponent.Dispose();
                        bloomComponent = null;
                    }

                    // Un register the particle effects
                    PanelView.ParticleEffectManager = null;
                    // Clearing both statics first means PanelView and Field stop using the manager
                    // before its effects are unregistered.
                    Field.ParticleEffectManager = null;

                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.LaserExplosion);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.MineExplosion);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.RocketExplosion);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.RocketTrail);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.ShipExplosion);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.ShipSpawn);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.PairFound1);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.PairFound2);
                    particleEffectManager.UnregisterParticleEffect(ParticleEffectType.ShowMessage);

                }

            }
        }



        #endregion

    }
}
