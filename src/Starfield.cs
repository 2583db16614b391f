/*
 * A field of stars in three depth layers, drawn around a moving position with parallax: the
 * nearer a layer, the further it moves, and every layer wraps around the 1280 x 720 screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    /// <summary>
    /// Places 240 stars once at random and redraws those same stars every frame, shifting each one
    /// by the position times its layer's depth and wrapping it back onto the screen. LoadContent
    /// must run before Draw, since Draw uses the sprite batch and texture that it creates.
    /// UnloadContent, which Dispose also calls, lets them go again. Draw opens and ends its own
    /// additive batch.
    /// </summary>
    public class Starfield : IDisposable
    {
        #region Fields

        const int StarsPerLayer = 80;
        const int ScreenWidth = 1280;
        const int ScreenHeight = 720;

        /// <summary>
        /// How far each layer moves for one unit of position, farthest first.
        /// </summary>
        static readonly float[] layerDepths = { 0.05f, 0.12f, 0.25f };
        static readonly Color[] layerColors = { new Color(90, 90, 110), new Color(160, 160, 190), Color.White };

        Vector2 position;
        /// <summary>
        /// Layer k owns slots k * StarsPerLayer up to (k + 1) * StarsPerLayer - 1. The depth and
        /// colour arrays therefore need one entry for each of the three layers.
        /// </summary>
        Vector2[] stars = new Vector2[StarsPerLayer * 3];

        GraphicsDevice graphicsDevice;
        ContentManager content;
        SpriteBatch spriteBatch;
        Texture2D starTexture;

        #endregion

        #region Initialization

        public Starfield(Vector2 position, GraphicsDevice graphicsDevice, ContentManager content)
        {
            this.position = position;
            this.graphicsDevice = graphicsDevice;
            this.content = content;

            for (int i = 0; i < stars.Length; i++)
                stars[i] = new Vector2(RandomMath.Random.Next(ScreenWidth), RandomMath.Random.Next(ScreenHeight));
        }

        public void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            starTexture = content.Load<Texture2D>("Textures/star");
        }

        public void UnloadContent()
        {
            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
                // Nulling lets UnloadContent run twice, for example through Dispose after an
                // unload, without disposing the batch again.
                spriteBatch = null;
            }
            starTexture = null;
        }

        #endregion

        #region Draw

        public void Draw(Vector2 position)
        {
            this.position = position;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            for (int i = 0; i < stars.Length; i++)
            {
                int layer = i / StarsPerLayer;
                Vector2 star = stars[i] - this.position * layerDepths[layer];
                // Adding the width back before the second modulo keeps negative offsets on screen:
                // -100 % 1280 is -100, plus 1280 gives 1180.
                star.X = ((star.X % ScreenWidth) + ScreenWidth) % ScreenWidth;
                star.Y = ((star.Y % ScreenHeight) + ScreenHeight) % ScreenHeight;

                // Nearer layers are drawn larger: scale 0.5, 1.0 and 1.5 for layers 0, 1 and 2.
                spriteBatch.Draw(starTexture, star, null, layerColors[layer], 0, Vector2.Zero, 0.5f + layer * 0.5f, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            UnloadContent();
        }

        #endregion
    }
}
