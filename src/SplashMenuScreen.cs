#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace MahjongMoves
{
    /**
    @class SplashMenuScreen
    @brief A main menu screen
    */
    class SplashMenuScreen : MenuScreen
    {
        #region Initialization


        // Respone controls for Gamer Services dialog boxes
        private enum SplashMenuState
        {
            Empty,                  // Displaying Press Start
            SignedOut,              // No signed in gamers, check for gamers
            SignedInLocal,          // One or more local gamers signed in (guide will show message)
            SignedInLive,           // Live gamer is signed in (no message, just save scores)
        };



        // Textures used to draw the Splash Screen
        Texture2D titleTexture;
        Texture2D tagLineTexture;

        IAsyncResult result;


        /**
         * 
         * @brief The splash screen constructor, starts the title music
         * @return void
        */

        public SplashMenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.6);
            // Create our menu entries.
            MenuEntries.Clear();
            MenuEntries.Add("Press Start");

            WorldRules.mainMenuBGMusic = AudioManager.GetCue("MahjongSplashMusic");
            WorldRules.mainMenuBGMusic.Play();
        }

        /**
* @brief Load graphics content for the menu
* 
* @return void
*/
        public override void LoadContent()
        {

            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/game_title");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/game_title");


            // Call base. Must be done last so the menu is in the correct location

            base.LoadContent();
        }


        /**
         Event raised when the user leaves the splash screen.
        */
        protected override void OnCancel()
        {
            if (!IsExiting)
            {
                ExitScreen();
                WorldRules.mainMenuBGMusic.Stop(AudioStopOptions.Immediate);
                ScreenManager.AddScreen(new DontForgetToRateScreen("", 0, 0, -1, true));
            }
        }


        /**
         * @brief Method handles updating the background and the menu position
         * @param gameTime The value passed in identifies the game time to be used for updates
         * @param otherScreenHasFocus declares is screen active
         * @param coveredByOtherScreen declares if screen is covered
         * @return void
        */
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                   bool coveredByOtherScreen)
        {
            if (!coveredByOtherScreen)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.splash;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            menuYOffset = 215;
        }
        #endregion

        #region Handle Input


        /**
         * 
         * @brief Event raised when the user selects an entry on the splash screen.
         * @param entryIndex the index of the selected entry
         * @return void
        */
        protected override void OnSelectEntry(
             int entryIndex)
        {
            OnCancel();
        }

        #endregion

        #region Draw

        /**
        * @brief Draw method that draws the title onto the background
        * @param gameTime The value passed in identifies the game time to be used for updates
        * 
        * @return none
        */

        public override void Draw(GameTime gameTime)
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 position = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.Y += transitionOffset * 256;
            else
                position.Y += transitionOffset * 512;


            Vector2 titlePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2.0f, viewportSize.Y * 0.1f);

            Vector2 tPosition = new Vector2((viewportSize.X - tagLineTexture.Width) / 2.0f, viewportSize.Y * 0.76f);

            titlePosition.Y -= transitionOffset * 256;

            tPosition.Y += transitionOffset * 256;


            Color tint = Color.Lerp(Color.LightSkyBlue, Color.White, 0.4f);

            ScreenManager.SpriteBatch.Begin();

            //Game Title Texture
            ScreenManager.SpriteBatch.Draw(titleTexture, titlePosition,
                                           new Color(tint.R, tint.G,
                                                        tint.B, TransitionAlpha));


            ScreenManager.SpriteBatch.End();


            base.Draw(gameTime);

        }

        #endregion

    }
}
