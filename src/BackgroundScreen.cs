/*
 * Draws the backdrop behind the menus: a starfield drifting in a slow circle, topped by one
 * full-screen image chosen by the static currentBGScreen, which other screens set to switch
 * backdrops. Update always passes coveredByOtherScreen as false, so this screen is never told it
 * is covered, and it calls Font.UpdateStatic each frame. The starfield offset uses the same circle
 * formula in LoadContent and Draw. movement is reset at load and advanced by elapsed time only
 * when drawing. UnloadContent and Dispose both release the starfield and null the field, so
 * whichever runs second finds nothing to release.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Audio;

namespace MahjongMoves
{
    // Just the background screen. Give us a background to not just
    // go from black to nothing.
    public class BackgroundScreen : GameScreen, IDisposable
    {
        /// <summary>
        /// movement is divided by 30 to give an angle in radians, so one full circle takes 2π × 30,
        /// about 188.5 seconds of drawn time.
        /// </summary>
        private const float starsParallaxPeriod = 30f;
        /// <summary>
        /// The radius of the circle, 2048.
        /// </summary>
        private const float starsParallaxAmplitude = 128f * 16f;
        private Starfield starfield;
        /// <summary>
        /// Seconds accumulated for the parallax angle.
        /// </summary>
        private double movement;

        public enum BGScreen
        {
            title, hiscore, options, credits, splash, network, game, nothing, results
        }
        /// <summary>
        /// Static and shared by every instance; other screens write it, AlsoAvailableScreen for
        /// example sets options while uncovered.
        /// </summary>
        public static BGScreen currentBGScreen = BGScreen.title;
        
        Texture2D titleTexture = null;
        Texture2D hiscoreTexture = null;
        Texture2D gameBGTexture = null;
        Texture2D creditsBGTexture = null;
        Texture2D splashBGTexture = null;
        Texture2D optionsBGTexture = null;
        Texture2D networkBGTexture = null;
        Texture2D resultsBGTexture = null;

        // Create a new screen with fades
        public BackgroundScreen()
        {
            // Fades in over two seconds and out over one.
            TransitionOnTime = TimeSpan.FromSeconds(2);
            TransitionOffTime = TimeSpan.FromSeconds(1);
        }

        // Load content.
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/title");
            hiscoreTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/HighScoreScreen2");
            creditsBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/CreditsScreen");
            splashBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/SplashScreen");
            optionsBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/OptionsScreen");
            networkBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/NetworkScreen");
            resultsBGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/GameOverScreen");

            movement = 0; //for parallax.
            
            // With movement at 0, cos gives 1 and sin gives 0, so the starfield starts at offset
            // (2048, 0).
            starfield = new Starfield(Vector2.Multiply(new Vector2((float)Math.Cos(movement / starsParallaxPeriod), (float)Math.Sin(movement / starsParallaxPeriod)), starsParallaxAmplitude), ScreenManager.GraphicsDevice, ScreenManager.Content);

            starfield.LoadContent();
            
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // The null check lets unload run more than once, and nulling the field stops Dispose
            // from releasing the starfield again.
            if (starfield != null)
            {
                starfield.UnloadContent();
                starfield = null;
            }
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            // The background is never treated as covered by other screens.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Called once per frame from here.
            Font.UpdateStatic(gameTime);
        }

        // Draw this background/start screen, overriding default background drawing.
        public override void Draw(GameTime gameTime)
        {
            // With nothing selected, neither the starfield nor an image is drawn.
            if (currentBGScreen != BGScreen.nothing)
            {
                Vector2 parallaxPos;

                if (starfield != null)
                {
                    // Advanced only here, so the drift pauses whenever this screen is not drawn;
                    // after about 47.1 seconds the angle is near 1.57 rad, giving an offset near
                    // (0, 2048).
                    movement = movement + gameTime.ElapsedGameTime.TotalSeconds;
                    parallaxPos = Vector2.Multiply(new Vector2((float)Math.Cos(movement / starsParallaxPeriod), (float)Math.Sin(movement / starsParallaxPeriod)), starsParallaxAmplitude);
                    starfield.Draw(parallaxPos);
                }

                Vector2 origin;
                // titleTexture is null until LoadContent, so this guards every image case.
                if (titleTexture != null)
                {
                    origin = new Vector2(0.0f, 0.0f);
                    origin.Y -= (float)Math.Pow(TransitionPosition, 2) * origin.Y;

                    ScreenManager.SpriteBatch.Begin();

                    switch (currentBGScreen)
                    {
                        case BGScreen.title:
                            ScreenManager.SpriteBatch.Draw(titleTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        case BGScreen.hiscore:
                            ScreenManager.SpriteBatch.Draw(hiscoreTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        case BGScreen.credits:
                            ScreenManager.SpriteBatch.Draw(creditsBGTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        case BGScreen.splash:
                            ScreenManager.SpriteBatch.Draw(splashBGTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        case BGScreen.network:
                            ScreenManager.SpriteBatch.Draw(networkBGTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        case BGScreen.options:
                            ScreenManager.SpriteBatch.Draw(optionsBGTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                        // The game state shows only the starfield, with no image on top.
                        case BGScreen.game:
                            break;
                        case BGScreen.results:
                            // The results image is tinted with the current board colour instead of
                            // being faded by TransitionAlpha.
                            ScreenManager.SpriteBatch.Draw(resultsBGTexture, origin, WorldRules.currentBoardColor);
                            break;
                        // Every named value is handled above or excluded by the nothing check, so
                        // only an out-of-range value falls back to the title image.
                        default:
                            ScreenManager.SpriteBatch.Draw(titleTexture, origin, new Color(255, 255, 255, (int)TransitionAlpha));
                            break;
                    }

                    ScreenManager.SpriteBatch.End();
                }
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Calls Dispose(false), which releases nothing, so the starfield is released only through
        /// an explicit Dispose call.
        /// </summary>
        ~BackgroundScreen()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once disposal has run, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (starfield != null)
                    {
                        starfield.Dispose();
                        starfield = null;
                    }
                }
            }
        }


        #endregion

    }
}
