/*
 * Shows a credits screen as a menu with one blank entry, so a select or a cancel both leave it.
 * Update points the shared background at its credits image, and Draw slides and fades the title
 * header with the screen transition before the base menu draws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MahjongMoves
{
    class CreditsScreen : MenuScreen
    {
        #region Graphics

        Texture2D titleTexture;
        Texture2D tagLineTexture;
        
        #endregion

        enum OptionsMenuState { Empty, SignedOut, SignedInLocal, SignedInLive };
        
        public CreditsScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.6);


            // Create our menu entries

            MenuEntries.Clear();
            // A single empty entry gives the menu something to select, and selecting it routes to
            // OnCancel.
            MenuEntries.Add("");
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures/Headers/credits_title");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures/Headers/game_title");


            base.LoadContent();
        }

        #region Handle Input

        /// <summary>
        /// Responds to user pressing the B button, go back to the previous screen
        /// </summary>
        protected override void OnCancel()
        {
            // Guarding on IsExiting keeps a repeated cancel during the off-transition from exiting
            // twice and replaying the jingle.
            if (!IsExiting)
            {
                // Go back to the previous menu
                ExitScreen();

                AudioManager.PlayCue("MUM_jingle04");
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Only set while uncovered, so a screen stacked on top keeps its own background
            // choice.
            if(!coveredByOtherScreen)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.credits;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Event handler for when the Select button is pressed on a menu item.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            OnCancel();
        }

        #endregion
        
        #region Draw

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Squaring eases the slide: a TransitionPosition of 0.5 gives 0.25, lifting the title
            // 64 pixels, and 1 lifts it the full 256.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Centres the title horizontally and places its top 11.5% down the viewport.
            Vector2 titleTexturePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2f, viewportSize.Y * 0.115f);
            titleTexturePosition.Y -= transitionOffset * 256;

            // Draw the credits
            Color color = Color.White;
            ScreenManager.SpriteBatch.Begin();
            // TransitionAlpha fades the title in step with the slide.
            ScreenManager.SpriteBatch.Draw(titleTexture, titleTexturePosition, new Color(color.R, color.G, color.B, TransitionAlpha));
            ScreenManager.SpriteBatch.End();


            base.Draw(gameTime);
            
        }
        #endregion
    }
}
