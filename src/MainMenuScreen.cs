/*
 * Runs the title menu. Each Update polls signed-in gamers to pick a MainMenuState, and the State
 * setter rebuilds the entry list whenever that state changes. OnSelectEntry maps entry positions
 * to actions that push option, help, credit, score and purchase screens, or that replace this
 * screen with the gameplay screen in play or edit mode. Leaving goes through a confirmation box;
 * accepting it stops the menu music, shows a rating screen and sets quitRequested. Update then
 * exits the game once fewer than three screens remain.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace MahjongMoves
{
    public class MainMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Label for entry 7, chosen in the State setter according to trial mode.
        /// </summary>
        private String VideoLinkText = "";
        /// <summary>
        /// Set when exit is confirmed; Update checks it every frame.
        /// </summary>
        bool quitRequested = false;
        /// <summary>
        /// Empty is only the starting value, so the first Update always counts as a state change
        /// and builds the entries.
        /// </summary>
        enum MainMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive,
        };

        private PanelView panelView = null;
        private GameTime gameTime = null;
        private MainMenuState state = MainMenuState.Empty;

        private Texture2D cursorTexture;
        private MouseState mouseState;
        private float cursorAngle;


        #endregion

        /// <summary>
        /// Rebuilds the entries only when the state actually changes, which avoids a rebuild every
        /// frame. Every non-Empty state builds the same nine entries, and their order must stay in
        /// step with the indices in OnSelectEntry; for example, Exit is at 8.
        /// </summary>
        MainMenuState State
        {
            get { return state; }
            set
            {
                if (state == value) return;

                state = value;
                {
                    if (MenuEntries != null)
                    {
                        MenuEntries.Clear();
                        MenuEntries.Add("Play Local Game");
                        MenuEntries.Add("Options");
                        MenuEntries.Add("How To Play");
                        MenuEntries.Add("Credits");
                        MenuEntries.Add("Edit Mode");
                        MenuEntries.Add("High Scores");
                        MenuEntries.Add("ElvishJumpSuit");
                        VideoLinkText = "New for 2016! - Mahjong Moves Mini";
                        // Trial mode changes the label of entry 7, and that entry's handler also
                        // checks trial mode to choose which teaser to show.
                        if (Guide.IsTrialMode)
                        {
                            VideoLinkText = "Get More";
                        }
                        MenuEntries.Add(VideoLinkText);
                        MenuEntries.Add("Exit");
                    }
                }    
            }
        }

        #region Initialization

        public MainMenuScreen()
        {
            // Fades in more slowly than it fades out: one second on, half a second off.
            TransitionOnTime  = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            quitRequested = false;
        }

        public override void LoadContent()
        {
            cursorTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/mousePointer");


            base.LoadContent();
        }

        #endregion

        #region Update and Draw
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            menuYOffset = 50;
            mouseVisible = true;
            mouseState = Mouse.GetState();

            if (coveredByOtherScreen == false)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.title;
            bool isSignedInToLive = false;

            // Any signed-in gamer connected to Live makes the state SignedInLive. Signed-in gamers
            // with none on Live give SignedInLocal, and no gamers give SignedOut.
            if( Gamer.SignedInGamers.Count > 0 )
            {
                foreach (SignedInGamer local in Gamer.SignedInGamers)
                {
                    // Check if we're signed to live as well
                    if( local.IsSignedInToLive )
                    {
                        isSignedInToLive = true;
                        break;
                    }
                }
                State = (isSignedInToLive ? MainMenuState.SignedInLive : MainMenuState.SignedInLocal);
            }
            else
                State = MainMenuState.SignedOut;

            // Exit waits while three or more screens are on the stack, for example while the
            // rating screen pushed on confirmation is still open.
            if (quitRequested)
            {
                if( ScreenManager.GetScreens().Length < 3 )
                    ScreenManager.Game.Exit();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);  
        }

        protected override void OnSelectEntry(int entryIndex)
        {
           switch (entryIndex){
                case 0: PlayLocal();
                  break;
                case 1:OptionsMenuEntrySelected();
                 break;
                case 2: HowToPlayMenuEntrySelected();
                 break;
                case 3: CreditsMenuEntrySelected();
                    break;
                case 4: EditModeEntrySelected();
                    break;
                case 5: HighScoresMenuEntrySelected();
                    break;
                case 6: ElvishJumpSuitMenuEntrySelected();
                    break;
                case 7: GetMoreMenuEntrySelected();
                    break;
                case 8: 
                     OnCancel();  
                    break;
            }
        }

        /// <summary>
        /// Cancelling never exits directly; it always asks through a message box first.
        /// </summary>
        protected override void OnCancel()
        {
            MessageBoxScreen screen = new MessageBoxScreen("Exit Mahjong Moves?");
            screen.Accepted += ExitMessageBoxAccepted;
            ScreenManager.AddScreen(screen);
        }

        protected void PlayLocal()
        {

            // Menu music is cut off immediately before gameplay starts.
            if (WorldRules.mainMenuBGMusic.IsPlaying)
                WorldRules.mainMenuBGMusic.Stop(AudioStopOptions.Immediate);

            WorldRules.gameStarted = false;
            WorldRules.allowNewPlayers = true;           
            // The menu removes itself, so gameplay replaces it rather than stacking on top. The
            // false argument is what separates play from the edit mode launched by
            // EditModeEntrySelected.
            ScreenManager.RemoveScreen(this);
    
            // The round counter is refilled from the configured number of rounds for each new
            // game.
            WorldRules.remainingRounds = WorldRules.rounds;

            ScreenManager.AddScreen(new LocalMahjongGameplayScreen(ScreenManager.Game,false)); 
            WorldRules.ResetAllGameplayData();
   
        }

        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            if (WorldRules.mainMenuBGMusic.IsPlaying)
                WorldRules.mainMenuBGMusic.Stop(AudioStopOptions.Immediate);

            // The rating screen is pushed before quitRequested is set, so the screen count reaches
            // three and Update holds off exiting.
            ScreenManager.AddScreen(new DontForgetToRateScreen("", 0, 0, -1, true));
            quitRequested = true;
        }

        void CreditsMenuEntrySelected()
        {
            ScreenManager.AddScreen(new CreditsScreen());
               }
        void HowToPlayMenuEntrySelected()
        {
            ScreenManager.AddScreen(new HowToPlayMenuScreen());
        }
        void ElvishJumpSuitMenuEntrySelected()
        {
            ScreenManager.AddScreen(new AlsoAvailableScreen());
        }
        void GetMoreMenuEntrySelected()
        {
            // Trial and full modes pass different teaser names to the same purchase screen.
            if (Guide.IsTrialMode)
                ScreenManager.AddScreen(new PurchaseScreenvideoMessageBox("Purchase", "MahjongMovesTeaser",true));
            else
                ScreenManager.AddScreen(new PurchaseScreenvideoMessageBox("Purchase", "MahjongMovesMiniTeaser", true));
        }
        void EditModeEntrySelected()
        {
            // Each pad from One to Four that holds A or Start is recorded in turn, so the highest
            // such index wins; for example, if pads Two and Four are both held, Four is chosen.
            // With none held, the previous controlling player stays.
            for (PlayerIndex playerindex = PlayerIndex.One; playerindex <= PlayerIndex.Four; playerindex++ )
            {
                GamePadState state = GamePad.GetState(playerindex);
                if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start))
                {
                    WorldRules.controllingPlayer = playerindex;
                    WorldRules.currentActivePlayer = (int)playerindex;
                }
            }
            // Like PlayLocal, the menu removes itself, but here it starts the gameplay screen with
            // true for edit mode.
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new LocalMahjongGameplayScreen(ScreenManager.Game,true)); 
        }

        void TopicsMenuEntrySelected()
        {
        }
        void HighScoresMenuEntrySelected()
        {
            ScreenManager.AddScreen(new HighScoreScreen3("", 0, 0, -1, false));

        }
        void OptionsMenuEntrySelected()
        {
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }

        void OnlineMultiPlayerMenuEntrySelected()
        {
            WorldRules.gameStarted = false;
            WorldRules.allowNewPlayers = true;          
            ScreenManager.RemoveScreen(this);

            WorldRules.remainingRounds = WorldRules.rounds;
            WorldRules.ResetAllGameplayData();
        }
        public override void Draw(GameTime gameTime)
        {

            Color color = Color.Red;

            ScreenManager.SpriteBatch.Begin();
            color.A = TransitionAlpha;
            // -45 degrees converted to radians, which is -π/4 or about -0.785.
            cursorAngle = -45 * MathHelper.Pi / 180;
            ScreenManager.SpriteBatch.End();
        

            base.Draw(gameTime);
        }       
        #endregion
    }
}
