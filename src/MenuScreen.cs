/*
 * Base for vertical text menus. HandleInput moves a wrapping selection through MenuEntries with up
 * and down. Left/right and shoulder presses go to OnDecrementEntry and OnIncrementEntry, and
 * select or cancel go to the abstract handlers that subclasses supply. Draw stacks the entries
 * down the centre of a fixed 1280x720 layout, slides them with the screen transition and pulses
 * the selected one. It also records each entry's Y in menuitemYPos for other code to read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    public abstract class MenuScreen : GameScreen
    {
        #region Fields
        Texture2D cursorTexture;

        /// <summary>
        /// Subclasses fill this list, and its order fixes the indexes passed to the On handlers.
        /// </summary>
        protected IList<string> MenuEntries
        {
            get { return menuEntries; }
        }

        List<string> menuEntries = new List<string>();

        /// <summary>
        /// Index into menuEntries. HandleInput keeps it within 0..Count-1 by wrapping, except that
        /// with no entries MenuUp leaves it at -1.
        /// </summary>
        int selectedEntry = 0;
        public bool mouseVisible = false;
        int mouseX = 0, mouseY = 0;
        public int menuXOffset = 0, menuYOffset = 0;
        /// <summary>
        /// Screen Y of each drawn entry, including menuYOffset, refreshed every Draw. It has 32
        /// slots, so a menu with more than 32 entries makes Draw throw.
        /// </summary>
        public int[] menuitemYPos = new int[32];
        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        protected MenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
        }
        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            cursorTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/mousePointer");

            base.LoadContent();
        }
        #region Handle Input
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.MenuUp)
            {
                // Wraps around: Up on the first entry lands on the last.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                AudioManager.PlayCue("menuMove");
            }

            // Move to the next menu entry?
            if (input.MenuDown)
            {
                // With 3 entries, Down from index 2 gives 3, which wraps to 0.
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                AudioManager.PlayCue("menuMove");
            }

            // Decrement the selected entry?
            if (input.MenuMinus)
            {
                OnDecrementEntry(selectedEntry);
            }

            // Increment the selected entry?
            if (input.MenuPlus)
            {
                OnIncrementEntry(selectedEntry);
            }

            // Accept or cancel the menu? On accept, the gamepad holding A or Start
            // becomes the controlling player.
            if (input.MenuSelect)
            {
                // Select may come from the keyboard or any pad, so every pad is scanned for a held
                // Start or A. The last pad in index order holding one becomes the controlling
                // player, and a keyboard-only select leaves WorldRules unchanged.
                for (PlayerIndex i = 0; i <= PlayerIndex.Three; i++)
                {
                    if (input.IsButtonPress(Buttons.Start, i) || input.IsButtonPress(Buttons.A, i))
                    {
                        WorldRules.controllingPlayer = i;
                        WorldRules.currentActivePlayer = (int)i;
                    }
                }
                // The controlling player is set before OnSelectEntry, so the subclass handler
                // already sees the new player.
                AudioManager.PlayCue("menuSelect");
                OnSelectEntry(selectedEntry);
            }
            else if (input.MenuCancel)
            {
                // Because of the else, select wins when both arrive in one frame; with Start and B
                // pressed together, only the select runs.
                OnCancel();
            }
        }

        /// <summary>
        /// Allows derived classes to handle the menu moving right.
        /// </summary>
        protected virtual void OnIncrementEntry(int entryIndex)
        {
        }

        /// <summary>
        /// Allows derived classes to handle the menu moving left.
        /// </summary>
        protected virtual void OnDecrementEntry(int entryIndex)
        {
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected abstract void OnSelectEntry(int entryIndex);


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected abstract void OnCancel();
        #region Update and Draw

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Layout uses a fixed 1280x720 rather than the real viewport, so entries centre on X
            // 640 whatever the window size.
            Vector2 viewportSize = new Vector2(1280, 720);

            // The start height depends on the number of entries; each X value is generated per item.
            Vector2 position = new Vector2(0f, viewportSize.Y * (.45f - (.02f * menuEntries.Count)));

            // Calculate the transition effect values
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Start Y is 720*(.45-.02*count), e.g. 252 for five entries, so longer lists start
            // higher. TransitionPosition is squared so the slide eases. While transitioning on,
            // the menu is pushed down by up to 256 pixels; otherwise it is pushed down by up to
            // 1012, enough to carry it below the 720-pixel layout.
            if (ScreenState == ScreenState.TransitionOn)
                position.Y += transitionOffset * 256;
            else
                position.Y += transitionOffset * 1012;

            ScreenManager.SpriteBatch.Begin();
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Color mColor = Color.Yellow;

                float scaleUp = 0.8f;
                float scaleDown = 0.8f;
                // Pulsate runs from 0 to 2 following sin(6t), so the selected entry's scale swings
                // between 0.8 and 0.9 about once a second.
                if (IsActive && (i == selectedEntry))
                {
                    double time = gameTime.TotalGameTime.TotalSeconds;

                    float pulsate = (float)Math.Sin(time * 6) + 1;

                    mColor = Color.Orange;
                    scaleUp += pulsate * 0.05f;
                }
                // Alpha comes from TransitionAlpha, so entries fade as they slide.
                mColor = new Color(mColor.R, mColor.G, mColor.B, TransitionAlpha);

                Vector2 textSize = (ScreenManager.BBLrgFont.MeasureString(menuEntries[i]));

                position.X = viewportSize.X / 2f - textSize.X / 2 * scaleUp;

                // Recorded before the row advance, so it is the Y this entry is drawn at.
                menuitemYPos[i] = (int)position.Y + menuYOffset;

                // Draw text, centered on the middle of each line.
                if (IsActive && (i == selectedEntry))
                {
                    // The two calls differ only in one flag argument, set for the selected entry.
                    // Both draw at X 640 plus menuXOffset.
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)(viewportSize.X / 2) + menuXOffset, (int)position.Y + menuYOffset, menuEntries[i], mColor, 0, scaleUp, scaleUp, 1, 1, true, true, 1);
                }
                else
                {
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)(viewportSize.X / 2) + menuXOffset, (int)position.Y + menuYOffset, menuEntries[i], mColor, 0, scaleUp, scaleUp, 1, 1, false, true, 1);

                }
                ScreenManager.TraceEnabled = true;

                // When WorldRules.debug is set, prints the current screen count at a fixed spot
                // near the bottom.
                if (WorldRules.debug)
                    Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.RoundsFont, 630, 650, String.Format("{0:#####0}", ScreenManager.GetScreens().Length) + " Screens".ToUpper(), Color.Aqua, -30, .6f, 1, 2, true, true, 1);

                // The row step uses the fixed 0.8 factor, not the pulsing scale, so the selected
                // entry never pushes the ones below. A 40-pixel line gives (int)(40*0.8*0.95) =
                // 30.
                position.Y += (int)(ScreenManager.BBLrgFont.MeasureString(" ").Y * scaleDown * 0.95f);

            }

            mouseVisible = false;


            if (mouseVisible)
            {
                Color mouseTint = Color.White;
                Font.DrawScaledUncorrected(ScreenManager.SpriteBatch, FontStyle.MousePointers, mouseX, mouseY, Font.MAHJONGCHARACTERS[WorldRules.currentMousePointer].ToString(), new Color(mouseTint.R, mouseTint.G, mouseTint.B, TransitionAlpha), 0, 0.55f, 5, 2, false, false, 0);
            }

            ScreenManager.SpriteBatch.End();
        }

        #endregion
        #endregion
    }
}
