/*
 * Modal confirmation popup. It sets IsPopup, darkens whatever is drawn beneath, and shows a
 * message above two prompt lines that default to "A  OK" and "B  No Way" or are passed in.
 * HandleInput raises Accepted on any menu select or Cancelled on any menu cancel and then exits
 * the popup, so handlers must be attached before the first input frame. The box is sized from the
 * measured message and accept prompt, and its colours and alpha grow with TransitionAlpha.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    public class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        /// <summary>
        /// Prompt lines. Draw also renders each one's first character as a separate glyph, so
        /// prompt texts start with their button letter.
        /// </summary>
        string userTextA;
        string userTextB;
        const string usageTextA = "A  OK";
        const string usageTextB = "B  No Way";
        const string ButtonTextA = "A";
        const string ButtonTextB = "B";
        const string ButtonTextX = "X";
        const string ButtonTextY = "Y";

        SpriteFont smallFont;

        /// <summary>
        /// Event raised when the user selects ok.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;


        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;
        #endregion
        #region Initialization

        bool pauseMenu = false;

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            this.message = message;
            IsPopup = true;
            // Default prompts; the longer constructors run this one first and then replace them.
            userTextA = usageTextA;
            userTextB = usageTextB;

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);
        }

        public MessageBoxScreen(string message, bool pauseMenu, string acceptText, string rejectText)
            : this(message)
        {
            this.pauseMenu = pauseMenu;
            userTextA = acceptText;
            userTextB = rejectText;
        }

        public MessageBoxScreen(string message, bool pauseMenu)
            : this(message)
        {
            this.pauseMenu = pauseMenu;
            userTextA = usageTextA;
            userTextB = usageTextB;
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Select is checked first, so a frame with both a select and a cancel only accepts.
            // Handlers run before ExitScreen starts the transition off.
            if (input.MenuSelect)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }
        }
        #endregion
        #region Update and Draw
        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.Font.MeasureString(message);
            // Centred as on the loading screen: a 1280x720 viewport with a 400x50 message gives
            // (440, 335).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Vector2 acceptTextSize = smallFont.MeasureString(userTextA);
            Vector2 acceptTextPosition = (viewportSize - acceptTextSize) / 2;
            // The accept prompt keeps its own centred X but is placed 1.5 message lines below the
            // top of the message.
            acceptTextPosition.Y = textPosition.Y + ScreenManager.Font.LineSpacing * 1.5f;

            Color FadeRed = Color.OrangeRed;
            // Each channel is scaled by TransitionAlpha/255 along with the alpha. This is the
            // premultiplied form that XNA's default sprite blending expects, so the text fades
            // toward transparent instead of brightening.
            Color fadedRed = new Color(FadeRed.R * TransitionAlpha / 255, FadeRed.G * TransitionAlpha / 255, FadeRed.B * TransitionAlpha / 255, TransitionAlpha);
            // The box starts at the leftmost of the two texts, is 15% wider than the wider one,
            // and is tall enough for 2.9 message lines plus the prompt height.
            Rectangle backgroundRectangle = new Rectangle((int)Math.Min(acceptTextPosition.X, textPosition.X), (int)textPosition.Y,
                                                            (int)(Math.Max(acceptTextSize.X, textSize.X) * 1.15f),
                                                            (int)(ScreenManager.Font.LineSpacing * 2.9f + acceptTextSize.Y));

            // Scale the window by a margin
            int xMargin = (int)(0.1f * backgroundRectangle.Width);
            int yMargin = (int)(0.1f * backgroundRectangle.Height);

            // A 10% margin is taken off X and Y, then 20% is added to width and height, keeping
            // the centre. A 400x150 box becomes 480x180, moved by (-40, -15).
            backgroundRectangle.X -= xMargin;
            backgroundRectangle.Y -= yMargin;
            backgroundRectangle.Width += (int)(0.2f * backgroundRectangle.Width);
            backgroundRectangle.Height += (int)(0.2f * backgroundRectangle.Height);

            // The outline is one pixel larger on every side and drawn first, so only its border
            // shows once the background covers it.
            Rectangle outline = new Rectangle(backgroundRectangle.X - 1, backgroundRectangle.Y - 1, backgroundRectangle.Width + 2, backgroundRectangle.Height + 2);
            ScreenManager.DrawRectangle(outline, new Color(128 * TransitionAlpha / 255, 128 * TransitionAlpha / 255, 128 * TransitionAlpha / 255, 192 * TransitionAlpha / 255));

            //Draw black background Transparent 
            ScreenManager.DrawRectangle(backgroundRectangle, new Color(0 * TransitionAlpha / 255, 0 * TransitionAlpha / 255, 0 * TransitionAlpha / 255, 232 * TransitionAlpha / 255));

            // Fade the text to alpha.
            ScreenManager.SpriteBatch.Begin();
            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)textPosition.X, (int)textPosition.Y, message, fadedRed, 0, 1.2f, 1.2f, 1, 1, false, false, 0);

            // Prompts reuse the orange-red at two thirds strength.
            fadedRed = new Color((int)(FadeRed.R / 1.5f * TransitionAlpha / 255), (int)(FadeRed.G / 1.5f * TransitionAlpha / 255), (int)(FadeRed.B / 1.5f * TransitionAlpha / 255), TransitionAlpha);
            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)acceptTextPosition.X, (int)acceptTextPosition.Y, userTextA, fadedRed, 0, .7f, 1.2f, 1, 1, false, false, 0);
            // The button glyph is drawn 4 pixels above the prompt text, at the prompt's left edge.
            acceptTextPosition.Y += -4;
            // With an empty prompt, this check skips the glyph instead of indexing past the end.
            if (userTextA.Length > 0)
                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.grade_Tiles, (int)acceptTextPosition.X, (int)acceptTextPosition.Y, userTextA[0].ToString(), Color.White, -50, 0.55f, 5, 2, false, false, 2);

            // The 4-pixel lift is kept, so the second prompt sits LineSpacing + 11 pixels below
            // the first.
            acceptTextPosition.Y += ScreenManager.Font.LineSpacing + 15;

            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)acceptTextPosition.X, (int)acceptTextPosition.Y, userTextB, fadedRed, 0, .7f, 1.2f, 1, 1, false, false, 0);

            acceptTextPosition.Y += -4;
            if (userTextB.Length > 0)
                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.grade_Tiles, (int)acceptTextPosition.X, (int)acceptTextPosition.Y, userTextB[0].ToString(), Color.White, -50, 0.55f, 5, 2, false, false, 2);
            ScreenManager.SpriteBatch.End();
        }
        #endregion
    }
}
