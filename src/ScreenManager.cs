/*
 * Keeps the ordered list of game screens, loads the shared fonts and blank texture they draw with,
 * and each frame updates and draws them. Update walks a copy of the list from top to bottom, so
 * screens may add or remove others while it runs. The first screen found transitioning on or
 * active takes the input. The first non-popup among those marks every screen beneath it as
 * covered. Draw then paints all non-hidden screens bottom to top, so later-added screens appear on
 * top. AddScreen and RemoveScreen load and unload a screen's content only once a graphics device
 * exists; before that, LoadContent loads every screen already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MahjongMoves
{
    public class ScreenManager : DrawableGameComponent
    {
        public SignedInGamer invited = null;

        /// <summary>
        /// Fetched once in the constructor; AddScreen and RemoveScreen also check its
        /// GraphicsDevice to decide whether a screen's content can be loaded or unloaded yet.
        /// </summary>
        IGraphicsDeviceService graphicsDeviceService;
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont font;
        SpriteFont BBLrgfont;
        SpriteFont BBfont;
        /// <summary>
        /// Stretched and tinted to fill any rectangle, for DrawRectangle and FadeBackBufferToBlack.
        /// </summary>
        Texture2D blankTexture;

        bool traceEnabled;

        /// <summary>
        /// Stays an empty rectangle until LoadContent computes it from the viewport.
        /// </summary>
        Rectangle titleSafeArea;

        public Game Game
        {
            get { return base.Game; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return base.GraphicsDevice; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        public SpriteFont BBLrgFont
        {
            get { return BBLrgfont; }
        }

        public SpriteFont BBFont
        {
            get { return BBfont; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public Rectangle TitleSafeArea
        {
            get { return titleSafeArea; }
        }

        /// <summary>
        /// Master list whose index order is the draw order, bottom to top; the two lists below are
        /// scratch copies cleared and refilled every frame instead of being reallocated.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        List<GameScreen> screensToDraw = new List<GameScreen>();

        InputState input = new InputState();


        public ScreenManager(Game game)
            : base(game)
        {
            // A separate content manager rooted at "Content", distinct from Game.Content;
            // everything loaded through it is released together in UnloadContent.
            content = new ContentManager(game.Services, "Content");
            graphicsDeviceService =
    (IGraphicsDeviceService)game.Services.GetService(
        typeof(IGraphicsDeviceService));
            // The game must register a graphics device service, usually by creating its
            // GraphicsDeviceManager, before constructing this component.
            if (graphicsDeviceService == null)
                throw new InvalidOperationException("No graphics device service.");

            invited = null;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            MahjongMoves.Font.LoadContent(content);

            //load fonts
            font = content.Load<SpriteFont>("Fonts/MenuFont");
            BBLrgfont = content.Load<SpriteFont>("Fonts/MirLargeFont");
            BBfont = content.Load<SpriteFont>("Fonts/MirLargeFont2");
            blankTexture = content.Load<Texture2D>("Textures/blank");

            // Screens added before the device existed skipped LoadContent in AddScreen, so they
            // get it here.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }

            // Insets 5% on each side and keeps the inner 90%; a 1280x720 viewport at 0,0 gives
            // (64, 36, 1152, 648).
            titleSafeArea = new Rectangle(
                                (int)System.Math.Floor(GraphicsDevice.Viewport.X + GraphicsDevice.Viewport.Width * 0.05f),
                                (int)System.Math.Floor(GraphicsDevice.Viewport.Y + GraphicsDevice.Viewport.Height * 0.05f),
                                (int)System.Math.Floor(GraphicsDevice.Viewport.Width * 0.9f),
                                (int)System.Math.Floor(GraphicsDevice.Viewport.Height * 0.9f));
        }

        protected override void UnloadContent()
        {
            // Releases every asset loaded through this manager's content, including what screens
            // loaded via ScreenManager.Content, before each screen's own UnloadContent runs.
            content.Unload();
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            //Read input for this update from the gamepad
            input.Update();

            //Make a copy of the master screen list.  Updating screens
            //can remove or add screens, changing the source collection,
            //which would mess up iteration.

            screensToUpdate.Clear();
            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // Starts true while the game window is inactive, so no screen handles input in that
            // frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            //Update the screens in back to front order.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the source collection.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Taking from the end of the copy visits the topmost screen first.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Screens transitioning off or hidden neither take input nor cover the screens
                // beneath them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        // Only one screen per frame receives the shared InputState.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();

        }

        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }

        public override void Draw(GameTime gameTime)
        {
            // Copied so that a screen's Draw can add or remove screens without breaking this
            // enumeration.
            screensToDraw.Clear();
            
            foreach (GameScreen screen in screens)
            {
                screensToDraw.Add(screen);
            }

            foreach (GameScreen screen
                            in screensToDraw)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        /// <summary>
        /// Opens and closes its own sprite batch, so it must not be called between another Begin
        /// and End on the same SpriteBatch; XNA rejects a nested Begin.
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, rectangle, color);
            SpriteBatch.End();
        }

        public void AddScreen(GameScreen screen)
        {
            // Set before LoadContent because screens load through ScreenManager.Content.
            screen.ScreenManager = this;

            // Without a device yet, loading waits for this manager's LoadContent.
            if (graphicsDeviceService != null && graphicsDeviceService.GraphicsDevice != null)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (graphicsDeviceService != null && graphicsDeviceService.GraphicsDevice != null)
            {
                screen.UnloadContent();
            }
            
            screens.Remove(screen);
            // Also dropped from the pending copy, so a screen removed during Update is not updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers can add or remove screens while iterating over it.
            return screens.ToArray();
        }

        /// <summary>
        /// Expects alpha 0 to 255: 0 leaves the frame untouched, 255 paints it fully black and 128
        /// darkens it by about half.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();
            
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, alpha));

            spriteBatch.End();
        }
    }
}
