/*
 * Shows a two-page help screen whose menu, title art and explanation text follow the page being
 * viewed. The constructor fills a first entry list, but Update rebuilds MenuEntries every frame
 * from pageNumber. Page 0 offers one entry that advances, and page 1 offers five topics plus a
 * return entry. OnSelectEntry changes pageNumber, message, iconString and iconScale, while Update
 * resets page 0's text each frame. Draw fades and slides the title with the transition; on page 1,
 * once the screen is fully on, it also draws the chosen topic's text and a tile illustration
 * picked by iconString.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.IO.IsolatedStorage;

namespace MahjongMoves
{
    class HowToPlayMenuScreen : MenuScreen
    {
        /// <summary>
        /// Title art drawn this frame. LoadContent, Update, OnSelectEntry and Draw all reassign it
        /// from titleTexture, so whichever runs last before drawing decides what appears.
        /// </summary>
        private Texture2D currentTitleTexture;

        private SpriteFont BBFont;
        private Texture2D tagLineTexture;
        /// <summary>
        /// LoadContent fills slots 0 to 6, each with the same header texture.
        /// </summary>
        private Texture2D[] titleTexture = new Texture2D[12];
        /// <summary>
        /// 0 is the intro page and 1 the topic page; OnSelectEntry moves between them.
        /// </summary>
        private int pageNumber = 0;
        /// <summary>
        /// Index into titleTexture. OnSelectEntry sets it to the chosen entry, but Draw overwrites
        /// it with pageNumber every frame before drawing.
        /// </summary>
        private int iconIndex = 0;
        private string message = WorldRules.iconExplanation;
        /// <summary>
        /// A single digit, set when a topic is chosen on page 1, selects which illustration Draw
        /// renders; any other length, like this seven-character default, draws none.
        /// </summary>
        private string iconString = "0123456";
        /// <summary>
        /// Scale passed to the tile-font illustrations: 0.8 after leaving page 0, 0.5 after picking
        /// a topic.
        /// </summary>
        private float iconScale = 1.0f;
        /// <summary>
        /// These entries are replaced on the next Update, which clears and rebuilds the list from
        /// pageNumber.
        /// </summary>
        public HowToPlayMenuScreen()
        {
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
            titleTexture[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[3] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[4] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[5] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            titleTexture[6] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/gameplay_title");
            currentTitleTexture = titleTexture[iconIndex];

            // Loaded through ScreenManager.Content rather than the game's content manager, and
            // used for page 1's wrapped text.
            BBFont = ScreenManager.Content.Load<SpriteFont>("Fonts/KootenaySmallFont");

            base.LoadContent();
        }



        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Only while uncovered does this screen set the shared background to the options art,
            // so a screen stacked above it keeps its own background.
            if (coveredByOtherScreen == false)
                BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.options;

            // The base update runs before the rebuild below, so the rebuilt list reflects
            // pageNumber as it stands after that call.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Moves the menu 280 units left of its default position, leaving room on the right for
            // the explanation text drawn at x 560.
            menuXOffset = -280;

            // Clearing and re-adding every frame keeps the list matched to the page. Entry order
            // here must match the indices OnSelectEntry switches on; for example, "Start Page"
            // must stay at index 5.
            switch (pageNumber) 
            {
                case 0: 
                    MenuEntries.Clear();
                    MenuEntries.Add("Next Page");
                    currentTitleTexture = titleTexture[iconIndex];
                    // Page 0 text is reset every frame, so returning from page 1 always shows the
                    // gameplay explanation again.
                    message = WorldRules.gameplayExplanation;
                    break;
                // Page 1 leaves message alone, so the topic text chosen in OnSelectEntry persists
                // between frames.
                case 1: 
                    MenuEntries.Clear();
                    MenuEntries.Add("Free Tiles");
                    MenuEntries.Add("Show Free");
                    MenuEntries.Add("Hint Mode");
                    MenuEntries.Add("Special Tiles");
                    MenuEntries.Add("Editor");
                    MenuEntries.Add("Start Page");
                    currentTitleTexture = titleTexture[iconIndex];
                    break;

            }

        }

        protected override void OnSelectEntry(int entryIndex)
        {
            ScreenManager.SpriteBatch.Begin();
            // Reset on every selection, so advancing from page 0 or choosing "Start Page" clears
            // any topic illustration.
            iconString = "0123456";
            iconIndex = entryIndex;
            switch (pageNumber )
                {
                case 0:
                    // From page 0, (0 + 1) % 3 gives 1, so the single entry opens the topic page
                    // with the general icon text.
                    pageNumber = (pageNumber + 1) % 3;
                    message = WorldRules.iconExplanation;
                    iconString = "0123456";
                    iconScale = 0.8f;
                    break;
                case 1: 
                    message = WorldRules.iconExplanation;
                    switch (entryIndex )
                    {
                        // Index 5 is "Start Page": (1 + 1) % 2 gives 0, which returns to the intro
                        // page.
                        case 5: 
                            pageNumber = (pageNumber + 1) % 2;
                            iconIndex = pageNumber;
                            break;
                        // Entries 0 to 4 each pick a topic. The text comes from iconDescription at
                        // the same index and iconString becomes that digit; for example, "Special
                        // Tiles" at index 3 yields "3" and the seasons-and-flowers illustration in
                        // Draw.
                        default: 
                            message = WorldRules.iconDescription[entryIndex];
                            iconString = entryIndex.ToString ();
                            iconScale = 0.5f;
                            currentTitleTexture = titleTexture[iconIndex];
                            break;
                    }

                    break;
            }

            ScreenManager.SpriteBatch.End();
        }

        void ExitMenuEntrySelected()
        {
            // Routes to the same exit path as the back action.
            OnCancel();
        }

        protected override void OnCancel()
        {
            ExitScreen();
            AudioManager.PlayCue ("MUM_jingle04" );
        }


        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // titlePosition is pushed downward by the squared transition position: at most 256
            // units while transitioning on, and 512 otherwise.
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.120f);
            // Centres the title horizontally; on a 1280-wide viewport, a 600-wide texture starts
            // at x 340.
            Vector2 titleLocxy = new Vector2((viewportSize.X - currentTitleTexture.Width) / 2, viewportSize.Y * 0.115f);
            // Squaring eases the motion. At TransitionPosition 0.5 the offset is 0.25 of its
            // maximum, for example 64 of 256.
            float TPSquared = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += TPSquared * 256;
            else
                titlePosition.Y += TPSquared * 512;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color color = Color.White;
            Color textColor = Color.Yellow;

            spriteBatch.Begin();
            // The title slides up by the same eased amount and reaches its resting place when
            // TransitionPosition is 0.
            titleLocxy.Y -= TPSquared * 256;
            // Overrides any iconIndex set by OnSelectEntry, so the title follows the page unless
            // the iconString branch below changes it.
            iconIndex = pageNumber;
            switch (pageNumber)
            {
                case 0:
                    textColor = Color.Yellow;
                    currentTitleTexture = titleTexture[iconIndex];
                    spriteBatch.Draw(currentTitleTexture, titleLocxy, new Color(color.R, color.G, color.B, (int)TransitionAlpha));

                    // Each colour channel is scaled by TransitionAlpha / 255 so the text fades
                    // with the screen; at alpha 128, yellow's red of 255 becomes 128.
                    Font.DrawSFWrapped(ScreenManager.SpriteBatch, SFName.BBTinyFont, 560, 500, 280, message, new Color(textColor.R * TransitionAlpha / 255, textColor.G * TransitionAlpha / 255, textColor.B * TransitionAlpha / 255, TransitionAlpha), 0, 1.3f, 1.1f, 1, 1, false, false);
                   
                    break;
                case 1: 
                    textColor = Color.Yellow;
                    spriteBatch.Draw(currentTitleTexture, titleLocxy, new Color(color.R, color.G, color.B, (int)TransitionAlpha));

                    // Text and illustrations appear only after the transition has fully finished;
                    // while the screen is sliding, page 1 shows just the title.
                    if (TransitionPosition == 0)
                    {
                        Font.DrawSFWrapped(ScreenManager.SpriteBatch, BBFont, 560, 500, 350, message, new Color(textColor.R * TransitionAlpha / 255, textColor.G * TransitionAlpha / 255, textColor.B * TransitionAlpha / 255, TransitionAlpha), 0, 1.0f, 1.0f, 1, 1, false, false);
                    

                        int explanationOffsetY = 195;
                        iconIndex = pageNumber;

                        // Only a one-digit iconString, set by choosing a topic, draws an
                        // illustration.
                        if (iconString.Length == 1)
                        {
                            // Each branch draws glyph rows in the current tile-set font at the
                            // same point; the colours and flag arguments differ between topics.
                            if (iconString == "0")
                            {
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", " SGHTSKHG "), Color.White, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", "K        T"), Color.White, 0, iconScale, 4, 2, false, true, 1);
                            }


                            // Same glyph rows as topic 0, but the first row is drawn in dark grey.
                            if (iconString == "1")
                            {
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", " SGHTSKHG "), Color.DarkGray, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", "K        T"), Color.White, 0, iconScale, 4, 2, false, false, 1);
                            }

                            if (iconString == "2")
                            {
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", " GHT  HGT"), Color.White, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", "A    A   "), Color.White, 0, iconScale, 4, 2, true, false, 1);
                            }

                            if (iconString == "3")
                            {
                                // The two tile strings are drawn side by side at x 600 and x 900.
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 600, explanationOffsetY, String.Format("{0:###,##0}", WorldRules.seasonsTileString), Color.White, 0, iconScale, 4, 2, true, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 900, explanationOffsetY, String.Format("{0:###,##0}", WorldRules.flowersTileString), Color.White, 0, iconScale, 4, 2, true, false, 1);
                            }

                            if (iconString == "4")
                            {
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", " rrrrrrr "), Color.White, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY + 74, String.Format("{0:###,##0}", " rrrrrrr "), Color.White, 0, iconScale, 4, 2, false, false, 1);

                                // The half-transparent black copy sits 4 units right of and below
                                // the white one (782, +41 against 778, +37), giving a drop shadow.
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 782, explanationOffsetY + 41, String.Format("{0:###,##0}", " rr  rr  "), Color.Black * 0.5f, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 778, explanationOffsetY + 37, String.Format("{0:###,##0}", " rr  rr  "), Color.White, 0, iconScale, 4, 2, false, false, 1);
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], 750, explanationOffsetY, String.Format("{0:###,##0}", "r        "), Color.White, 0, iconScale, 4, 2, true, false, 1);
                                // A glyph from the mouse-pointer font is drawn over the tiles,
                                // offset 10 units right and down.
                                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.MousePointers, 760, explanationOffsetY + 10, String.Format("{0:###,##0}", "r        "), Color.White, 0, iconScale, 4, 2, false, false, 1);
                            }
                            // Digits 5 and 6 choose title slots 8 and 9 instead of the page index.
                            if (iconString == "5")
                                iconIndex = 8;
                            if (iconString == "6")
                                iconIndex = 9;
                            currentTitleTexture = titleTexture[iconIndex];
                            int iconDeltaValue = 0;
                            Color iconDrawColor = Color.White;
                            // The sign of iconHangmanValue picks the colour, and its magnitude is
                            // kept: -3 gives OrangeRed and 3, while 3 gives Lime and 3.
                            if (WorldRules.iconHangmanValue[iconIndex] < 0)
                            {
                                iconDrawColor = Color.OrangeRed;
                                iconDeltaValue =  WorldRules.iconHangmanValue[iconIndex]*-1;
                            }
                            else
                            {
                                iconDrawColor = Color.Lime;
                                iconDeltaValue =  WorldRules.iconHangmanValue[iconIndex];
                            }
                        }


                    }
                    break;

            }
            spriteBatch.End();
            // Base drawing runs after this batch has closed, so whatever it renders lands on top
            // of the title and text.
            base.Draw(gameTime);
         
        }
    }
}
