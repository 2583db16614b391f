/*
 * The game: a 1280x720 window over the screens that ScreenManager keeps. It sets up the audio, the
 * storage device manager and the bloom component, then starts on the splash screen over the main
 * menu and the background.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    public class JalsaDexGame : Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public static StorageDeviceManager deviceManager;
        public static BloomComponent bloom;

        #endregion

        #region Initialization

        public JalsaDexGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // WorldRules fetches its cues when it is first touched, so the audio comes first.
            AudioManager.Initialize(this, "Content/Audio/MahjongMoves.xgs", "Content/Audio/Wave Bank.xwb", "Content/Audio/Sound Bank.xsb");

            // Layouts are numbered in the order of their file names.
            Array.Sort(WorldRules.LayoutPaths);

            deviceManager = new StorageDeviceManager();

            bloom = new BloomComponent(this);
            Components.Add(bloom);

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // The main menu waits under the splash screen until the splash and the storage screen
            // it opens have gone.
            screenManager.AddScreen(new BackgroundScreen());
            screenManager.AddScreen(new MainMenuScreen());
            screenManager.AddScreen(new SplashMenuScreen());
        }

        #endregion

        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        #endregion
    }
}
