/*
 * Shows a popup that plays a named video in a frame over a dimmed options background, with a
 * status message below it and button prompts to its right. LoadContent loads the textures and the
 * video and creates the player. Draw starts playback, chooses the message and renders everything.
 * HandleInput either opens the marketplace in trial mode or closes the screen. HandleInput sets
 * and times out showError and frameCounter, and Draw reads them to choose the message; IsExiting,
 * set on cancel, keeps Draw from restarting the video.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
#endregion


namespace MahjongMoves
{

    /**
     @class PurchaseScreenvideoMessageBox
     @brief little info message screen

    */
    class PurchaseScreenvideoMessageBox : GameScreen
    {
        #region Fields

        string message;
        string filename;


        Texture2D gradientTexture;
        Texture2D AOKTexture;
        Texture2D BGTexture;
        Texture2D xPurchaseTexture;
        Texture2D bBackTexture;
        Texture2D FrameTexture;

        /// <summary>
        /// Counts HandleInput calls while showError is set. Draw shows the no-rights text while the
        /// count is below 250 and the hint from 250 to 500; on the 501st call HandleInput resets it
        /// to 0 and clears showError.
        /// </summary>
        int frameCounter = 0;

        bool showError = false;

        // Video content and state.
        Video video;
        VideoPlayer vidPlayer;
        Texture2D videoTexture;

        bool IsExiting;
        bool IsLooping;
        /// <summary>
        /// Lets a non-looping video start only once, so it stays stopped after it ends instead of
        /// replaying.
        /// </summary>
        bool HasStartedPlaying;

        #endregion

        // Constructors

        public PurchaseScreenvideoMessageBox(string message, string filename, bool loopingOn)
            : this(message, filename, true, loopingOn)
        {
        }


        /**
 * @brief Constructor -- the screen variant that shows the message with or without
 * the button usage text
 *
 * @param message The message intended for the user
 * @param filename The name of the video to play in the popup.
 * @param includeUsageText Whether the button usage text is appended to the message
 * @param loopingOn Looping is either on or off
 * @return none
 */
        public PurchaseScreenvideoMessageBox(string message, string filename, bool includeUsageText, bool loopingOn)
        {
            IsExiting = false;

            IsLooping = loopingOn;
            HasStartedPlaying = false;

            // Draw reassigns message on every frame from the trial state and showError, so the
            // text built here is replaced on the first draw.
            if (includeUsageText)
                this.message = message + "\n" + "A button - YES" + "\n"
                               + "B button, - NO";
            else
                this.message = message;
            this.filename = filename;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(3.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }



        #region Initialization
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            BGTexture = content.Load<Texture2D>("Textures/Screens/OptionsScreen");
            gradientTexture = content.Load<Texture2D>("gradient");
            AOKTexture = content.Load<Texture2D>("AOKBNOWAY");
            xPurchaseTexture = content.Load<Texture2D>("XPurchase");
            bBackTexture = content.Load<Texture2D>("BEXIT");

            FrameTexture = content.Load<Texture2D>("Textures/Screens/VideoFrame");
            video = content.Load<Video>("Videos/" + filename);
            // The player is created here, so HandleInput and Draw need LoadContent to have run
            // before they use vidPlayer.
            vidPlayer = new VideoPlayer();
        }
        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {

            if (showError)
            {
                frameCounter++;
                if (frameCounter > 500)
                {
                    frameCounter = 0;
                    showError = false;
                }
            }

            // The purchase branch runs only in trial mode; otherwise a purchase press falls
            // through to the cancel check.
            if (input.IsMenuPurchase(WorldRules.controllingPlayer) &&
                Guide.IsTrialMode)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[WorldRules.controllingPlayer];

                // The gamer must exist, be signed in to Live, be allowed to buy content, and the
                // Guide must not already be open; failing any of these starts the error message
                // cycle.
                bool Valid = gamer != null && gamer.IsSignedInToLive &&
                gamer.Privileges.AllowPurchaseContent &&
                !Guide.IsVisible;

                if (Valid)
                {
                    Guide.ShowMarketplace(WorldRules.controllingPlayer);
                }
                else
                {
                    showError = true;
                }
            }
            else if (input.IsMenuCancel(WorldRules.controllingPlayer))
            {
                // IsExiting is set before stopping the player so that Draw does not see a stopped
                // player and call Play again.
                IsExiting = true;
                vidPlayer.Stop();
                if (vidPlayer.State == MediaState.Stopped)
                {
                    ExitScreen();
                }

                OnCancel();
            }
        }


        protected void OnCancel()
        {
            ExitScreen();
            AudioManager.PlayCue("MUM_jingle04");
        }

        #endregion

        #region Draw


        public override void Draw(GameTime gameTime)
        {
            // Each channel works out to TransitionAlpha itself, so the whole screen fades as a
            // grey that scales with the transition.
            Color colors = new Color(255 * TransitionAlpha / 255, 255 * TransitionAlpha / 255,
                    255 * TransitionAlpha / 255, TransitionAlpha);

            if (vidPlayer.State == MediaState.Stopped && !IsExiting)
            {
                vidPlayer.IsLooped = IsLooping;

                // A looping video is replayed whenever the player reports Stopped. A non-looping
                // one is played only while HasStartedPlaying is false.
                if (IsLooping)
                {
                    vidPlayer.Play(video);
                    HasStartedPlaying = true;
                }

                if (!HasStartedPlaying)
                {
                    vidPlayer.Play(video);
                    HasStartedPlaying = true;
                }
            }
            if (Guide.IsTrialMode)
            {
                if (showError)
                {
                    if (frameCounter < 250)
                        message = "Sorry ... this player has no purchase rights for XBOX Marketplace";
                    else
                        message = "HINT - Use ANY controller at the main menu to reselect this screen";
                }
                else
                    message = "Support Indie Game Development";
            }
            else
            {
                message = "Thanks For Your Support!";
            }


            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // With a full TransitionAlpha of 255, the back buffer is darkened with alpha 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            // The texture is refreshed only while playing, so once a video has stopped the last
            // fetched frame stays on screen.
            if (vidPlayer.State != MediaState.Stopped)
            {
                videoTexture = vidPlayer.GetTexture();
            }

            Rectangle r = new Rectangle(320, 50, 640, 480);


            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize = ScreenManager.BBFont.MeasureString(message.ToString());
            // The message is centred horizontally but pinned at Y 530, below the video. For
            // example, 400x40 text on a 1280-wide viewport gets X 440.
            Vector2 textPosition = (viewportSize - textSize) / 2;
            textPosition.Y = 530f;

            // The backing gradient is padded 32 pixels left and right and 16 above and below. With
            // the 400x40 example this gives a rectangle at (408, 514) sized 464x72.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                                          (int)textPosition.Y - 16,
                                                                          (int)textSize.X + 64,
                                                                          (int)textSize.Y + 32);



            spriteBatch.Begin();

            spriteBatch.Draw(BGTexture, Vector2.Zero, Color.DarkGray);

            if (videoTexture != null)
                spriteBatch.Draw(videoTexture, r, colors * 0.9f);
            // The frame is drawn 30 pixels left of and 15 above the 640x480 video rectangle, so it
            // surrounds the video.
            spriteBatch.Draw(FrameTexture, new Vector2(r.X - 30, r.Y - 15), colors);
            spriteBatch.Draw(gradientTexture, backgroundRectangle, colors);

            // In trial mode the purchase prompt takes the top slot and the back prompt moves down
            // to Y 130. Otherwise only the back prompt is drawn, at Y 50.
            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(xPurchaseTexture, new Vector2(980, 50), colors);
                spriteBatch.Draw(bBackTexture, new Vector2(980, 130), colors);
            }
            else
                spriteBatch.Draw(bBackTexture, new Vector2(980, 50), colors);

            Font.DrawSFScaled(this.ScreenManager.SpriteBatch, this.ScreenManager.BBFont, (int)textPosition.X, (int)textPosition.Y, message, colors,
                                    0, 1f, 1f, 1, 1, false, true, 0);    

            spriteBatch.End();
        }

        #endregion
    }
}
