/*
 * Draws text from fixed-grid bitmap fonts and from XNA sprite fonts, issuing one SpriteBatch call
 * per glyph. LoadContent must run first: it loads the three sprite fonts and one texture per
 * fontInfo entry, in the same order, so a FontStyle value cast to int indexes both fontInfo and
 * fontTextures. UpdateStatic, called each frame, refreshes the shared time-based values that the
 * bobbing and flashing options read in every draw method. The plain Draw overloads feed the fully
 * parameterised one, DrawWrapped breaks text into lines for it, and DrawSFWrapped does the same
 * for DrawSFScaled.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MahjongMoves;

namespace MahjongMoves
{
    public static class Font
    {
        // Structure to organize the various fonts
        private struct FontInfo
        {
            /// <summary>
            /// Characters lists glyphs in the order they sit in the texture. CharacterSpacing is
            /// the horizontal pitch between glyph cells in the texture, and StartOffset shifts
            /// every cut to the right within its cell. CharacterWidth and CharacterHeight give the
            /// size of the piece cut out, and CharacterWidth is also the on-screen advance. In the
            /// small numbers font, for example, cells 32 wide hold 18-pixel glyphs that start 10
            /// pixels in.
            /// </summary>
            public FontInfo(string fileName, string characters, int startOffset, int characterSpacing, int characterWidth, int characterHeight)
            {
                Filename = fileName;
                Characters = characters;
                StartOffset = startOffset;
                CharacterSpacing = characterSpacing;
                CharacterWidth = characterWidth;
                CharacterHeight = characterHeight;
            }

            public string Filename;
            public string Characters;
            public int StartOffset;
            public int CharacterSpacing;
            public int CharacterWidth;
            public int CharacterHeight;
        }

        /// <summary>
        /// These strings fix glyph order: a character's position in the string is its cell index in
        /// the texture, so reordering one moves every glyph after it.
        /// </summary>
        public const string TILECHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
        public const string MAHJONGCHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        public const string QTYPES = "012345678TFKC";
        public const string GRADES = "01234567ABXY";

        // This is a list of the characters to use in our fonts
        private static FontInfo[] fontInfo = new[]
        {
            new FontInfo("Textures/Tiles/grade_tiles", GRADES, 0, 100, 100, 100),
            new FontInfo("Textures/Tiles/messages", MAHJONGCHARACTERS, 0, 300, 300, 100),
            new FontInfo("Textures/Tiles/mahjongEdges", MAHJONGCHARACTERS, 0, 130, 130, 165),
            new FontInfo("Textures/Tiles/mahjong1", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong2", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong3", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong4", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong5", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong6", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong7", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong8", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong9", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong10", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong11", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong12", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong13", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong14", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong15", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong16", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong17", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong18", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mahjong19", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/Tiles/mouse_cursors", MAHJONGCHARACTERS, 0, 115, 115, 150),
            new FontInfo("Textures/numbers_small", "1234567890,", 10, 32, 18, 32),
            new FontInfo("Textures/numbers3", "1234567890,:", 0, 42, 35, 64),
            new FontInfo("Textures/rounds3", TILECHARACTERS + "!?:,", 0, 100, 100, 100),
            new FontInfo("Textures/font01", TILECHARACTERS + "!?,.()'%&-+=abcdefghijklmnopqrstuvwxyz/¹²³", 0, 32, 32, 32)
        };

        // Stores the textures for each font.  The indexes
        // correspond with the fonts in fontInfo
        private static Texture2D[] fontTextures = new Texture2D[fontInfo.Length];

        public static List<string> Lines;


        #region sprite font fields
        private static SpriteFont BBTinyFont;
        /// <summary>
        /// BBFont is public, so other code can measure or draw with it directly once LoadContent
        /// has run.
        /// </summary>
        public static SpriteFont BBFont;
        private static SpriteFont BBLrgFont;
        #endregion

        public static void LoadContent(ContentManager contentManager)
        {
            // Passing null throws before anything is loaded, leaving every font unset.
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            // Loading sprite fonts
            BBFont = contentManager.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBLrgFont = contentManager.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBTinyFont = contentManager.Load<SpriteFont>("Fonts/KootenaySmallFont");

            // Loading graphics fonts
            int currentFont = 0;

            // The counter keeps texture i paired with fontInfo entry i. The FontStyle values must
            // follow the same order, since every bitmap draw method casts the style to int to
            // index both arrays.
            foreach (FontInfo currentInfo in fontInfo)
                fontTextures[currentFont++] = contentManager.Load<Texture2D>(currentInfo.Filename);
        }

        /// <summary>
        /// Draws the specified number using the specified font
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, int number)
        {
            // The number becomes its decimal string, so every digit, and a minus sign for negative
            // numbers, must exist in the chosen font's character list; the text is drawn in white
            // with no effects.
            Draw(spriteBatch, fontStyle, x, y, number.ToString(), Color.White);
        }

        // variables for modifying drawing
        private static float pulseFactor;
        private static float displacement;
        private static double timeclock;

        /// <summary>
        /// A method for updating certain static elements in the draw pipeline.
        /// </summary>
        /// <param name="time">A GameTime object to reference the current time.</param>
        public static void UpdateStatic(GameTime time)
        {
            //Called for a few effects, such as pulsing and bobbing
            if (time != null)
            {
                // Runs from 0 to 2π as the sine moves from -1 to 1. When time is null, all three
                // values keep whatever the previous call set.
                displacement = ((float)Math.Sin(time.TotalGameTime.TotalSeconds) + 1) * MathHelper.Pi;
                // Works out to -4t/π for t seconds. Bobbing multiplies this by speed and adds the
                // character index, and because the value falls over time, the crests move toward
                // higher indexes, so for a positive speed bobbing text ripples rightward.
                timeclock = time.TotalGameTime.TotalSeconds * 8.0f / Math.PI / 2 * -1;
                // Stays between 0 and 1 and completes a cycle about every 1.05 seconds (2π / 6);
                // flashing maps it to a brightness from 105 to 255.
                pulseFactor = ((float)Math.Sin(time.TotalGameTime.TotalSeconds * 6) * .5f) + .5f;
            }
        }

        /// <summary>
        /// Draws the specified number using the specified font
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits)
        {
            // Same as the number overload, but takes a ready-made string, drawn in white.
            Draw(spriteBatch, fontStyle, x, y, digits, Color.White);
        }

        /// <summary>
        /// Draws the specified number using the specified font
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, Vector2 position, int number , Color color)
        {
            // The position is truncated to whole pixels before drawing.
            Draw(spriteBatch, fontStyle, (int)position.X, (int)position.Y, number.ToString(), color);
        }

        /// <summary>
        /// Draws the specified number using the specified font
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color)
        {
            // Simplest bitmap path, with no scale, rotation or effects. Spaces advance a full
            // CharacterWidth without drawing. Commas and colons advance half a width by integer
            // division, so the 35-wide numbers3 font moves 17. Every other character advances the
            // full width and must be in the font's character list.
            float workingX = x;

            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            // Loop through each character
            for (int index = 0; index < digits.Length; index++)
            {
                // If character is a space, we don't need to draw anything
                if (digits[index] == ' ')
                {
                    // Advance working x 
                    workingX += currentFont.CharacterWidth;
                }
                else
                {
                    // Use the current character to determine location in texture

                    // Draw character
                    int currentCharacter = currentFont.Characters.IndexOf(digits[index]);

                    // Glyph cells run left to right and wrap into rows at the texture width. The x
                    // is the cell's start modulo the width plus StartOffset, and the y is
                    // CharacterHeight times the number of whole widths passed. For a texture 1150
                    // wide with pitch 115 and height 150, glyph 12 starts at 1380, giving x 230
                    // and row 1 at y 150. Rows line up only when the texture width is a multiple
                    // of the pitch.
                    spriteBatch.Draw(fontTextures[(int)fontStyle],
                                     new Vector2(workingX, y),
                                     new Rectangle((currentCharacter * currentFont.CharacterSpacing) % fontTextures[(int)fontStyle].Width + currentFont.StartOffset,
                                                   currentFont.CharacterHeight * ((currentCharacter * currentFont.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                                                   currentFont.CharacterWidth,
                                                   currentFont.CharacterHeight),
                                     color);
                    // comma and colon should be half width
                     workingX += digits[index] == ',' || digits[index] == ':' ? currentFont.CharacterWidth / 2 : currentFont.CharacterWidth;

                }

               
            }
        }


        /// <summary>
        /// Draws the specified string using the specified font
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, int speed, int amplitude, bool flash, bool bobble)
        {
            // Full-featured unscaled drawing: spacing adds a fixed number of pixels after every
            // character, including spaces and the half-width comma and colon.
            float workingX = x;
            float workingY = y;

            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            // Loop through each character
            for (int index = 0; index < digits.Length; index++)
            {
                // If character is a space, we don't need to draw anything
                if (digits[index] == ' ')
                {
                    // Advance working x 
                    workingX += currentFont.CharacterWidth + spacing;
                }
                else
                {
                    // Use the current character to determine location in texture

                    // Draw character
                    int currentCharacter = currentFont.Characters.IndexOf(digits[index]);

                    
                    //cool effects
                    Random rand = new Random();
                    int randSpeed = rand.Next(-Math.Abs(speed), Math.Abs(speed));

                    if (bobble)
                    {
                        // Each character's phase is shifted by its index, one radian apart, so the
                        // line forms a wave. Amplitude is the peak offset in pixels: amplitude 5
                        // moves glyphs between 5 above and 5 below y. The offset is recomputed
                        // from y for each glyph, so it never accumulates.
                        float nextSin = (float)Math.Sin(timeclock * speed + index) * amplitude;
                        workingY = y + nextSin;
                    }
                    Color drawColor = color;
                    if (flash)
                    {
                        // Brightness runs from 105 to 255 with pulseFactor. RGB are scaled by the
                        // same factor that becomes alpha, as premultiplied alpha does, and the
                        // colour's own alpha is replaced. With pulseFactor 0.5 the factor is 180,
                        // so a red of 200 becomes 200 * 180 / 255 = 141 at alpha 180.
                        byte effectColor = (byte)(pulseFactor * 150.0 + 105);
                        drawColor = new Color((color.R * effectColor) / 255, (color.G * effectColor) / 255, (color.B * effectColor) / 255, effectColor);
                    }
                    spriteBatch.Draw(fontTextures[(int)fontStyle],
                                     new Vector2(workingX, workingY),
                                     new Rectangle((currentCharacter * currentFont.CharacterSpacing) % fontTextures[(int)fontStyle].Width + currentFont.StartOffset,
                                                   currentFont.CharacterHeight * ((currentCharacter * currentFont.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                                                   currentFont.CharacterWidth,
                                                   currentFont.CharacterHeight),
                                     drawColor, 0.0f, new Vector2(0,0), 1.0f, SpriteEffects.None, 0);

                    // comma and colon should be half width
                     workingX += digits[index] == ',' || digits[index] == ':' ? currentFont.CharacterWidth/2 + spacing : currentFont.CharacterWidth + spacing;

                }
            }
        }

        /// <summary>
        /// Here spacing is a percentage of CharacterWidth rather than pixels. Justify sets how the
        /// string sits relative to x.
        /// </summary>
        public static void DrawScaled(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, float scale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            // For example, font01 (width 32) with spacing 10 and scale 2 gives (32 + 3.2) * 2 =
            // 70.4 pixels per character.
            float charWidth = (currentFont.CharacterWidth + (float)currentFont.CharacterWidth * spacing / 100.0f) * scale;

            float wordWidth = 0;

            // Loop through each character and calculate the total stringWidth
            for (int index = 0; index < digits.Length; index++)
            {
                // Commas, colons, 'I' and '1' count as narrow and advance charWidth / 1.9, which
                // is 37.05 in the example above. This pass must apply the same rule as the drawing
                // loop, or justified text lands off-centre.
                wordWidth += digits[index] == ',' || digits[index] == ':' || digits[index] == 'I' || digits[index] == '1' ? charWidth / 1.90f : charWidth;
            }

            // Justify 0 starts the string at x, 1 centres it on x and 2 ends it at x. Three
            // full-width 70.4 characters with justify 1 start 105.6 left of x.
            float workingX = x - ((float)wordWidth / 2.0f) * justify;
            float workingY = y;

            // Loop through each character
            for (int index = 0; index < digits.Length; index++)
            {
                // If character is a space, we don't need to draw anything
                if (digits[index] == ' ')
                {
                    // Advance working x 
                    workingX += charWidth;
                }
                else
                {
                    // Use the current character to determine location in texture

                    // Draw character
                    int currentCharacter = currentFont.Characters.IndexOf(digits[index]);


                    //cool effects
                    Random rand = new Random();
                    int randSpeed = rand.Next(-Math.Abs(speed), Math.Abs(speed));

                    if (bobble)
                    {
                        // The amplitude stays in screen pixels and is not multiplied by scale.
                        float nextSin = (float)Math.Sin(timeclock * speed + index) * amplitude;
                        workingY = y + nextSin;
                    }
                    Color drawColor = color;
                    if (flash)
                    {
                        byte effectColor = (byte)(pulseFactor * 150.0 + 105);
                        drawColor = new Color((color.R * effectColor) / 255, (color.G * effectColor) / 255, (color.B * effectColor) / 255, effectColor);
                    }

                    // The glyph is cut out at its unscaled size and scale enlarges it about its
                    // top-left corner, so the position is the glyph's top-left on screen.
                    spriteBatch.Draw(
                                    fontTextures[(int)fontStyle],
                                     new Vector2(
                                        workingX,
                                        workingY
                                        ),
                                     new Rectangle(
                                        (currentCharacter * currentFont.CharacterSpacing) % fontTextures[(int)fontStyle].Width + currentFont.StartOffset,
                                        currentFont.CharacterHeight * ((currentCharacter * currentFont.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                                        currentFont.CharacterWidth,
                                        currentFont.CharacterHeight
                                        ),
                                     drawColor,
                                     0.0f,
                                     new Vector2(0, 0),
                                     scale, SpriteEffects.None, 0.0f);

                    // comma and colon should be half width
                    workingX += digits[index] == ',' || digits[index] == ':' || digits[index] == 'I' || digits[index] == '1' ? charWidth / 1.90f : charWidth;

                }
            }
        }

        /// <summary>
        /// Selects one of the loaded sprite fonts by SFName; a value with no matching case draws
        /// nothing.
        /// </summary>
        public static void DrawSFScaled(SpriteBatch spriteBatch, SFName fontName, int x, int y, string digits, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            switch (fontName)
            {
                case SFName.BBTinyFont:
                    DrawSFScaled(spriteBatch, BBTinyFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
                case SFName.BBFont:
                    DrawSFScaled(spriteBatch, BBFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
                case SFName.BBLrgFont:
                    DrawSFScaled(spriteBatch, BBLrgFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
            }
        }

        /// <summary>
        /// Sprite-font counterpart of DrawScaled. Each character is measured and drawn separately,
        /// so bobbing and flashing act per glyph, and xScale and yScale stretch independently.
        /// </summary>
        public static void DrawSFScaled(SpriteBatch spriteBatch, SpriteFont font, int x, int y, string digits, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            SpriteFont currentFont = font;

            float charWidth = 0;

            Vector2 vScale = new Vector2(xScale, yScale);

            float work = 0;

            // Loop through each character and calculate the total stringWidth
            for (int index = 0; index < digits.Length; index++)
            {
                // Width comes from MeasureString of the lone character, so only xScale affects the
                // advance, while yScale only changes the drawn height.
                charWidth = currentFont.MeasureString(digits[index].ToString()).X * xScale;
                work += charWidth;
            }

            // Uses the same justify rule as DrawScaled: 0 for left, 1 for centred, 2 for
            // right-aligned at x.
            float workingX = x - (work / 2.0f) * justify;
            float workingY = y;
            
            // Loop through each character
            for (int index = 0; index < digits.Length; index++)
            {
                // Measured again per character, so a space advances by its real width in this
                // font.
                charWidth = currentFont.MeasureString(digits[index].ToString()).X * xScale;

                // If character is a space, we don't need to draw anything
                if (digits[index] == ' ')
                {
                    // Advance working x 
                    workingX += charWidth;
                }
                else
                {
                    // Use the current character to determine location in texture

                    // Draw character
                    int currentCharacter = currentFont.Characters.IndexOf(digits[index]);

                    //cool effects
                    Random rand = new Random();
                    int randSpeed = rand.Next(-Math.Abs(speed), Math.Abs(speed));

                    if (bobble)
                    {
                        float nextSin = (float)Math.Sin(timeclock * speed + index) * amplitude;
                        workingY = y + nextSin;
                    }
                    Color drawColor = color;
                    if (flash)
                    {
                        byte effectColor = (byte)(pulseFactor * 150.0 + 105);
                        drawColor = new Color((color.R * effectColor) / 255, (color.G * effectColor) / 255, (color.B * effectColor) / 255, effectColor);
                    }


                    Vector2 drawStart = new Vector2(workingX, workingY);

                    // Drawing characters one at a time, rather than the whole string, lets each
                    // carry its own bobbing offset.
                    spriteBatch.DrawString(currentFont, digits[index].ToString(), drawStart, drawColor, 0.0f, Vector2.Zero, vScale, SpriteEffects.None, 0.0f);

                    workingX += charWidth;

                }
            }
        }

        /// <summary>
        /// Selects one of the loaded sprite fonts by SFName for wrapping; a value with no matching
        /// case draws nothing.
        /// </summary>
        public static void DrawSFWrapped(SpriteBatch spriteBatch, SFName fontName, int boxwidth, int x, int y, string text, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble)
        {
            switch (fontName)
            {
                case SFName.BBTinyFont:
                    DrawSFWrapped(spriteBatch, BBTinyFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
                case SFName.BBFont:
                    DrawSFWrapped(spriteBatch, BBFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
                case SFName.BBLrgFont:
                    DrawSFWrapped(spriteBatch, BBLrgFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
            }
        }

        /// <summary>
        /// Wraps text inside boxwidth pixels using the sprite font's own measurements. Every line
        /// is left-aligned at x and drawn through DrawSFScaled.
        /// </summary>
        public static void DrawSFWrapped(SpriteBatch spriteBatch, SpriteFont font, int boxwidth, int x, int y, string text, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble)
        {
            SpriteFont currentFont = font;
            int workingY = y;

            // Splitting on single spaces turns runs of spaces into empty words, which the length
            // check below skips, so extra spaces never reach the output.
            string[] paragraphs = text.Split(' ');

            string currentLine = "";

            foreach (string currentWord in paragraphs)
            {
                // Tokens starting with $ are commands, not text. "$n" forces a line break, and any
                // other $ token is dropped without being drawn.
                if (currentWord.StartsWith("$"))
                {
                    switch (currentWord)
                    {
                        case "$n":
                            DrawSFScaled(spriteBatch, currentFont, x, workingY, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, 0);
                            // Line height is the scaled height of a measured space, truncated to
                            // whole pixels.
                            workingY += (int)((currentFont.MeasureString(" ").Y) * yScale);
                            currentLine = "";
                            break;
                    }

                }
                else if (currentWord.Length > 0)
                {
                    // check to see if the current word exceeds the boxwidth
                    if ((currentFont.MeasureString(currentLine + " " + currentWord).X) * xScale + spacing < boxwidth)
                    {
                        // Only the first word on a line goes in without a leading space.
                        if (currentLine == "")
                            currentLine += currentWord;
                        else
                            currentLine += " " + currentWord;
                    }
                    else
                    {
                        // A word that would bring the measured line plus spacing to boxwidth or
                        // beyond starts a new line, and the test measures with a leading space
                        // even when the line is empty. With a 300-pixel box and spacing 10, a
                        // candidate 290 wide does not fit, because 290 + 10 is not below 300.
                        DrawSFScaled(spriteBatch, currentFont, x, workingY, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, 0);
                        workingY += (int)((currentFont.MeasureString(" ").Y) * yScale);
                        currentLine = currentWord;
                    }
                }
            }

            // Draws whatever is left after the last word; text ending right after "$n" has nothing
            // left and draws no further line.
            if (currentLine != "")
            {
                DrawSFScaled(spriteBatch, currentFont, x, workingY, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, 0);
                workingY += (int)((currentFont.MeasureString(" ").Y) * yScale);
            }
        }

        /// <summary>
        /// Same as DrawScaled, except every character, including comma, colon, 'I' and '1',
        /// advances the full charWidth. The string width is simply length times charWidth: four
        /// characters at 70.4 span 281.6, so with justify 1 they start 140.8 left of x.
        /// </summary>
        public static void DrawScaledUncorrected(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, float scale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            float charWidth = (currentFont.CharacterWidth + (float)currentFont.CharacterWidth * spacing / 100.0f) * scale;

            float wordWidth = 0;

            // Loop through each character and calculate the total stringWidth
            for (int index = 0; index < digits.Length; index++)
            {
                wordWidth += charWidth;
            }

            float workingX = x - ((float)wordWidth / 2.0f) * justify;
            float workingY = y;

            // Loop through each character
            for (int index = 0; index < digits.Length; index++)
            {
                // If character is a space, we don't need to draw anything
                if (digits[index] == ' ')
                {
                    // Advance working x 
                    workingX += charWidth;
                }
                else
                {
                    // Use the current character to determine location in texture

                    // Draw character
                    int currentCharacter = currentFont.Characters.IndexOf(digits[index]);


                    //cool effects
                    Random rand = new Random();
                    int randSpeed = rand.Next(-Math.Abs(speed), Math.Abs(speed));

                    if (bobble)
                    {
                        float nextSin = (float)Math.Sin(timeclock * speed + index) * amplitude;
                        workingY = y + nextSin;
                    }
                    Color drawColor = color;
                    if (flash)
                    {
                        byte effectColor = (byte)(pulseFactor * 150.0 + 105);
                        drawColor = new Color((color.R * effectColor) / 255, (color.G * effectColor) / 255, (color.B * effectColor) / 255, effectColor);
                    }

                    spriteBatch.Draw(
                                     fontTextures[(int)fontStyle],
                                     new Vector2(
                                        workingX,
                                        workingY
                                        ),
                                     new Rectangle(
                                        (currentCharacter * currentFont.CharacterSpacing) % fontTextures[(int)fontStyle].Width + currentFont.StartOffset,
                                        currentFont.CharacterHeight * ((currentCharacter * currentFont.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                                        currentFont.CharacterWidth,
                                        currentFont.CharacterHeight
                                        ),
                                     drawColor,
                                     0.0f,
                                     new Vector2(0, 0),
                                     scale, SpriteEffects.None, 0.0f);

                    workingX += charWidth;

                }
            }
        }

        /// <summary>
        /// Draws one glyph into a destination rectangle CharacterWidth * scaleX wide and
        /// CharacterHeight * scaleY high, so width and height stretch independently; a space draws
        /// nothing.
        /// </summary>
        public static void DrawSingleCharScaleXY(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, char digit, Color color, float scaleX, float scaleY, int speed, int amplitude, bool flash, bool bobble)
        {
            // This scales the image in the horizontal and vertical.

            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            float workingX = x;
            float workingY = y;

            // If character is a space, we don't need to draw anything
            if (digit == ' ')
            {
            }
            else
            {
                // Use the current character to determine location in texture

                // Draw character
                int currentCharacter = currentFont.Characters.IndexOf(digit);


                //cool effects
                Random rand = new Random();
                int randSpeed = rand.Next(-Math.Abs(speed), Math.Abs(speed));

                if (bobble)
                {
                    // With no index to shift the phase, the bob matches the first character of a
                    // bobbing string.
                    float nextSin = (float)Math.Sin(timeclock * speed) * amplitude;
                    workingY = y + nextSin;
                }
                Color drawColor = color;
                if (flash)
                {
                    byte effectColor = (byte)(pulseFactor * 150.0 + 105);
                    drawColor = new Color((color.R * effectColor) / 255, (color.G * effectColor) / 255, (color.B * effectColor) / 255, effectColor);
                }

                Rectangle sourceRect = new Rectangle((currentCharacter * currentFont.CharacterSpacing) % fontTextures[(int)fontStyle].Width + currentFont.StartOffset,
                                                    currentFont.CharacterHeight * ((currentCharacter * currentFont.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                                                    currentFont.CharacterWidth,
                                                    currentFont.CharacterHeight);

                // Both sizes are truncated to whole pixels: a 115 by 150 tile glyph at scaleX 0.5
                // and scaleY 0.4 fills a 57 by 60 rectangle.
                Rectangle destRect = new Rectangle((int)workingX, (int)workingY, (int)(currentFont.CharacterWidth * scaleX), (int)(currentFont.CharacterHeight * scaleY));

                spriteBatch.Draw(fontTextures[(int)fontStyle], destRect, sourceRect, drawColor, 0.0f, new Vector2(0, 0), SpriteEffects.None, 0.0f);
            }

        }


        /// <summary>
        /// Draws the specified string using the specified font
        /// </summary>
        public static void DrawWrapped(SpriteBatch spriteBatch, FontStyle fontStyle, int boxwidth, int x, int y, string text, Color color, int spacing, int speed, int amplitude, bool flash, bool bobble)
        {
            // Retrieve font info
            FontInfo currentFont = fontInfo[(int)fontStyle];

            // Figure out how many characters we can draw in a single line
            int lineMax = boxwidth / (currentFont.CharacterWidth + spacing);

            // The line limit above counts characters, each taking CharacterWidth + spacing pixels.
            // A 640-wide box with font01 (width 32) and spacing 0 allows 20, and integer division
            // drops any leftover pixels.
            int workingY = y;

            // Break the text up into paragraphs (may need to make sure we break margins first)
            string[] paragraphs = text.Split(' ');

            // Counts characters on the current line as each word's length plus one for its space,
            // so "AB CD" counts 6.
            int currentLength = 0;

            string currentLine = "";

            foreach (string currentWord in paragraphs)
            {
                if (currentWord.StartsWith("$"))
                {
                    // This is a command, interpreted as a single word in the text
                    switch (currentWord)
                    {
                        // "$n" draws the pending line and moves down one CharacterHeight; other $
                        // tokens match no case and are dropped.
                        case "$n":
                            // Draw the line and get set for another one
                            Draw(spriteBatch, fontStyle, x, workingY, currentLine, color, spacing, speed, amplitude, flash, bobble);
                            workingY += currentFont.CharacterHeight;
                            currentLine = "";
                            currentLength = 0;
                            break;
                    }

                }
                else if (currentWord.Length > 0)
                {
                    // check to see if the current word exceeds the boxwidth
                    if (currentLength + currentWord.Length + 1 < lineMax)
                    {
                        // A word is added only while count + length + 1 stays below lineMax. With
                        // lineMax 20 and a count of 14, a five-letter word gives 20, which is not
                        // below 20, so it starts the next line, while a four-letter word fits.
                        if (currentLine == "")
                            currentLine += currentWord;
                        else
                            currentLine += " " + currentWord;
                        currentLength += currentWord.Length + 1;
                    }
                    else
                    {
                        // Starting a new line resets the count to the word's length alone, without
                        // the extra one the fitting branch adds. Lines go through the effects
                        // overload of Draw, so spacing here is in pixels.
                        Draw(spriteBatch, fontStyle, x, workingY, currentLine, color, spacing, speed, amplitude, flash, bobble);
                        workingY += currentFont.CharacterHeight;
                        currentLine = currentWord;
                        currentLength = currentWord.Length;
                    }
                }
            }

            // Draws the final, partly filled line.
            if (currentLine != "")
            {
                Draw(spriteBatch, fontStyle, x, workingY, currentLine, color, spacing, speed, amplitude, flash, bobble);
                workingY += currentFont.CharacterHeight;
            }
        }
    }
}
