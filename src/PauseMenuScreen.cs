#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion



/**
  @class PauseMenuScreen 
  @brief  The pause menu allows the user to pause during gameplay to select options or quit the game.
*/
namespace MahjongMoves
{
    internal class PauseMenuScreen
        : MenuScreen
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
        Texture2D controlsTextureEdit;
        Texture2D controlsTexturePlay;
        Texture2D titleTexture;
        Texture2D tagLineTexture;

        IAsyncResult result;

        bool playMode;

        /**
          @brief Pause Menu screen constructor
          @param PlayMode the value passed in identifies whether we're in playmode or edit mode
                the main constructor
          @return none  */
        public PauseMenuScreen(bool PlayMode)
        {
            playMode = PlayMode;
            IsPopup = true;

            menuYOffset = -200;

            LocalMahjongGameplayScreen.PauseMenuActive = true;

            TransitionOnTime = TimeSpan.FromSeconds(1.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.6);

            menuXOffset = -450;

            menuYOffset = 240;

            // Create our menu entries.

            MenuEntries.Clear();

            MenuEntries.Add("Resume");

            if (playMode)
                MenuEntries.Add("Quit Game");
            else
                MenuEntries.Add("Quit Edit Mode");
        }


        /**
          @brief Load graphics content for the menu
          @param none
          @return none*/
        public override void LoadContent()
        {

            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/game_title");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/game_title");

            controlsTextureEdit = ScreenManager.Game.Content.Load<Texture2D>("Textures/GameControlsEdit");
            controlsTexturePlay = ScreenManager.Game.Content.Load<Texture2D>("Textures/GameControlsPlay");


            // Call base. Must be done last so the menu is in the correct location

            base.LoadContent();
        }


        /**
         Event raised when the pause menu is closed
         @return void
        */
        protected override void OnCancel()
        {
            if (!IsExiting)
            {
                ExitScreen();
                LocalMahjongGameplayScreen.PauseMenuActive = false;
            }
        }


        /**
        * @brief QuitGameMenuEntrySelected method which is wired up to our quit menu entry. 
        *   It flags the gameplay screen to close and closes the pause menu.
        *@return void
        */
        private void QuitGameMenuEntrySelected()
        {
            WorldRules.killGameplayScreen = true;
            OnCancel();
        }


        /**
         * @brief ConfirmQuitMessageBoxAccepted method with closes eveerything and exits game.
         * @param none
         * @return void
        */
        private void ConfirmQuitMessageBoxAccepted(object sender)
        {
            OnCancel();

            WorldRules.killGameplayScreen = true;

            WorldRules.killGameplayScreen = true;

        }

        /**
    * @brief Update method of PauseMenuScreen. It keeps the menu in place and updates the menu.
    * @param gameTime The value passed in identifies the game time to be used for updates
    * @param otherScreenHasFocus declares is screen active
    * @param coveredByOtherScreen declares if screen is covered
    * @return void
    */
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                   bool coveredByOtherScreen)
        {
            menuXOffset = -450;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        #endregion

        #region Drawing

        /**
        * @brief Handles the selection of a menu entry.
        * @details Resumes the game or quits the game based on the choice
        * @param entryIndex The index of the selected menu entry
        * @return void
        */
        protected override void OnSelectEntry(
           int entryIndex)
        {
            switch (entryIndex)
            {
                case 0:
                    OnCancel();
                    break;

                case 1:
                    QuitGameMenuEntrySelected();

                    break;

            }
        }

        #endregion

        #region Draw

        /**
        * @brief Draw method that draws the form onto the background
        * @details 
        * @param gameTime The value passed in identifies the game time to be used for updates
        * @return void
        */

        public override void Draw(GameTime gameTime)
        {

            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
            {
                GamePadState pad = GamePad.GetState(player);

                if (pad.IsButtonDown(Buttons.A) ||
                    pad.IsButtonDown(Buttons.Start))
                {
                    WorldRules.controllingPlayer = player;
                }
            }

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


            Vector2 titlePosition = new Vector2(100, viewportSize.Y * 0.1f);

            Vector2 tPosition = new Vector2((viewportSize.X - tagLineTexture.Width) / 2.0f, viewportSize.Y * 0.76f);

            titlePosition.Y -= transitionOffset * 256;

            tPosition.Y += transitionOffset * 256;

            Color tint = Color.Lerp(Color.LightSkyBlue, Color.White, 0.4f);

            ScreenManager.SpriteBatch.Begin();

            //Game Title Texture
            ScreenManager.SpriteBatch.Draw(titleTexture, titlePosition,
                                           new Color(tint.R, tint.G,
                                                        tint.B, TransitionAlpha));

            if (playMode)
                ScreenManager.SpriteBatch.Draw(controlsTexturePlay, new Vector2(640 - (controlsTexturePlay.Width / 2), 150),
                new Color(tint.R * TransitionAlpha / 255, tint.G * TransitionAlpha / 255,
                                tint.B * TransitionAlpha / 255, TransitionAlpha));
            else
                ScreenManager.SpriteBatch.Draw(controlsTextureEdit, new Vector2(640 - (controlsTextureEdit.Width / 2), 150),
                new Color(tint.R * TransitionAlpha / 255, tint.G * TransitionAlpha / 255,
                                tint.B * TransitionAlpha / 255, TransitionAlpha));

            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

    }
}
