/*
 * Shows a menu screen with one full-width preview image at a time, stepping through three pages
 * with a single menu entry. The constructor's entries are replaced on the first Update, which
 * leaves each page with one entry. Selecting that entry moves pageNumber forward modulo 3, and
 * cancelling closes the screen with a sound cue. Draw picks the image from pageNumber, slides it
 * upward and fades it as the screen transitions, then lets the base class draw the entry. While no
 * other screen covers it, it also tells the shared background to show the options backdrop.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MahjongMoves
{
    class AlsoAvailableScreen : MenuScreen
    {
        Texture2D currentTitleTexture;
        /// <summary>
        /// Draw indexes this array by pageNumber, so only slots 0 to 2, the three previews, are
        /// ever shown.
        /// </summary>
        Texture2D[] titleTexture = new Texture2D[12];
        SpriteFont BBFont;
        Texture2D tagLineTexture;
        
        /// <summary>
        /// Always kept between 0 and 2 by OnSelectEntry's modulo, and it decides which preview is
        /// drawn.
        /// </summary>
        int pageNumber = 0;
        /// <summary>
        /// Overwritten with the selected entry index on selection and with pageNumber in every
        /// Draw, so the drawn image follows the page.
        /// </summary>
        int iconIndex = 0;

        string message = WorldRules.iconExplanation;
        string iconString = "0123456";
        float iconScale = 1.0f;

        public AlsoAvailableScreen() : base()
        {
            // These entries last only until the first Update, which clears them for every page.
            MenuEntries.Clear();
            
            MenuEntries.Add("Q-Types");
            MenuEntries.Add("EQ");
            MenuEntries.Add("MC");
            MenuEntries.Add("T/F");
            MenuEntries.Add("Term");
            MenuEntries.Add("Calc");
            MenuEntries.Add("Unit");
            MenuEntries.Add("Rnd");
            MenuEntries.Add("Page2");
        }

        public override void LoadContent()
        {
            // Loaded through Game.Content rather than ScreenManager.Content, so they live in the
            // game's content manager and not the screen manager's.
            titleTexture[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures/OtherGameSplashScreens/BillyPreview");
            titleTexture[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures/OtherGameSplashScreens/BB360Preview");
            titleTexture[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures/OtherGameSplashScreens/MUMPreview");
            
            titleTexture[3] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[4] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[5] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[6] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            
            // Gives Draw a texture before the first frame, because Draw reads its width before
            // choosing the page's image.
            currentTitleTexture = titleTexture[iconIndex];

            BBFont = ScreenManager.Content.Load<SpriteFont>("Fonts/KootenaySmallFont");

            base.LoadContent();
        }

        /// <summary>
        /// Sets the background and the menu entry for the current page.
        /// </summary>
        public override void Update(GameTime gameTime,
                                         bool otherScreenHasFocus,
                                         bool coveredByOtherScreen)
        {
            // Only while uncovered, so a screen stacked on top keeps control of the static
            // backdrop choice shared with BackgroundScreen.
            if (!coveredByOtherScreen)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.options;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Assigned after base.Update every frame, so these are the values the base Draw sees.
            menuXOffset = 450;
            menuYOffset = -240;

            switch (pageNumber)
            {
                case 0:
                    // The entry list is rebuilt every frame with the one entry, discarding
                    // whatever the constructor added.
                    MenuEntries.Clear();
                    MenuEntries.Add("A-Next (B-Exit)");
                    currentTitleTexture = titleTexture[iconIndex];
                    
                    break;
                case 1:
                    MenuEntries.Clear();
                    MenuEntries.Add("A-Next (B-Exit)");
                    currentTitleTexture = titleTexture[iconIndex];

                    break;
                case 2:
                    MenuEntries.Clear();
                    MenuEntries.Add("A-Next (B-Exit)");
                    currentTitleTexture = titleTexture[iconIndex];

                    break;
            }
        }

        /// <summary>
        /// Advances to the next page when a menu entry is selected.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            ScreenManager.SpriteBatch.Begin();
            
            iconString = "0123456";
            iconIndex = entryIndex;

            switch (pageNumber)
            {
                case 0:
                    // Pages advance 0 to 1 and 1 to 2, and (2 + 1) % 3 wraps page 2 back to 0.
                    pageNumber = (pageNumber + 1) % 3;
                    message = WorldRules.iconExplanation;
                    iconString = "0123456";
                    iconScale = .8f;

                    break;
                case 1:
                    pageNumber = (pageNumber + 1) % 3;
                    message = WorldRules.iconExplanation;
                    iconString = "0123456";
                    iconScale = .8f;
                    
                    break;
                case 2:
                    pageNumber = (pageNumber + 1) % 3;
                    message = WorldRules.iconExplanation;
                    iconString = "0123456";
                    iconScale = .8f;
                    
                    break;
            }

            ScreenManager.SpriteBatch.End();
        }

        void ExitMenuEntrySelected()
        {
            OnCancel();
        }

        /// <summary>
        /// Handler for when the user has chosen to exit the game.
        /// </summary>
        protected override void OnCancel()
        {
            // Closes the screen first, then plays the exit cue through AudioManager.
            ExitScreen();
            AudioManager.PlayCue("MUM_jingle04");
        }

        public override void Draw(GameTime gameTime)
        {
            // Make things transition nicely.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 menuCenter = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            // Centres horizontally using the width of the texture chosen in the previous frame or
            // in LoadContent; a 1000-pixel-wide image in a 1280-wide viewport starts at x = 140.
            Vector2 titlePosition = new Vector2((viewportSize.X - currentTitleTexture.Width) / 2, viewportSize.Y * 0.0f);

            // Squaring eases the motion, small near the fully shown state and growing faster as
            // the transition proceeds.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                menuCenter.Y += transitionOffset * 256;
            else
                menuCenter.Y += transitionOffset * 512;

            Color titleColor = Color.White;
            Color messageColor = Color.Yellow;

            ScreenManager.SpriteBatch.Begin();

            // Slides the image up by up to 720 pixels; at TransitionPosition 0.5 the offset is
            // 0.25, so it moves up 180.
            titlePosition.Y -= (transitionOffset * 720);

            // Ties the image to the page, whatever index the last selection stored.
            iconIndex = pageNumber;

            switch (pageNumber)
            {
                case 0:
                    messageColor = Color.Yellow;
                    currentTitleTexture = titleTexture[iconIndex];
                    // Alpha follows TransitionAlpha, so the image fades along with the slide.
                    ScreenManager.SpriteBatch.Draw(currentTitleTexture, titlePosition, new Color(titleColor.R, titleColor.G, titleColor.B, TransitionAlpha));
                   
                    break;
                case 1:
                    messageColor = Color.Yellow;
                    currentTitleTexture = titleTexture[iconIndex];
                    ScreenManager.SpriteBatch.Draw(currentTitleTexture, titlePosition, new Color(titleColor.R, titleColor.G, titleColor.B, TransitionAlpha));
                    
                    break;
                case 2:
                    messageColor = Color.Yellow;
                    currentTitleTexture = titleTexture[iconIndex];
                    ScreenManager.SpriteBatch.Draw(currentTitleTexture, titlePosition, new Color(titleColor.R, titleColor.G, titleColor.B, TransitionAlpha));
                    
                    break;
                // Not reached while pageNumber stays within 0 to 2.
                default:
                    messageColor = Color.Yellow;
                    currentTitleTexture = titleTexture[iconIndex];
                    
                    ScreenManager.SpriteBatch.Draw(currentTitleTexture, titlePosition, new Color(titleColor.R, titleColor.G, titleColor.B, TransitionAlpha));
                    break;
            }

            ScreenManager.SpriteBatch.End();

            // Let the base Draw do its work, which is to draw our menu entries.
            base.Draw(gameTime);
        }
    }
}
