/*
 * Holds the game's shared state as static fields of one class that every screen reads and writes
 * directly: settings, tile set and layout tables, scoring, per-player arrays, avatars and their
 * animations, storage, and the draw-order grid. Almost everything is set up by static field
 * initialisers, which run in textual order the first time any member is touched. That first access
 * also builds twenty avatar renderers, fetches six audio cues and lists the layout files on disk.
 * LoadAvatar starts an asynchronous fetch that LoadAvatarDescription completes.
 * AllocateDrawOrderGrid must run before DrawOrderGrid2 or PrintDrawOrderGrid hold anything but
 * zeros. ResetAllGameplayData returns the per-player arrays to their starting values, and nothing
 * here takes a lock.
 */
#region Using Statements
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace MahjongMoves
{
	/// <summary>
	/// This class defines everything that is common about the game.  Global variables and general constants reside here so that they
	/// can be easily viewed by all of the different parts of the game
	/// </summary>
    public class WorldRules
    {
        /// <summary>
        /// Stores tile positions as three parallel arrays, so tile i sits at (tileX[i], tileY[i],
        /// tileZ[i]). Because this is a struct holding array references, copying it copies only the
        /// references, and both copies then write to the same arrays.
        /// </summary>
        public struct TileLayoutData
        {
            public int[] tileX;
            public int[] tileY;
            public int[] tileZ;
            /// <summary>
            /// Private, so code outside the struct has to take the capacity from tileX.Length
            /// instead.
            /// </summary>
            int Count;

            /// <summary>
            /// All three arrays get the same length, which keeps one index meaningful across them.
            /// A struct made with the default parameterless form leaves all three arrays null.
            /// </summary>
            public TileLayoutData(int count)
            {
                tileX = new int[count];
                tileY = new int[count];
                tileZ = new int[count];
                Count = count;
            }
        }

        /// <summary>
        /// Plain value struct, so unset fields read as zero or false; difficulty therefore starts
        /// at 0, below its stated 1 to 3 range, until something assigns it.
        /// </summary>
        public struct GameSettingsData
        {
            public int difficulty;               //From 1 to 3 where 1=least difficult, 2=medum, 3=hard

            public bool useLevelSelect;       //Levels can be selected individually or assume that the game starts on the default level
            public int startingLevel;         //Level of the first level in a unique session if this option is ticked.

            public int highestLevelCompleted; //This is the highest level complted in the unique game session

            public float musicVolume;          //Originally set to 50%
            public float sfxVolume;            //Originally set to 50%
        }

        /// <summary>
        /// Snapshot of the saved options. Every field shares its name and meaning with a static
        /// field declared further down, and nothing in this class copies values between the two
        /// sets.
        /// </summary>
        public struct MajGameSettingsData
        {            
            public bool moveTimerOn;          // If move timer turned ON then score penalises the player if no movement after a set time

            public int startingLayout;        //How layouts are changed when restarted

            public int layoutChangeMode;      //Whether the next layout is picked in the default order (Indexed 0) or at random (Indexed 1) at restart
            public int layoutSource;          //Whether all available layouts are used (Indexed 0) or only the layouts designed as traditional solitaires (Indexed 1)

            public int startingTileset;       //How tilesets are changed when restarted

            public int tilesetChangeMode;     //Whether tilesets are changed in the default order (Indexed 0) or at random (Indexed 1) or more even on a limited number (Indexed 2) at restart            

            public float mouseSpeed;          //Speed of mouse cursor. Sensitivity is related to mouse speed and tuned differently iin editor mode.
            public float musicVolume;          //Originally set to 50%
            public float sfxVolume;            //Originally set to 50%
        }

        /// <summary>
        /// Single process-wide copies, so a value written by any screen is seen by every other
        /// screen at once.
        /// </summary>
        public static int ScoreLimit = 10;
        public static AsteroidDensity AsteroidDensity = AsteroidDensity.Low;
        public static WallStyle WallStyle = WallStyle.Three;
        public static bool MotionBlur = true;
        public static bool NeonEffect = true;

        public static FontStyle currentTileStyle = FontStyle.Mahjong3;
        /// <summary>
        /// Eighteen colours, so an index into it must stay between 0 and 17. readonly only stops
        /// the array reference from being replaced; its elements can still be changed.
        /// </summary>
        public readonly static Color[] BoardColors = { 
			Color.Wheat, 
			Color.AntiqueWhite, 
			Color.Fuchsia, 
			Color.Lime, 
			Color.LightSeaGreen, 
			Color.LightGray, 
			Color.Gold, 
			Color.Aquamarine, 
			Color.Orange, 
			Color.LightPink, 
			Color.Lavender, 
			Color.OrangeRed, 
			Color.Plum, 
			Color.Tan, 
			Color.YellowGreen, 
			Color.Azure, 
			Color.Aqua, 
			Color.Salmon 
		};

		public static List<Question> allQuestions = new List<Question>();

		public static int maxOnlinePlayers = 16;
		/// <summary>
		/// Defaults to player one. IsStorageDeviceOK passes PlayerIndex.One directly rather than
		/// reading this field.
		/// </summary>
		public static PlayerIndex controllingPlayer = PlayerIndex.One;

		public static List<Question> currentQuestions = new List<Question>();
		public static Question currentOnlineQuestion = new Question(
			QuestionType.MC,
			"",
			"", "", "", "", "", "", "", "",     //Q and A:  A is first choice a-z.  Multiple Choice or Hangman Only.
			0,                   //NoofAnswers{MC Choices or Hangman letters}       
			0,                   //Truth value of answers B-J for MC 
			0,                   //Marker on original question
			"",
			"", "", "", "", "", -1);

		/// <summary>
		/// Assigned by IsStorageDeviceOK; stays null until a selection finishes and is null again
		/// if the selector returns no device.
		/// </summary>
		public static StorageDevice storageDevice;
        public static bool          storageDeviceRequested = false;
        public static string        ContainerName = "MahjongMoves";
        public static string        OptionsFilename = "GameOptions.sav";
        public static float         menuTitleVerticalPosition = 0.12f;
        public static int           scrollWheelSensitivity = 450;
        public static StorageContainer storageContainer;
        /// <summary>
        /// Holds the selector's async handle from IsStorageDeviceOK; being shared, each call
        /// overwrites the previous handle.
        /// </summary>
        public static IAsyncResult  result;

		public static int currentGameType = 1;          //1, 2 or 3 - currently not changeable normally.  
		
		public static int currentActivePlayer = 0;      //From 0 to 3 - the currently active player on the playfield.  0 all the time in single player           

		public static bool FirstGame = true;            //Means that loading etc....is excuted at the initialisation of the game.   

        public static bool ValidField = true;	        // check for candfidate pair
        
        public static int currentTileSet = 1;			//First one instanciated is 1 with vlaid partner being 2...	
		   
		public static int currentMessageIndex = 0;

		public static int currentPlayField = 0;
		public static int currentMousePointer = 0;
		
		public static int currentSaveSlot = 0;         //This is for the Player Profiles saving to the harddrives
        public static int maxSaveSlots = 10;
        
		public static int currentTilePairFoundIndex1 = 0; 
		public static int currentTilePairFoundIndex2 = 0;

		public static double movePenaltyTime = 30;        //Time before move penalty with move timer on in mS

        /// <summary>
        /// Cleared by ResetAllGameplayData together with gameClockTime and questionNumber.
        /// </summary>
        public static int tilesRemoved = 0;
		public static int gameClockTime = 0;              //Time in number of mS on the clock...
		public static int currentLayout = 0;              //Default is start at the layout 0
		
		//The different layouts of the tiles for random play.  Note: Could use an array to load them all but this allows a scrolling save selection 
		//box with thumbnail images for intelligent index selection.  Working as follows:  Used abandoned custom Menu idea with key controls and still 
		//had thumbnails and other features which would have been lost using the default controlss.... Could amend the loading to load a thumbnail on the 
		//fly but that would be much slower to search for the correct one and there are scaling issue with the generated thumbnails..
		
		public static string[] LayoutPaths = System.IO.Directory.GetFiles("content/textures/mahjong/KLayouts/", "*.lay");

		/// <summary>
		/// A separate field from currentTileStyle although both start at Mahjong3; changing one
		/// does not change the other.
		/// </summary>
		public static FontStyle currentTileSetStyle = FontStyle.Mahjong3;
		public static int totalPlayers = 4;               //Set as max in case extra players join
		public static int totalAlivePlayers = 0;          //Up to 4 players can play but may be less

		/// <summary>
		/// Each cue is requested from AudioManager during WorldRules' static initialisation rather
		/// than when first played. Three fields name the same splash music and two the same drum
		/// loop, but each field holds the result of its own GetCue call.
		/// </summary>
		public static Cue optionsMenuBGMusic  = AudioManager.GetCue("MahjongSplashMusic");
		public static Cue mainMenuBGMusic     = AudioManager.GetCue("MahjongSplashMusic"); 
		public static Cue questionMusic       = AudioManager.GetCue("GroupDrumLoops");  
		public static Cue processAnswersMusic = AudioManager.GetCue("GroupDrumLoops");  
		public static Cue gameOverMusic       = AudioManager.GetCue("MahjongSplashMusic");
		public static Cue gameBGMusic         = AudioManager.GetCue("MahjongGameMusic");   

		//Debug Locker
		public static bool debug = false;

		public static bool networkedGame = false;    //This bool flags when a game is Networked for initilisation of Singleton Script
		
		public static bool gameWon = false;          //Once all tiles played = true

		public static bool gameStarted = false;      //Used to flag that the timer is started
		
		public static bool allowNewPlayers = false;  //Allow players into a networked game

		/// <summary>
		/// Twenty random descriptions. This must stay declared above avatarRenderer because static
		/// initialisers run top to bottom and avatarRenderer reads these entries while it is built.
		/// LoadAvatar and LoadRandomAvatar replace renderers but never update this array.
		/// </summary>
		public static AvatarDescription[] avatarDescription 
            = { AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(),
                AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(),
                AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(),
                AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(),  
                AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom(), AvatarDescription.CreateRandom() };

		/// <summary>
		/// One renderer per slot 0 to 19, the index range LoadAvatar, LoadRandomAvatar and
		/// UnloadAvatar accept. A slot can be null after UnloadAvatar, or while a fetch started by
		/// LoadAvatar is still pending.
		/// </summary>
		public static AvatarRenderer[] avatarRenderer = {    
            new AvatarRenderer(avatarDescription[0]),
            new AvatarRenderer(avatarDescription[1]),
            new AvatarRenderer(avatarDescription[2]),
            new AvatarRenderer(avatarDescription[3]),
            new AvatarRenderer(avatarDescription[4]),
            new AvatarRenderer(avatarDescription[5]),
            new AvatarRenderer(avatarDescription[6]),
            new AvatarRenderer(avatarDescription[7]),
            new AvatarRenderer(avatarDescription[8]),
            new AvatarRenderer(avatarDescription[9]),
            new AvatarRenderer(avatarDescription[10]),
            new AvatarRenderer(avatarDescription[11]),
            new AvatarRenderer(avatarDescription[12]),
            new AvatarRenderer(avatarDescription[13]),
            new AvatarRenderer(avatarDescription[14]),
            new AvatarRenderer(avatarDescription[15]),
            new AvatarRenderer(avatarDescription[16]),
            new AvatarRenderer(avatarDescription[17]),
            new AvatarRenderer(avatarDescription[18]),
            new AvatarRenderer(avatarDescription[19])           
        };

		public static Viewport[] avatarViewport = new Viewport[5];

		/// <summary>
		/// Four Stand presets kept apart from the idle pools below. Each entry is its own
		/// AvatarAnimation instance, so advancing one does not move the entry of the same preset in
		/// allIdleAnimations.
		/// </summary>
		public static AvatarAnimation[] avatarAnimation = 
        {
            new AvatarAnimation(AvatarAnimationPreset.Stand1),
            new AvatarAnimation(AvatarAnimationPreset.Stand2),
            new AvatarAnimation(AvatarAnimationPreset.Stand3),
            new AvatarAnimation(AvatarAnimationPreset.Stand4)           
        };

		//All possible Idle animations
		public static AvatarAnimation[] allIdleAnimations =
		{
			new AvatarAnimation( AvatarAnimationPreset.Stand0 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand1 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand2 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand3 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand4 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand5 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand6 ),
			new AvatarAnimation( AvatarAnimationPreset.Stand7 ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleIdleCheckNails ),
			new AvatarAnimation( AvatarAnimationPreset.MaleIdleCheckHand ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleIdleFixShoe ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleIdleLookAround ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleIdleShiftWeight ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleYawn ),
			new AvatarAnimation( AvatarAnimationPreset.MaleYawn ),
			new AvatarAnimation( AvatarAnimationPreset.MaleIdleLookAround ),
			new AvatarAnimation( AvatarAnimationPreset.MaleIdleShiftWeight ),
			new AvatarAnimation( AvatarAnimationPreset.MaleIdleStretch ),
		};

		//All possible Idle presets
		public static AvatarAnimationPreset[] allIdlePresets =
		{
			AvatarAnimationPreset.Stand0,
			AvatarAnimationPreset.Stand1,
			AvatarAnimationPreset.Stand2,
			AvatarAnimationPreset.Stand3,
			AvatarAnimationPreset.Stand4,
			AvatarAnimationPreset.Stand5,
			AvatarAnimationPreset.Stand6,
			AvatarAnimationPreset.Stand7,
			AvatarAnimationPreset.FemaleIdleCheckNails,
			AvatarAnimationPreset.MaleIdleCheckHand,
			AvatarAnimationPreset.FemaleIdleFixShoe,
			AvatarAnimationPreset.FemaleIdleLookAround,
			AvatarAnimationPreset.FemaleIdleShiftWeight,
			AvatarAnimationPreset.FemaleYawn,
			AvatarAnimationPreset.MaleYawn,
			AvatarAnimationPreset.MaleIdleLookAround,
			AvatarAnimationPreset.MaleIdleShiftWeight,
			AvatarAnimationPreset.MaleIdleStretch,
		};

		/// <summary>
		/// Six happy animations; Wave appears twice, at indices 1 and 5, as two separate instances.
		/// </summary>
		public static AvatarAnimation[] allHappyAnimations =
		{
			new AvatarAnimation( AvatarAnimationPreset.Celebrate ),
			new AvatarAnimation( AvatarAnimationPreset.Wave ),
			new AvatarAnimation( AvatarAnimationPreset.Clap ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleLaugh ),
			new AvatarAnimation( AvatarAnimationPreset.MaleLaugh), 
			new AvatarAnimation( AvatarAnimationPreset.Wave )
        };

		public static AvatarAnimationPreset[] allHappyPresets =
		{
			AvatarAnimationPreset.Celebrate,
			AvatarAnimationPreset.Wave,
			AvatarAnimationPreset.Clap,
			AvatarAnimationPreset.FemaleLaugh,
			AvatarAnimationPreset.MaleLaugh,
			AvatarAnimationPreset.Wave
		};

		/// <summary>
		/// Eight sad animations in the same order as allSadPresets, so one index names the same
		/// animation in both arrays.
		/// </summary>
		public static AvatarAnimation[] allSadAnimations =
		{
			new AvatarAnimation( AvatarAnimationPreset.FemaleAngry ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleConfused ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleCry ),
			new AvatarAnimation( AvatarAnimationPreset.FemaleShocked ),
			new AvatarAnimation( AvatarAnimationPreset.MaleAngry ),
			new AvatarAnimation( AvatarAnimationPreset.MaleConfused ),
			new AvatarAnimation( AvatarAnimationPreset.MaleCry ),
			new AvatarAnimation( AvatarAnimationPreset.MaleSurprised ),
		};

		public static AvatarAnimationPreset[] allSadPresets =
		{
			AvatarAnimationPreset.FemaleAngry,
			AvatarAnimationPreset.FemaleConfused,
			AvatarAnimationPreset.FemaleCry,
			AvatarAnimationPreset.FemaleShocked,
			AvatarAnimationPreset.MaleAngry,
			AvatarAnimationPreset.MaleConfused,
			AvatarAnimationPreset.MaleCry,
			AvatarAnimationPreset.MaleSurprised,
		};

        /// <summary>
        /// Per-player flags and tallies are all sized 4 and indexed by player 0 to 3, the same
        /// bound ResetAllGameplayData loops over and the range given for currentActivePlayer.
        /// </summary>
        public static bool[] activePlayer = new bool[4] {false, false, false, false};     //Controls whether player is active or not - Inclusive of humannians and computers       
		public static bool[] readyPlayer = new bool[4] {false, false, false, false};      //Controls when player is ready to play   - Inclusive of humannians and computers             
            
        public static bool[] alivePlayer = new bool[4] {true, true, true, true};          //Controls whether player is alive or not - Might use for on/off tile placement...
        
        public static int[] playerTotalMarks = new int[4];         //Tallys all marks accrued
        public static int[] playerTotalScore = new int[4];         //Tallys all scores accrued
        public static int[] playerQuestionScore = new int[4];       //Question scores at the moment 0 overall score for a point...
        public static int[] playerScore = new int[4];
        public static int[] playerPercent = new int[4];
        public static int[] playerGrade = new int[4];             //Accuracy grade 0 to 7 (0=worst)   

        public static double questionTime = 15.0;               //Total time for question in S   
        public static double[] playerResponseTime = new double[4];       //Time it takes humans to respond to questions.  0 to 60 in milliseconds

        public static string[] playerResponse = {"", "", "", "" }; //Controls what responses look like...  
        public static string[] playerName = {"", "", "", "" };     //Controls what playernames look like...  
		public static string lastCorrectAnswer = "";                  //For EQ type questions - used to display how the user has done...  

		public static bool[] playerResponded = new bool[4] { false, false, false, false };//Controls whether player has responded for that question

        /// <summary>
        /// ResetAllGameplayData also writes 9, so a new starting life has to be changed in both
        /// places.
        /// </summary>
        public static int[] hangmanLife = new int[4] {9, 9, 9, 9};                       //Used for Hangman - gets decreased only when a new question and marking time...

        public static int[] featureIcon = new int[4] {-1, -1, -1, -1};                   //Default Icons are that players haven't clicked on one...

        /// <summary>
        /// One colour per player index; only index 0 differs from the rest.
        /// </summary>
        public static  Color[] colorOfPlayer = new Color[] {Color.DarkGray, Color.DarkOrange, Color.DarkOrange, Color.DarkOrange};  //Default colour for player tiles

		public static Color currentBoardColor = Color.White;              //Set for wash over screen colour...

		public static bool themedBacks = false;      //Controls whether tiles have themed backs or not (Derived from .tileset files)       
        public static bool faceDown = true;          //This indicates that 'top' of the tiles are face down or up.
        
		public static bool reviseMode = false;       //Set true if playing is requested from review mode (from menus...)
		
		public static bool splashScreen = true;      //Display splash screen - turns itself off after a few seconds

        /// <summary>
        /// Live values of the options that MajGameSettingsData snapshots, read directly by other
        /// code instead of through gameSettings.
        /// </summary>
        public static bool moveTimerOn = false;

        public static int startingLayout = 0;        //How layouts are changed when restarted
        public static int layoutChangeMode = 0;      //Whether the next layout is picked in the default order (Indexed 0) or at random (Indexed 1) at restart
        public static int layoutSource = 0;          //Whether all available layouts are used (Indexed 0) or only the layouts designed as traditional solitaires (Indexed 1)

        public static int startingTileset = 0;       //How tilesets are changed when restarted
        public static int tilesetChangeMode = 0;     //Whether tilesets are changed in the default order (Indexed 0) or at random (Indexed 1) 

        public static float mouseSpeed = 4f;         //Speed of mouse cursor. Sensitivity is related to mouse speed and tuned differently iin editor mode.
        public static float musicVolume = 0.5f;      //Originally set to 50%  
        public static float sfxVolume = 0.5f;        //Originally set to 50%    

        public static double menuTransOnTime = 1.2;   //Control transition on and off of menus... one is used and the other is unused (Checks for retro screens)
        public static double menuTransOffTime = 1.2;

        /// <summary>
        /// Nineteen tile font styles in order, so index k gives Mahjong(k+1); the default Mahjong3
        /// of currentTileStyle is index 2.
        /// </summary>
        public static FontStyle[] TileStyle = 
		{
            FontStyle.Mahjong1, FontStyle.Mahjong2, FontStyle.Mahjong3, FontStyle.Mahjong4, FontStyle.Mahjong5,
            FontStyle.Mahjong6, FontStyle.Mahjong7, FontStyle.Mahjong8, FontStyle.Mahjong9, FontStyle.Mahjong10,
            FontStyle.Mahjong11, FontStyle.Mahjong12, FontStyle.Mahjong13, FontStyle.Mahjong14, FontStyle.Mahjong15,
            FontStyle.Mahjong16, FontStyle.Mahjong17, FontStyle.Mahjong18, FontStyle.Mahjong19
        };

		//For pulsar... It's best to comment this one out if any of the draw order grid  testing is active...
		public static int[] DrawOrderGrid = 
		{
			1, 2, 4, 7, 11, 16, 22, 29, 37, 46, 56, 67, 79, 92, 106, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			3, 5, 8, 12, 17, 23, 30, 38, 47, 57, 68, 80, 93, 107, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			6, 9, 13, 18, 24, 31, 39, 48, 58, 69, 81, 94, 108, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			10, 14, 19, 25, 32, 40, 49, 59, 70, 82, 95, 109, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			15, 20, 26, 33, 41, 50, 60, 71, 83, 96, 110, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			21, 27, 34, 42, 51, 61, 72, 84, 97, 111,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			28, 35, 43, 52, 62, 73, 85, 98, 112, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			36, 44, 53, 63, 74, 86, 99, 113, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			45, 54, 64, 75, 87, 100, 114, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			55, 65, 76, 88, 101, 115, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			66, 77, 89, 102, 116, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			78, 90, 103, 117, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			91, 104, 118, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			105, 119, 
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			120, 
			2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
			1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2,
		};

		/// <summary>
		/// Twenty rows of thirty-four columns stored row by row (20 x 34 = 680), so cell (row,
		/// column) is at row * 34 + column. Every cell is zero until AllocateDrawOrderGrid runs.
		/// </summary>
		public static int[] DrawOrderGrid2 = new int[680];

		/// <summary>
		/// Capacity only: all 400 slots exist from the start with zero coordinates, and the struct
		/// does not record how many of them a layout uses.
		/// </summary>
		public static TileLayoutData tileLayout = new TileLayoutData(400);    //400 possible tiles in the grid

		//Structure for all the saving / loading of game options
		public static MajGameSettingsData gameSettings;  //May need two of these structures... for one player vs two player game settings...

        //Structure for the saving / loading of game statistics
		public struct HighScoreData
        {
            /// <summary>
            /// Parallel arrays: entry i of PlayerName, Score, TotalTime and TotalTiles together
            /// make one high-score row.
            /// </summary>
            public string[] PlayerName;
            public int[] Score;
            public int[] TotalTime;
            public int[] TotalTiles;

            /// <summary>
            /// Public, unlike the count in TileLayoutData, and set by the constructor to the length
            /// shared by all four arrays.
            /// </summary>
            public int Count;

            /// <summary>
            /// The arrays start with null names and zero numbers. As with TileLayoutData, copying
            /// the struct shares these arrays rather than duplicating them.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                TotalTime = new int[count];     //How fast the player finished the game of all tiles
                TotalTiles = new int[count];    //How many tiles the player removed if the game wasn't finished

                Count = count;
            }
        }

		//Initialisation of high score data structure...
        public static HighScoreData highScores = new HighScoreData(8);   //Ignore count now since this isn't really applicable here..

        //Boolean triggers added for Asynchonrus operations
		public static bool getNewRound = false;              //Signals that a new round is required...
		public static bool getNewQuestion = false;           //Can be used for auto gather of questions (Old feature scrapped)
        
        public static bool onlineQuestionSelected = false;   //Trigger for question selection...

        public static bool markingTime = false;              //Marking time is when the player marks the answer... 

        public static QuestionType getNewQuestionType = QuestionType.EQ;      //Initialiase it to EQ to set initial enter timeframe...

        public static bool activeMarking = false;            //Asynchronous boolean to stop asyn calls with flood of more operations...
        public static bool activeQuestion = false;           //Asynchronous boolean to stop get question calls    

        public static bool killGameplayScreen = false;      //Triggers a screen destruction...

		public static int rounds = 1;                       //Set to just have the one round in the final game!
        public static bool navAssist = true;                //Default on - Can turn off if no keyboard planned...
        public static bool letterMatching = false;          //Default is to match picture matching tiles...

        public static int remainingRounds = 0;
		public static int pairsToFind = 1;
		public static int roundOneQuestions = 14;             //From 2 to 14 - Number of questions at the scaled to 14 in line with the player icons...
		public static int maxRounds = 9;                    //No of Rounds minus one (So 9 is 100 to even 10 rounds it's different)
		public static int maxquestionTime = 30;             //30 seconds for a question (Not used at the moment since the question set is all varying)
		public static int questionNumber = 0;               //Which question the gameplay screen is upto...
		public static int questionOrder = 0;                //Used as an array pointer for Random / In sequence question selection

		public static string gameWonMessage = "";           //Message shown when the game is won
        public static Color gameWonMessageColor = Color.White;     //Colour of message

		public static string matchWonMessage = "";           //Message shown when the match is won
        public static Color matchWonMessageColor = Color.White;   //Colour of message
        
        // Mahjong Options related text.  Don't use if the normals routes are sufficient for NMA.
		public static string[] gameTypes = 
        {
            "Just Pairs",                 //1
			"Hangman Mode",               //2
			"Random Mode",                //3
			"Both Modes",                 //+x
        };

        //Icon static parameters
        public static int[] iconHangmanValue = { 1, -1, -2, -5, 10, 0, 3, 3, 2, 5 };

        /// <summary>
        /// Entries alternate a title and its description. There are eight filled pairs, as many as
        /// the grades 0 to 7 that GetGrade can return, followed by eight empty entries.
        /// </summary>
        public static string[] skillLevelExplanation =
                {
                    "Beach Ball",  "You cannot be trusted with sharp objects.  Learn to observe and strategise.  If you don't then you will be a danger to all around you, especially Mom's nic-nac shelves!",
                    "Foam Dart",  "Your first weapon....  Not deadly, but you can still be the bringer of minor chaos if used unwisely.",
                    "Triangular Flapjack", "This is claimed to be a dangerous weapon in the school lunch room.  Use with extreme caution.",
                    "House Brick", "You are not exactly subtle in your strategy.  Will you use the brick to build or destroy?....",
                    "4 Pointed Throwing Star", "You have the skill of a martial arts novice.  May you have the inner peace that stops you from randomly chucking it around!",
                    "2 Pointed Throwing Star", "You are becoming an expert in planning and strategy.  Only the skilled get this far....",
                    "Nunchucks", "You are a master of weaponry and artistic in its use.  You can see your enemy clearly and can anticipate many moves ahead.  Well done!",
                    "Yin Yang", "You are fully enlightened and can be deadly with the very power of your thoughts. Don't overuse it.....nobody likes a smarty-pants!",
                    "", "", "", "", 
                    "", "", "", ""
                };  //So up to 30 characters should fit...

        /// <summary>
        /// Ten factors, the same count as iconHangmanValue and iconCharacter, so any index from 0
        /// to 9 is valid in all three.
        /// </summary>
        public static float[] iconPointFactor = new float[] { 0.1f, -0.1f, -0.2f, -0.1f, -0.1f, 0f, 0.2f, 0.1f, 0.1f, -0.3f };

        public static string iconExplanation = "Click an option to find out about that feature";

		public static string gameplayExplanation = "Mahjong Moves is a Solitaire style, tile-removal game.  Tiles that match can be removed from the board if they are FREE.  Press A to select the next page or B to Exit...";
		public static string[] testQuestion = { "If the pressure in a room is 100000 N/m² then how much force is exerted on an area of 0.5m²?" };

		public static string hangmanExplanation = "In Hangman Mode you get the familiar Hangman character and the character gains a body part each time you get a question wrong.  The full game contains thousands of questions from topics across the Physics 'spectrum' so get busy making yourself into the next Einstein!";

        /// <summary>
        /// Four characters per group; the iconDescription text describes seasons tiles matching
        /// each other, and flowers tiles likewise.
        /// </summary>
        public static string seasonsTileString = "bcde";
        public static string flowersTileString = "klmn";

        //Icon char (01234...)
        public static string[] iconCharacter = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

		/// <summary>
		/// Nine entries, one fewer than iconCharacter, so index 9 is valid there but not here.
		/// </summary>
		public static string[] iconDescription = { "A FREE tile has at least one SIDE EDGE that is not touching another tile and no tile is touching its top surface.  If you can slide the tile to the left (or right) without disturbing another tile then that tile is FREE", 
			"When the option is available, press Y to dim the tiles that are not FREE",
			"When the option is available, press B to show a pair of matching FREE tiles",
			"SEASONS tiles and FLOWERS tiles are special.   These tiles have no identical tiles anywhere in the playfield.   Instead, SEASONS tiles match with other SEASONS and the same is true for FLOWERS.  Note: Some non-traditional tile sets allocate one tile to all seasons and another tile to all flowers."
			, "The full version of the game includes a Layout Editor that includes over 100 loadable layouts.  This allows you to make custom levels so that the complexity suits your own skills and abilities",
			"Unused", "Unused", "Unused", "Unused"};

		//15 existing loaded from the content pipeline but could be simplified to any number...
		public static string[] tilesetNames = 
		{
			"Symbols1", "Symbols2", "Symbols3", 
			"Rep-1", "Bite-Me", "Flags", "Animal A-Z", "Trains", "Flight", "Rep-2", "Sea Life", "Hairoes",
			"Avatars", "Sports", 
			"", "", "", "", "", "", "", "", ""
		};

		/// <summary>
		/// Nineteen flags with valid indices 0 to 18, while tilesetNames has 23 entries.
		/// </summary>
		public static bool[] tilesetLetterMatch = 
		{
			false, false, false, 
			false, false, true, true, true, false, false, false, false, false, false, true, 
			false, false, false, false
		};
		
		//16 sets each with 36 elements
		public static string[] tileObjectNames =
		{
			"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"Apple", "Bagels", "Carrots", "Dates", "Eggs", "Fish", "Garlic", "Honey", "Ice Cream", "Jelly Beans", "Kiwi", "Lemon", "Mushrooms", "Noodles", "Orange", "Pepper", "Quiche", "Rice", "Strawberry", "Tomatoes", "Ugli Fruit", "Vol au Vents", "Walnut", "Xigua" , "Yams", "Zuchini", "", "", "", "", "", "", "", "", "", "" , 
			"Australia", "Bahamas", "Canada", "Denmark", "England", "France", "Germany", "Hungary", "Ireland", "Japan", "Kenya", "Lithuania", "Mexico", "Northern Ireland", "Oman", "Paraguay", "Qatar", "Russia", "Scotland", "Turkey", "U.S.A.", "Venezuela", "Wales", "X-Land", "Yemen" , "Zambia", "", "", "", "", "", "", "", "", "", "" , 
			"Aardvaark", "Bear", "Cat", "Dog", "Elephant", "Fish", "Giraffe", "Horse", "Iguana", "Jellyfish", "Kangaroo", "Llama", "Mamoth", "Newt", "Ostrich", "Penguin", "Quagga", "Rhino", "Snake", "Tiger", "Urchin", "Velociraptor", "Whale", "Xylophonix", "Yak", "Zebra", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 
			"Muuuuuttttooon Chooooops", "Old Burnside",  "Young Burnside", "I'm Tall.... Really!", "More Tea Vicar!", "Offical Mutton Chops" , "Don't comb it over....Please!", "Arthur always had 3 Shredded Wheat in the morning.....He ate 2 of them!", "Please Stop!", "Only a parachute creates more air resistance!", "Just let your soooooul gloooow!", "Today on the open university we'll be talking about differential calculus!", "You've got something on your face mate!", "My smile was just never big enough!", "Hurry up and invent Rock!", "Did somebody say Differential Calculus?", "I shall tell you about ze' twin paradox once I have found my hamster....", "Bring back 80's rock metal hair!", "I only eat ze' hairy food!", "You know....It's Ruud to stare!", "I can't see the ball anymore!", "I would love it if we beat them.....", "My neck is sooooo sore!", "I can laugh about it now!" , "Streaking up the wing....It's frau Blucher!", "I've been searching for that mop...there's a spillage in aisle 14!", "", "", "", "", "", "", "", "", "", "", 
			"You're only after me lucky charms!" , "Dan the 4th", "Sir..Yes..Sir!", "George", "Alan", "Bobby", "Diego", "Tony", "Anthony", "Henrietta", "Viv", "Goths Forever", "Bride Of Frankie", "Ratchett", "Latifa", "Lucy", "Boo", "Queen of the slopes", "Mrs Dan the 4th", "Liz to my friends", "Charlie", "Just call me Sam.....you insult my family with your awful attempt to say my name!", "Roberto", "Hey ladies...my name is Luca and my yacht has a second floor!" , "I am Mazinga.....greetings from my people to yours.", "My name is KOKO...I'm a bit loco", "", "", "", "", "", "", "", "", "", "", 
			"Archery", "Boxing", "Cricket", "Darts", "Equestrian", "Football (Just accept it... it's called football!)", "Golf", "Hockey", "Ice Hockey", "Jetskiing", "Kendo", "Lacrosse", "Motocross", "Netball", "Orienteering", "Pool", "Quoits", "Rugby", "Swimming", "Tennis", "Unicycling", "Volleyball", "Weightlifting", "X-Games", "YoYo Spinning"  , "Zorbing"  , "", "", "", "", "", "", "", "", "", "",  
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		//Starts fetching the gamer's own avatar for the given slot
		public static void LoadAvatar(Gamer gamer, int index)
		{
			// Disposing first releases the old renderer before the asynchronous fetch starts. The
			// slot then reads as null until LoadAvatarDescription fills it.
			UnloadAvatar(index);
			// The slot index travels as the async state object, which is how the callback knows
			// which slot to fill.
			AvatarDescription.BeginGetFromGamer(gamer, new AsyncCallback(LoadAvatarDescription), index);
		}

		//Callback once the gamer's avatar description has arrived - falls back to a random avatar if it isn't valid
		public static void LoadAvatarDescription(IAsyncResult result)
		{
			// Ends the fetch started in LoadAvatar; result is the handle that BeginGetFromGamer
			// hands to this callback.
			AvatarDescription description = AvatarDescription.EndGetFromGamer(result);
			int index = -1;

			// index stays -1 unless the operation reports that it has completed.
			if (result.IsCompleted)
				index = (int)result.AsyncState;

			// A valid description fills the slot, releasing a renderer that an earlier fetch for the
			// same slot put there.
			if (description.IsValid)
			{
				UnloadAvatar(index);
				avatarRenderer[index] = new AvatarRenderer(description);
			}
			else
			{
				// The -1 guard skips the fallback when no slot index was recovered. Otherwise the
				// slot gets a random avatar instead of staying empty.
				if (index > -1)
					LoadRandomAvatar(index);
			}
		}

		public static void LoadRandomAvatar(int index)
		{
			// Disposing any current renderer before replacing it means repeated calls do not leave
			// earlier renderers undisposed.
			UnloadAvatar(index);
			avatarRenderer[index] = new AvatarRenderer(AvatarDescription.CreateRandom());
		}

		public static void UnloadAvatar(int index)
		{
			// The null check lets this run on a slot that is already empty, such as one LoadAvatar
			// emptied, without touching a missing renderer.
			if (avatarRenderer[index] != null)
			{
				avatarRenderer[index].Dispose();
				// Nulling after Dispose stops a second UnloadAvatar call from disposing the same
				// renderer twice.
				avatarRenderer[index] = null;
			}
		}

		//Shows the storage device selector and waits for the player's choice
		public static bool IsStorageDeviceOK()
		{
			// Shows the selector for player one regardless of controllingPlayer. With no callback
			// supplied, completion has to be found by polling.
			result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);

			// Spins on the calling thread until the player closes the selector, so this method
			// returns only after that.
			while (!result.IsCompleted)
			{
			}

			// True only when a device came back; storageDevice keeps whatever EndShowSelector
			// returned, null included.
			storageDevice = StorageDevice.EndShowSelector(result);
			return storageDevice != null;
		}

		//Accuracy grade 0 to 7 (0=worst) from the tiles removed per unit of time
		public static int GetGrade(int totalSeconds, int totalTiles)
		{
			// Integer arithmetic: tiles times 210 divided by seconds, with the result truncated.
			// For 144 tiles in 600 seconds, 144 * 210 = 30240 and 30240 / 600 = 50.
			int rate = totalTiles * 210 / totalSeconds;
			int grade = 0;

			// Thresholds are checked from low to high, and each later match overwrites grade, so
			// the highest threshold passed wins. The rate of 50 passes 45 but not 50, which gives
			// grade 3; any rate of 30 or below stays at 0.
			if (rate > 0) grade = 0;
			if (rate > 30) grade = 1;
			if (rate > 40) grade = 2;
			if (rate > 45) grade = 3;
			if (rate > 50) grade = 4;
			if (rate > 60) grade = 5;
			if (rate > 75) grade = 6;
			if (rate > 90) grade = 7;

			return grade;
		}

		//Fills the 34 x 20 draw order grid
		public static void AllocateDrawOrderGrid()
		{
			// rowStart holds the first value of each row; position walks DrawOrderGrid2 row by row
			// in the same layout PrintDrawOrderGrid reads.
			int rowStart = 0;
			int value = 0;
			int position = 0;

			for (int row = 0; row < 20; row++)
			{
				// rowStart grows by row + 1 each row, giving 1, 3, 6 and 10 for rows 0 to 3.
				rowStart += 1 + row;
				value = rowStart;

				for (int column = 0; column < 34; column++)
				{
					// Within a row the step is column + row, so row 0 reads 1, 2, 4, 7 and row 1
					// reads 3, 5, 8, 12. Each cell ends up holding (r+c)(r+c+1)/2 + r + 1, so
					// values rise with row + column and, for equal sums, with row. Cells (0,1) and
					// (1,0) get 2 and 3, and the last cell, (19,33), gets 1398, well inside int
					// range.
					if (column > 0)
						value += column + row;

					DrawOrderGrid2[position] = value;
					position++;
				}
			}
		}

		public static void ResetAllGameplayData()
		{
			// Resets only hangmanLife, playerScore, playerTotalMarks, playerTotalScore and the
			// three player flags. playerQuestionScore, playerPercent, playerGrade, playerResponse
			// and the other per-player arrays keep their values.
			for (int player = 0; player < 4; player++)
			{
				hangmanLife[player] = 9;
				playerScore[player] = 0;
				playerTotalMarks[player] = 0;
				playerTotalScore[player] = 0;
				activePlayer[player] = false;
				// Players come back alive but inactive and not ready, the same values the field
				// initialisers give.
				alivePlayer[player] = true;
				readyPlayer[player] = false;
			}

			// Only these counters return to zero; currentLayout, currentTileSet and all the
			// settings keep their current values.
			tilesRemoved = 0;
			questionNumber = 0;
			gameClockTime = 0;
		}

		//Draws the values of the draw order grid for testing
		public static void PrintDrawOrderGrid(SpriteBatch spriteBatch, int x, int y, int xGap, int yGap)
		{
			// Reads DrawOrderGrid2 in the same row-major order AllocateDrawOrderGrid filled it, so
			// each number lands on its own cell: column c at x + xGap * c and row r at y + yGap *
			// r.
			int position = 0;
			int drawX = x;
			int drawY = y;

			for (int row = 0; row < 20; row++)
			{
				drawY = y + yGap * row;

				for (int column = 0; column < 34; column++)
				{
					drawX = x + xGap * column;
					string number = DrawOrderGrid2[position].ToString();

					// The two arguments built from number.Length change with the digit count. For
					// "120" they are -50 + 4 * 3 = -38 and 1.25f / 4 = 0.3125; a single digit
					// gives -44 and 0.625.
					Font.DrawScaled(spriteBatch, FontStyle.Large, drawX, drawY, number, Color.White, -50 + (number.Length + 1) * 3, 1.25f / (number.Length + 1), 0, 0, false, false, 0);
					position++;
				}
			}
		}

	}
}
