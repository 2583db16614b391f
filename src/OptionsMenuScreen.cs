/*
 * Provides the options menu: a screen that shows nine settings, lets the player step through them,
 * previews the chosen layout and tileset, and writes the choices back to WorldRules and to
 * storage. On construction it loads any saved settings from the connected storage device into
 * WorldRules, then copies them into static working fields that the menu edits. Update sets State
 * every frame, and the first change of State builds the nine menu entries; the select, increment
 * and decrement handlers then change one working field and rewrite all nine lines. Music and SFX
 * volume are pushed into WorldRules at once, while the other settings are committed only when the
 * screen is cancelled, which also saves them if a device is connected.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Xml.Serialization;


namespace MahjongMoves
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure he game
    /// in various hopefully useful ways.
    /// </summary>

    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Size in pixels of each tile glyph in the preview; DrawTile sets the rectangle to this
        /// size after positioning it.
        /// </summary>
        public const int DRAWWIDTH = 36;
        public const int DRAWHEIGHT = 42;
        /// <summary>
        /// Pixel step per grid unit when TileRectangle turns a tile's X and Y into screen
        /// positions.
        /// </summary>
        public const int CELLWIDTH = 11;
        public const int CELLHEIGHT = 14;
 
        #region Fields

        /// <summary>
        /// Tracks how the player is signed in; the State property uses a change of this value as
        /// the signal to rebuild the menu entries.
        /// </summary>
        enum OptionsMenuState
        {
            Empty, 
            SignedOut, 
            SignedInLocal, 
            SignedInLive
        }

        const int LeftEdge = 340;
        const int TopEdge = 270;
        PanelView panelView;
        /// <summary>
        /// Origin and bounds of the tile preview; TileRectangle adds its X and Y to each tile's
        /// scaled grid position.
        /// </summary>
        private Rectangle PlayfieldRectangle = new Rectangle(85, 80, 840, 550);
        /// <summary>
        /// Layout built from the current starting layout and drawn as a preview; it is rebuilt
        /// whenever the starting layout changes.
        /// </summary>
        private Field _field;
        String LayoutFilename;
        private Tile[] tiles;
        private FontStyle[] TileStyle = new FontStyle[20];
        /// <summary>
        /// Starts as Empty, a value Update never assigns, so the first Update always counts as a
        /// change and fills the menu entries.
        /// </summary>
        OptionsMenuState state = OptionsMenuState.Empty;

        Texture2D titleTexture, trialTagLineTexture, fullTagLineTexture, exitTexture, LBRBTexture, chilliTexture;

        /// <summary>
        /// Display names for the change-mode indexes; the three entries match the modulus of 3 used
        /// by SelectLayoutMode and SelectTilesetMode.
        /// </summary>
        static String[] selectMode = { "Don't Change", "Sequence", "Random" };
        /// <summary>
        /// Display names indexed by layoutSource when the menu text is built.
        /// </summary>
        static String[] layoutSourceNames = { "Main Layouts", "Saved Layouts", "Bonus Layouts" };
        // undo list:
        static bool moveTimerOn = WorldRules.moveTimerOn;
        /// <summary>
        /// Working copies of the settings, edited by the menu and copied back to WorldRules by
        /// OutputSelections. Because they are static, their values persist between instances, but
        /// the constructor overwrites them from WorldRules each time.
        /// </summary>
        static int startingLayout = WorldRules.startingLayout;
        static int layoutChangeMode = WorldRules.layoutChangeMode;
        static int layoutSource = WorldRules.layoutSource;               // Main layout paths or Saved layouts or Bonus layouts
        static int startingTileset = WorldRules.startingTileset;
        static int tilesetChangeMode = WorldRules.tilesetChangeMode;
        static float mouseSpeed = WorldRules.mouseSpeed;
        static float musicVolume = WorldRules.musicVolume;
        static float sfxVolume = WorldRules.sfxVolume;

        /// <summary>
        /// Volumes as whole steps from 0 to 10 for the menu text, e.g. a volume of 0.5 is shown as
        /// 5.
        /// </summary>
        static int displayMusicVolume = (int)(WorldRules.musicVolume * 10);
        static int displaySFXVolume = (int)(WorldRules.sfxVolume * 10);

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
        {
            // The settings menu has several links to other menus, and uses the "back"
            // button to return to the main menu.
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            // Saved settings must be loaded before the working fields are copied below, or the
            // menu would start from the defaults instead of the stored values.
            TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

            if (JalsaDexGame.deviceManager.Device.IsConnected)
                LoadGameSettings(JalsaDexGame.deviceManager.Device);
            WorldRules.FirstGame = true;
            // The cue is stored in WorldRules so OnCancel can stop it when the screen closes.
            WorldRules.optionsMenuBGMusic = AudioManager.GetCue("MahjongSplashMusic");
            WorldRules.optionsMenuBGMusic.Play();
            moveTimerOn = WorldRules.moveTimerOn;
            startingLayout = WorldRules.startingLayout;
            layoutChangeMode = WorldRules.layoutChangeMode;
            layoutSource = WorldRules.layoutSource;
            startingTileset = WorldRules.startingTileset;
            tilesetChangeMode = WorldRules.tilesetChangeMode;
            mouseSpeed = WorldRules.mouseSpeed;
            musicVolume = WorldRules.musicVolume;
            sfxVolume = WorldRules.sfxVolume;
            displayMusicVolume = (int)(WorldRules.musicVolume * 10);
            displaySFXVolume = (int)(WorldRules.sfxVolume * 10);
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
        }

        /// <summary>
        /// Load graphics content for the options menu.
        /// </summary>
        public override void LoadContent()
        {
            // Textures used by Draw: title, the trial or full-version tag line, exit and bumper
            // hints, and a red sub texture.
            titleTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/options_title");
            trialTagLineTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/TrialMode");
            fullTagLineTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/ThankYou4Purchasing");
            exitTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/BEXIT");
            LBRBTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/LBMinusRBplus");
            chilliTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/subRed");


            // Builds the preview layout from the starting layout index; the index must be within
            // WorldRules.LayoutPaths.
            LayoutFilename = WorldRules.LayoutPaths[startingLayout];
            _field = new Field(new ReverseGenerator(LayoutFilename, "content/textures/mahjong/oldtiles/mytilenames.txt", false));

            // Shifts where the base menu draws its entries so they clear the preview area.
            menuXOffset = 200;
            menuYOffset = 30;

            base.LoadContent();
        }

        /// <summary>
        /// State property sets the Menu Entries
        /// </summary>
        private OptionsMenuState State  // property:      a field with set and get accessors.
        {
            // Update assigns this every frame, so the setter returns early unless the sign-in
            // state has changed.
            get { return state; }
            set
            {
                if (state == value)
                  {  
                      // Nothing to do unless the value has changed.
                      return;
                  }
                else
                {
                    state = value;

                    // Rebuilds all nine entries in the fixed order the handlers index into: 0
                    // timer, 1 layout, 2 layout mode, 3 layout source, 4 tileset, 5 tileset mode,
                    // 6 mouse speed, 7 music, 8 SFX.
                    if (MenuEntries != null)
                    {
                        MenuEntries.Clear();

                        MenuEntries.Add("Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF"));
                        MenuEntries.Add("Starting Layout: " + startingLayout);
                        MenuEntries.Add("Layout Change Mode: " + selectMode[layoutChangeMode]);
                        MenuEntries.Add("Layout Source: " + layoutSourceNames[layoutSource]);
                        MenuEntries.Add("Starting Tileset: " + startingTileset);
                        MenuEntries.Add("Tileset Change Mode: " + selectMode[tilesetChangeMode]);
                        // Mouse speed is shown doubled, so the stored range of 2 to 6 appears as 4
                        // to 12 and each 0.5 step shows as 1.
                        MenuEntries.Add("Mouse Speed: " + (mouseSpeed * 2));
                        MenuEntries.Add("Music Volume: " + displayMusicVolume);
                        MenuEntries.Add("SFX Volume: " + displaySFXVolume);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a storage container synchronously by blocking on the wait handle of the
        /// asynchronous begin call, so the calling thread stalls until the container is ready.
        /// </summary>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            // Open a storage container.
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = storageDevice.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();
            return container;
        }

        // LoadGameSettings
        private static void LoadGameSettings(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path of the saved options
            string fileName = WorldRules.OptionsFilename;

            // Check to see whether the save exists.
            if (!container.FileExists(fileName))
            {
                // The container is disposed on this path too, since the code after it is skipped.
                container.Dispose();
                return;
            }
            // assumes defaults in WorldRules file already read in

            {
                // Read the Options data from the opened file.
                using (Stream stream = container.OpenFile(fileName, FileMode.Open))
                {
                    // Convert the XML data in the stream back to the settings object.
                    XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.MajGameSettingsData));
                    // The deserialized object replaces WorldRules.gameSettings entirely before its
                    // fields are copied out below.
                    WorldRules.gameSettings = (WorldRules.MajGameSettingsData)serializer.Deserialize(stream);
                    stream.Close();
                }
                container.Dispose();
            }
            WorldRules.moveTimerOn = WorldRules.gameSettings.moveTimerOn;
            WorldRules.startingLayout = WorldRules.gameSettings.startingLayout;
            WorldRules.layoutChangeMode = WorldRules.gameSettings.layoutChangeMode;
            WorldRules.layoutSource = WorldRules.gameSettings.layoutSource;
            WorldRules.startingTileset = WorldRules.gameSettings.startingTileset;
            WorldRules.tilesetChangeMode = WorldRules.gameSettings.tilesetChangeMode;
            WorldRules.mouseSpeed = WorldRules.gameSettings.mouseSpeed;
            WorldRules.musicVolume = WorldRules.gameSettings.musicVolume;
            WorldRules.sfxVolume = WorldRules.gameSettings.sfxVolume;
        }
        
        // SaveGameSettings
        private static void SaveGameSettings(StorageDevice device)
        {
            // fill in the gameSettings to save then we need to store the gameSettings
            WorldRules.gameSettings.moveTimerOn = WorldRules.moveTimerOn;
            WorldRules.gameSettings.startingLayout = WorldRules.startingLayout;
            WorldRules.gameSettings.layoutChangeMode = WorldRules.layoutChangeMode;
            WorldRules.gameSettings.layoutSource = WorldRules.layoutSource;
            WorldRules.gameSettings.startingTileset = WorldRules.startingTileset;
            WorldRules.gameSettings.tilesetChangeMode = WorldRules.tilesetChangeMode;
            WorldRules.gameSettings.mouseSpeed = WorldRules.mouseSpeed;
            WorldRules.gameSettings.musicVolume = WorldRules.musicVolume;
            WorldRules.gameSettings.sfxVolume = WorldRules.sfxVolume;

            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.ContainerName);

            // Get the path to save the game
            string fileName = WorldRules.OptionsFilename;

            try
            {
                // Write the Options data into the opened file.
                using (Stream stream = container.OpenFile(fileName, FileMode.Create))
                {
                    // Convert the object to XML data and put it in the stream.
                    XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.MajGameSettingsData));
                    serializer.Serialize(stream, WorldRules.gameSettings);
                    stream.Close();
                }
            }
            finally
            {
                container.Dispose();
            }

                return;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Closing the screen stops the menu music, commits and saves the selections, then starts
        /// the exit transition; the IsExiting check keeps these steps from running twice while the
        /// transition is under way.
        /// </summary>
        protected override void OnCancel()
        {
            // Set IsExiting before calling the base, so the MainMenu will already
            // know it doesn't need to bring back the MenuScreen if the transition
            // has not yet completed.
            if (!IsExiting)
            {
                WorldRules.optionsMenuBGMusic.Stop(AudioStopOptions.Immediate);                   // used to stop menu music on start of game
                OutputSelections();
                ExitScreen();
            }
        }

        /// <summary>
        /// Removes this screen from the manager and then starts its exit transition.
        /// </summary>
        protected void GoBack()
        {
            ScreenManager.RemoveScreen(this);     // "make this screen go away" when exiting this menu
            ExitScreen();
        }

        //  show the exit game messageBox and choose to exit or not exit
        void ExitMessageBoxAccepted(object sender, EventArgs e)
       {
            // Ends the game when the exit message box is accepted.
            this.ScreenManager.Game.Exit();                    // we need to exit game to show bye screen
        }

        #endregion

        #region Update and Draw

        #region Live screen controls (take over from base)

        /// <summary>
        /// Runs every frame: sets the background to the options image unless another screen covers
        /// this one, sets rich presence for the current player, and works out the sign-in state.
        /// Assigning State here is what first fills the menu entries.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            if (!coveredByOtherScreen)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.options;

            // stop trying to draw unless the user is logged in
            if (Gamer.SignedInGamers[(PlayerIndex)WorldRules.currentActivePlayer] != null) ///  will be null if signed out
                Gamer.SignedInGamers[(PlayerIndex)WorldRules.currentActivePlayer].Presence.PresenceMode = GamerPresenceMode.ConfiguringSettings;


            // Any one signed-in gamer on Live is enough for the Live state; signed-in gamers with
            // none on Live give the local state, and none at all give the signed-out state.
            bool isSignedInToLive = false;

            if(SignedInGamer.SignedInGamers.Count > 0)
            {
                foreach (SignedInGamer signedIn in SignedInGamer.SignedInGamers)
                {
                    if (signedIn.IsSignedInToLive)
                    {
                        isSignedInToLive = true;
                        break;
                    }
                }

                State = isSignedInToLive ? OptionsMenuState.SignedInLive : OptionsMenuState.SignedInLocal;
            }
            else
            {
                State = OptionsMenuState.SignedOut;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion

        #region UI Handling
        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            // Choosing an entry steps that setting forward, like an increment, except that mouse
            // speed moves by a full 1.0 here rather than 0.5. Entry 3 only redraws its text, since
            // nothing in this screen changes layoutSource.
            switch (entryIndex)
                {
                    case 0:            
                        ToggleTimedPlay();
                        MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
                        break;
                    case 1:
                        SelectLayout(1);
                        MenuEntries[1] = "Starting Layout: " + startingLayout;
                        break;
                    case 2:
                        SelectLayoutMode(1);
                        MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
                        break;
                    case 3:
                        MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
                        break;
                    case 4:
                        SelectTileset(1);
                        MenuEntries[4] = "Starting Tileset: " + startingTileset;
                        break;
                    case 5:
                        SelectTilesetMode(1);
                        MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
                        break;
                    case 6:
                        ChangeMouseSpeed(1f);
                        MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
                        break;
                    case 7:
                        ChangeMusicVolume(0.1f);
                        MenuEntries[7] = "Music Volume: " + displayMusicVolume;
                        break;
                    case 8:
                        ChangeSFXVolume(0.1f);
                        MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
                        break;
                    case 9:
                        break;
                }

                // All nine lines are rewritten after each change, so MenuEntries must already hold
                // at least nine entries built by the State setter.
                MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
                MenuEntries[1] = "Starting Layout: " + startingLayout;
                MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
                MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
                MenuEntries[4] = "Starting Tileset: " + startingTileset;
                MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
                MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
                MenuEntries[7] = "Music Volume: " + displayMusicVolume;
                MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
        }

        /// <summary>
        /// IncrementEntry changes entries by an increment of +1
        /// </summary>
        protected override void OnIncrementEntry(int entryIndex)
        {
            // Steps the chosen setting forward: toggles the timer, moves layout or tileset to the
            // next index with wrap-around, cycles a change mode, or raises speed by 0.5 and a
            // volume by 0.1 within their clamps.
            switch (entryIndex)
            {
                case 0:
                    ToggleTimedPlay();
                    MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
                    break;
                case 1:
                    //+ 1 changes
                    SelectLayout(1);
                    MenuEntries[1] = "Starting Layout: " + startingLayout;
                    break;
                case 2:
                    SelectLayoutMode(1);
                    MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
                    break;
                case 3:
                        MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
                    break;
                case 4:
                    //+ 1 changes
                    SelectTileset(1);
                    MenuEntries[4] = "Starting Tileset: " + startingTileset;
                    break;
                case 5:
                    SelectTilesetMode(1);
                    MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
                    break;
                case 6:
                    //+ .5 changes
                    this.ChangeMouseSpeed(.5f);
                    MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
                    break;
                case 7:
                    //+ .1 changes
                    this.ChangeMusicVolume(.1f);
                    MenuEntries[7] = "Music Volume: " + displayMusicVolume;
                    break;
                case 8:
                    //+ .1 changes
                    this.ChangeSFXVolume(.1f);
                    MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
                    break;
                case 9:
                    //+ doesn't change
                    break;
            }
            // used to update the values 
            MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
            MenuEntries[1] = "Starting Layout: " + startingLayout;
            MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
            MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
            MenuEntries[4] = "Starting Tileset: " + startingTileset;
            MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
            MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
            MenuEntries[7] = "Music Volume: " + displayMusicVolume;
            MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
        }

        /// <summary>
        /// DecrementEntry changes entries by an increment of -1
        /// </summary>
        protected override void OnDecrementEntry(int entryIndex)
        {
            // Mirror of OnIncrementEntry that steps backward; the timer entry toggles in both
            // directions since it has only two values.
            switch (entryIndex)
            {
                case 0:
                    ToggleTimedPlay();
                    MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
                    break;
                case 1:
                    SelectLayout(-1);
                    MenuEntries[1] = "Starting Layout: " + startingLayout;
                    break;
                case 2:
                    SelectLayoutMode(-1);
                    MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
                    break;
                case 3:
                        MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
                    break;
                case 4:
                    SelectTileset(-1);
                    MenuEntries[4] = "Starting Tileset: " + startingTileset;
                    break;
                case 5:
                    SelectTilesetMode(-1);
                    MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
                    break;
                case 6:                 
                    ChangeMouseSpeed(-.5f);
                    MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
                    break;
                case 7:
                    this.ChangeMusicVolume(-.1f);
                    MenuEntries[7] = "Music Volume: " + displayMusicVolume;
                    break;
                case 8:
                    this.ChangeSFXVolume(-.1f);
                    MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
                    break;
                case 9:
                    // - 1  doesn't change
                    break;
            }
            // used to update the values 
            MenuEntries[0] = "Speed Bonus/Penalty?: " + (moveTimerOn ? "ON" : "OFF");
            MenuEntries[1] = "Starting Layout: " + startingLayout;
            MenuEntries[2] = "Layout Change Mode: " + selectMode[layoutChangeMode];
            MenuEntries[3] = "Layout Source: " + layoutSourceNames[layoutSource];
            MenuEntries[4] = "Starting Tileset: " + startingTileset;
            MenuEntries[5] = "Tileset Change Mode: " + selectMode[tilesetChangeMode];
            MenuEntries[6] = "Mouse Speed: " + (mouseSpeed * 2);
            MenuEntries[7] = "Music Volume: " + displayMusicVolume;
            MenuEntries[8] = "SFX Volume: " + displaySFXVolume;
         }

        /// <summary>
        /// Flips the speed bonus and penalty flag in the working copy only; WorldRules sees it when
        /// OutputSelections runs.
        /// </summary>
        private void ToggleTimedPlay()
        {
            moveTimerOn = !moveTimerOn;
        }
        private void SelectLayout(int change)
        {
            // The layout count used for wrap-around is the path count minus one, or 3 in trial
            // mode so only the first three layouts are offered.
            int nLayouts = WorldRules.LayoutPaths.Length - 1;
            if (Guide.IsTrialMode)
            {
                nLayouts = 3;                // first 3 only
            }
            else
            {
                nLayouts = WorldRules.LayoutPaths.Length - 1;
            }
            // Adding the count before the modulus keeps the value non-negative when stepping back.
            // With 3 layouts: from 2 with +1, (2+1+3)%3 gives 0; from 0 with -1, (0-1+3)%3 gives
            // 2.
            startingLayout = ((startingLayout + change + nLayouts) % nLayouts);

            LayoutFilename = WorldRules.LayoutPaths[startingLayout];
            // The preview field is rebuilt from the new layout path, so the next Draw shows the
            // newly chosen layout.
            _field = new Field(new ReverseGenerator(LayoutFilename, "content/textures/mahjong/oldtiles/mytilenames.txt", false));
        }
        private void SelectLayoutMode(int change)
        {
            int nLayoutModes = 3;                                           // "Don't Change", "Sequence", "Random" 
            // Cycles through the three modes with wrap-around, e.g. from 0 with -1, (0-1+3)%3
            // gives 2.
            layoutChangeMode = ((layoutChangeMode + change + nLayoutModes) % nLayoutModes);
        }
        private void SelectTileset(int change)
        {
            // Same wrap-around as SelectLayout, limited to the first 2 tilesets in trial mode,
            // e.g. from 1 with +1, (1+1+2)%2 gives 0.
            int nTilesets = WorldRules.TileStyle.Length - 1;
            if (Guide.IsTrialMode)
            {
                nTilesets = 2;                // first 2 only
            }
            else
            {
                nTilesets = WorldRules.TileStyle.Length - 1;
            }
            startingTileset = ((startingTileset + change + nTilesets) % nTilesets);
        }
        private void SelectTilesetMode(int change)
        {
            int nTilesetModes = 3;                                           // "Don't Change", "Sequence", "Random"
            tilesetChangeMode = ((tilesetChangeMode + change + nTilesetModes) % nTilesetModes);         
        }

        private void ChangeMusicVolume(float change)
        {         
            // Clamps to 0 to 1 and writes the value into WorldRules right away, unlike most
            // settings, then updates the 0 to 10 display value, e.g. 0.3 shows as 3.
            musicVolume = MathHelper.Clamp(musicVolume + change, 0.0f, 1.0f);
            WorldRules.musicVolume = musicVolume;
            displayMusicVolume = (int)(musicVolume * 10);
        }
        private void ChangeMouseSpeed(float change)
        {
            // Keeps speed between 2 and 6; only the working copy changes until OutputSelections
            // runs.
            mouseSpeed = MathHelper.Clamp(mouseSpeed + change, 2.0f, 6.0f);
        }        

        /// <summary>
        /// Clamps and applies the SFX volume right away, then plays a sample cue so the player
        /// hears the new level.
        /// </summary>
        private void ChangeSFXVolume(float change)
        {
            // change settings
            sfxVolume = MathHelper.Clamp(sfxVolume + change, 0.0f, 1.0f);
            WorldRules.sfxVolume = sfxVolume;
            displaySFXVolume = (int)(sfxVolume * 10);

            // demonstrate changes
            Cue cue = AudioManager.GetCue("PairCollect");
            cue.Play();
        }

        /// <summary>
        /// Scales a volume to a 0 to 5 integer by truncation, e.g. 0.5 gives 2.
        /// </summary>
        private int CorrectedVolume(float musicVolume)
        {
            return (int)(musicVolume * 5);
        }

        /// <summary>
        /// Commits every working field to WorldRules, makes the starting layout and tileset the
        /// current ones for the next game, and saves to storage when a device is connected.
        /// </summary>
        private void OutputSelections()
        {
            // make this game's settings the same as the menu
            WorldRules.moveTimerOn = moveTimerOn;
            WorldRules.startingLayout = startingLayout;
            WorldRules.layoutChangeMode = layoutChangeMode;
            WorldRules.layoutSource = layoutSource;
            WorldRules.startingTileset = startingTileset;
            WorldRules.tilesetChangeMode = tilesetChangeMode;
            WorldRules.mouseSpeed = mouseSpeed;
            WorldRules.musicVolume = musicVolume;
            WorldRules.sfxVolume = sfxVolume;

            WorldRules.currentLayout = WorldRules.startingLayout;
            WorldRules.currentTileSet = WorldRules.startingTileset;

            // SAVE the settings to file:
            if (JalsaDexGame.deviceManager.Device.IsConnected)
                SaveGameSettings(JalsaDexGame.deviceManager.Device);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Turns a tile's grid position into pixels using the cell size and the playfield origin,
        /// e.g. a tile at (2, 3) lands at (107, 122). The 22 by 28 size is two cells each way.
        /// </summary>
        private Rectangle TileRectangle(Tile t)
        {
            return new Rectangle(
                t.X * CELLWIDTH + PlayfieldRectangle.X,
                t.Y * CELLHEIGHT + PlayfieldRectangle.Y,
                22,
                28
                );
        }

        /// <summary>
        /// Draws one preview tile as two glyphs from the mahjong font: an edge glyph picked from
        /// the current tileset, then a face glyph in that tileset's font style.
        /// </summary>
        private void DrawTile(SpriteBatch g, Tile tile)
        {
            Color drawColor = Color.White;
            int bonusNumber = 43;
            int tileZFactor = 4;                                          // sets how tile positions are drawn wrt view Z offset
            Rectangle rect = TileRectangle(tile);

            // Raised tiles shift up and left by 4 pixels per Z level so stacks read as depth; net
            // shifts are +135 - 4Z on X and +145 - 4Z on Y, e.g. Z = 2 gives +127 and +137.
            rect.X -= 5 + tile.Z * tileZFactor - 140;
            rect.Y -= 5 + tile.Z * tileZFactor - 150;
            rect.Width = DRAWWIDTH;
            rect.Height = DRAWHEIGHT;

            bool alternate180 = false;
            bool reverse = false;
            float scaleX = 0.2f, scaleY = 0.19f;
            string letters = Font.MAHJONGCHARACTERS;

            // tile edge matching the current tile set
            int edgeIndex = WorldRules.currentTileSet % 16 + (WorldRules.currentTileSet % 2 == 0 ? 0 : 18);
            Font.DrawSingleCharScaleXY(g, FontStyle.MahjongEdges, rect.X, rect.Y, letters[edgeIndex], drawColor, scaleX, scaleY, 3, 3, false, reverse);
            // The face glyph index is fixed at 43, so every preview tile shows the same face in
            // the chosen style.
            if (bonusNumber >= 0)
                Font.DrawSingleCharScaleXY(g, WorldRules.TileStyle[WorldRules.currentTileSet], rect.X, rect.Y, letters[bonusNumber], drawColor, scaleX, scaleY, 3, 3, alternate180, reverse);
        }

        /// <summary>
        /// Draws the title, exit and bumper hints and tag line faded by the transition alpha, then
        /// the layout preview, then the base menu entries on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);

                // sets the title slide in motion:
                float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

                if (ScreenState == ScreenState.TransitionOn)
                    titlePosition.Y += transitionOffset * 256;
                else
                    titlePosition.Y += transitionOffset * 512;

                Texture2D tagLine;
                if (Guide.IsTrialMode)
                {
                    tagLine = trialTagLineTexture;
                }
                else
                {
                    tagLine = fullTagLineTexture;
                }

                // Centres the title horizontally at the vertical fraction set in WorldRules; the
                // tag line is centred at 76 percent of the height.
                Vector2 titleTextPosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * WorldRules.menuTitleVerticalPosition);

                Vector2 tagLinePosition = new Vector2((viewportSize.X - tagLine.Width) / 2, viewportSize.Y * 0.76f);

                titleTextPosition.Y -= transitionOffset * 256;
                tagLinePosition.Y += transitionOffset * 256;

                Color color = Color.White;


                // Set the alpha of all the pieces to be the same as the current Transition Alpha
                ScreenManager.SpriteBatch.Begin();
                Color tempColor = new Color(
                    (color.R / 255) * TransitionAlpha,
                    (color.G / 255) * TransitionAlpha,
                    (color.B / 255) * TransitionAlpha,
                    TransitionAlpha);

                ScreenManager.SpriteBatch.Draw(titleTexture, titleTextPosition, tempColor);
                ScreenManager.SpriteBatch.Draw(exitTexture, new Vector2(1030, titleTextPosition.Y), tempColor);
                ScreenManager.SpriteBatch.Draw(LBRBTexture, new Vector2(0, 320), tempColor);
                ScreenManager.SpriteBatch.Draw(tagLine, tagLinePosition, tempColor);

                // preview the chosen layout with the chosen tile set
                WorldRules.currentTileSet = startingTileset;
                tiles = _field.GetSortedTiles();
                // The preview is drawn only when the screen is fully on, so tiles do not appear
                // during a transition. Tiles are drawn in the order returned, so later ones
                // overlap earlier ones.
                if (TransitionPosition == 0f)
                {
                    foreach (Tile tile in tiles)
                        DrawTile(ScreenManager.SpriteBatch, tile);
                }
                ScreenManager.SpriteBatch.End();

            // Called after SpriteBatch.End so the base menu can begin its own batch.
            base.Draw(gameTime);
        }

        #endregion
        #endregion
    }
}
