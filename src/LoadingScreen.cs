/*
 * Hands over from one set of screens to the next. Load tells every current screen to exit and adds
 * a new loading screen. Draw notices once that screen is the only one left and fully active, and
 * the following Update removes it and invokes the stored callback that adds the next screens. When
 * loadingIsSlow is set, it shows a centred message that fades in with the transition while it
 * waits.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MahjongMoves
{
    // The loading screen coordinates transitions between the menu system and the game itself.
    public class LoadingScreen : GameScreen
    {
        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;

        /// <summary>
        /// Callback run exactly once, after the old screens are gone. It must not be null, since
        /// Update invokes it directly.
        /// </summary>
        EventHandler<EventArgs> loadNextScreen;
        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, EventHandler<EventArgs> loadNextScreen, bool loadingIsSlow)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen();

            // Both fields are set before AddScreen, so they are in place before the screen's first
            // Update or Draw.
            loadingScreen.loadingIsSlow = loadingIsSlow;
            loadingScreen.loadNextScreen = loadNextScreen;

            screenManager.AddScreen(loadingScreen);
        }


        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The flag is set in Draw, so the hand-over happens on the first Update after a frame
            // in which no other screen remained.
            if (otherScreensAreGone)
            {
                // The loading screen removes itself before invoking the callback, so the screens
                // the callback adds do not run alongside it.
                ScreenManager.RemoveScreen(this);

                loadNextScreen(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // ScreenState == TransitionOff: we only want to load when the screen is
            // fully off, not just when it starts to transition.
            if ((ScreenState == ScreenState.Active) && (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                const string message = "Loading...";

                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                // Takes half of the spare space on each axis; a 1280x720 viewport with 200x40 text
                // gives (540, 340).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // The alpha follows TransitionAlpha, so the message fades in together with the
                // screen's half-second transition.
                Color color = new Color(255, 255, 255, (int)TransitionAlpha);


                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }
        #endregion
    }
}
