/*
 * The board of the gameplay screen. In play mode the player moves a cursor over the grid (or
 * points with the mouse or the left stick) and selects two free matching tiles to remove them;
 * highlight dims the tiles that are not free and hint shows a free matching pair. In edit mode the
 * cursor places and removes tiles, and the save, load, random, clear and play commands raise flags
 * that the screen acts on. The board keeps its own InputState, updated once per GetInput, and draws
 * the tiles, the cursor, the score, time and tiles left, the pointer and the current message.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MahjongMoves
{
    class PanelView
    {
        #region Fields

        // A grid cell is half a tile: tiles are drawn at 0.4 of their 115 x 150 glyphs.
        const float TileScale = 0.4f;
        const int CELLWIDTH = 23;
        const int CELLHEIGHT = 30;
        const int LeftEdge = 249;
        const int TopEdge = 100;
        const int TileZFactor = 8;
        const int GridWidth = 34;
        const int GridHeight = 20;

        /// <summary>
        /// Frames of input ignored after PauseCounter is zeroed, so the key that closed the pause
        /// menu does not act on the board.
        /// </summary>
        const int IgnoredFrames = 10;
        const float MessageSeconds = 3;
        const int PairScore = 20;
        const int SpeedScore = 10;
        const int MaxPlayTiles = 144;

        /// <summary>
        /// Pixels a frame that the left stick, pushed fully, moves the pointer for each step of
        /// WorldRules.mouseSpeed; the editor places finer.
        /// </summary>
        const float PointerSpeed = 2;
        const float EditPointerSpeed = 1;

        public static ParticleEffectManager ParticleEffectManager;

        /// <summary>
        /// Follows Mode, for code that has no board at hand.
        /// </summary>
        public static PanelMode _mode = PanelMode.Play;

        Game game;
        InputState input = new InputState();
        MouseState lastMouseState;
        Vector2 pointer;
        Tile pointedTile;
        Field _field;

        int cursorX = GridWidth / 2 - 1;
        int cursorY = GridHeight / 2 - 1;
        Tile selectedTile;
        Tile[] hintTiles;
        bool highlightOn = false;
        int lastPairTime = 0;

        int shownMessage;
        float messageTimeLeft = 0;

        // Raised by the board, handled and lowered by the screen.
        public bool gameWon = false;
        public bool deadEndReached = false;
        public bool SaveLayout = false;
        public bool LoadLayout = false;
        public bool LoadRandomLayout = false;
        public bool ClearLayout = false;
        public bool PlayEditedLevel = false;

        public bool GameplayInputAllowed = false;
        public int PauseCounter = 0;

        #endregion

        #region Properties

        public PanelMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public Field Field
        {
            get { return _field; }
            set
            {
                _field = value;
                selectedTile = null;
                hintTiles = null;
            }
        }

        #endregion

        #region Initialization

        public PanelView(Game game)
        {
            this.game = game;
            shownMessage = WorldRules.currentMessageIndex;
            pointer = new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
        }

        #endregion

        #region Input

        public void GetInput()
        {
            input.Update();
            MouseState mouseState = Mouse.GetState();
            Vector2 stick = input.LeftStickPosition();
            MouseButtonClicked? clicked = null;

            // The mouse puts the pointer where it is; the left stick moves it at the mouse speed.
            bool pointerMoved = game.IsActive && (mouseState.X != lastMouseState.X || mouseState.Y != lastMouseState.Y);
            if (pointerMoved)
                pointer = new Vector2(mouseState.X, mouseState.Y);
            else if (stick != Vector2.Zero)
            {
                pointer += new Vector2(stick.X, -stick.Y) * WorldRules.mouseSpeed * (Mode == PanelMode.Edit ? EditPointerSpeed : PointerSpeed);
                pointer = Vector2.Clamp(pointer, Vector2.Zero, new Vector2(game.GraphicsDevice.Viewport.Width, game.GraphicsDevice.Viewport.Height));
                pointerMoved = true;
            }

            // The pointer picks the tile drawn under it in play mode, else the cell under it.
            if (pointerMoved && _field != null)
            {
                pointedTile = null;
                if (Mode == PanelMode.Play)
                    foreach (Tile tile in _field.GetSortedTiles())
                        if (TileRectangle(tile).Contains((int)pointer.X, (int)pointer.Y))
                            pointedTile = tile;
                cursorX = pointedTile != null ? pointedTile.X : MathHelper.Clamp(((int)pointer.X - LeftEdge) / CELLWIDTH, 0, GridWidth - 2);
                cursorY = pointedTile != null ? pointedTile.Y : MathHelper.Clamp(((int)pointer.Y - TopEdge) / CELLHEIGHT, 0, GridHeight - 2);
            }
            if (game.IsActive && mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released)
                clicked = MouseButtonClicked.Left;
            else if (game.IsActive && mouseState.RightButton == ButtonState.Pressed && lastMouseState.RightButton == ButtonState.Released)
                clicked = MouseButtonClicked.Right;
            lastMouseState = mouseState;

            PauseCounter++;
            if (PauseCounter < IgnoredFrames || _field == null)
                return;

            // The arrow keys and the D-pad step the cursor a cell at a time, away from the tile
            // that the pointer picked.
            PlayerIndex player = input.currentPlayer;
            int x = cursorX, y = cursorY;
            if (input.IsNewKeyPress(Keys.Left, player) || input.IsNewButtonPress(Buttons.DPadLeft, player))
                x = Math.Max(x - 1, 0);
            if (input.IsNewKeyPress(Keys.Right, player) || input.IsNewButtonPress(Buttons.DPadRight, player))
                x = Math.Min(x + 1, GridWidth - 2);
            if (input.IsNewKeyPress(Keys.Up, player) || input.IsNewButtonPress(Buttons.DPadUp, player))
                y = Math.Max(y - 1, 0);
            if (input.IsNewKeyPress(Keys.Down, player) || input.IsNewButtonPress(Buttons.DPadDown, player))
                y = Math.Min(y + 1, GridHeight - 2);
            if (x != cursorX || y != cursorY)
            {
                cursorX = x;
                cursorY = y;
                pointedTile = null;
            }

            Tile cursorTile = CursorTile();

            if (Mode == PanelMode.Play)
            {
                if ((input.SelectPressed || clicked == MouseButtonClicked.Left) && cursorTile != null && _field.IsFree(cursorTile))
                {
                    if (selectedTile == null || selectedTile == cursorTile)
                    {
                        selectedTile = selectedTile == null ? cursorTile : null;
                    }
                    else
                    {
                        int firstKey = _field.KeyOf(selectedTile);
                        int secondKey = _field.KeyOf(cursorTile);
                        PlayResult result = _field.Play(selectedTile, cursorTile);

                        if ((result & PlayResult.ValidMove) != 0)
                        {
                            int score = PairScore;
                            if (WorldRules.moveTimerOn)
                            {
                                if ((WorldRules.gameClockTime - lastPairTime) / 1000.0 <= WorldRules.movePenaltyTime)
                                {
                                    score += SpeedScore;
                                    ShowMessage(Messages.SpeedBonus);
                                }
                                else
                                {
                                    score -= SpeedScore;
                                    ShowMessage(Messages.TimePenalty);
                                }
                            }
                            lastPairTime = WorldRules.gameClockTime;

                            WorldRules.playerScore[WorldRules.currentActivePlayer] += score;
                            WorldRules.tilesRemoved += 2;
                            WorldRules.currentTilePairFoundIndex1 = firstKey;
                            WorldRules.currentTilePairFoundIndex2 = secondKey;

                            if (ParticleEffectManager != null)
                            {
                                Point first = TileRectangle(selectedTile).Center;
                                Point second = TileRectangle(cursorTile).Center;
                                ParticleEffectManager.SpawnEffect(ParticleEffectType.PairFound1, new Vector2(first.X, first.Y));
                                ParticleEffectManager.SpawnEffect(ParticleEffectType.PairFound2, new Vector2(second.X, second.Y));
                            }
                            AudioManager.PlayCue("PairCollect");

                            selectedTile = null;
                            hintTiles = null;

                            if ((result & PlayResult.Won) != 0)
                            {
                                gameWon = true;
                            }
                            else if ((result & PlayResult.NoFurtherMoves) != 0)
                            {
                                deadEndReached = true;
                                ShowMessage(Messages.DeadEnd);
                            }
                        }
                        else
                        {
                            selectedTile = cursorTile;
                        }
                    }
                }

                if (input.IsNewKeyPress(Keys.Y) || input.IsNewButtonPress(Buttons.Y))
                {
                    highlightOn = !highlightOn;
                    ShowMessage(Messages.HilightUsed);
                }
                if (input.IsNewKeyPress(Keys.B) || input.IsNewButtonPress(Buttons.B))
                {
                    hintTiles = _field.FindPair();
                    ShowMessage(Messages.HintUsed);
                }
            }
            else
            {
                if (input.SelectPressed || clicked == MouseButtonClicked.Left)
                {
                    int key = 0;
                    foreach (int used in _field.Tiles.Keys)
                        key = Math.Max(key, used + 1);
                    _field.Tiles.Add(key, new Tile(cursorX, cursorY, PlacingLayer(cursorX, cursorY)));
                    _field.MarkMovers = true;
                }
                if ((input.IsNewKeyPress(Keys.X) || input.IsNewKeyPress(Keys.Delete) || input.IsNewButtonPress(Buttons.X) || clicked == MouseButtonClicked.Right) && cursorTile != null)
                {
                    _field.Tiles.Remove(_field.KeyOf(cursorTile));
                    _field.MarkMovers = true;
                }
                if (input.IsNewKeyPress(Keys.PageUp) || input.IsNewButtonPress(Buttons.RightShoulder))
                    WorldRules.currentSaveSlot = (WorldRules.currentSaveSlot + 1) % WorldRules.maxSaveSlots;
                if (input.IsNewKeyPress(Keys.PageDown) || input.IsNewButtonPress(Buttons.LeftShoulder))
                    WorldRules.currentSaveSlot = (WorldRules.currentSaveSlot + WorldRules.maxSaveSlots - 1) % WorldRules.maxSaveSlots;
                if (input.IsNewKeyPress(Keys.Y) || input.IsNewButtonPress(Buttons.Y))
                {
                    SaveLayout = true;
                    ShowMessage(Messages.SavingToSlot);
                }
                if (input.IsNewKeyPress(Keys.B) || input.IsNewButtonPress(Buttons.B))
                {
                    LoadLayout = true;
                    ShowMessage(Messages.LoadingFromSlot);
                }
                if (input.IsNewKeyPress(Keys.R) || input.IsNewButtonPress(Buttons.RightStick))
                {
                    LoadRandomLayout = true;
                    ShowMessage(Messages.LoadingRandom);
                }
                if (input.IsNewKeyPress(Keys.C) || input.IsNewButtonPress(Buttons.LeftStick))
                    ClearLayout = true;
                if (input.IsNewKeyPress(Keys.P) || input.IsNewButtonPress(Buttons.RightTrigger))
                {
                    if (_field.Tiles.Count % 2 != 0)
                        ShowMessage(Messages.LayoutMustBeEven);
                    else if (_field.Tiles.Count > MaxPlayTiles)
                        ShowMessage(Messages.LayoutMustUnder144);
                    else
                    {
                        PlayEditedLevel = true;
                        ShowMessage(Messages.LetsPlay);
                    }
                }
            }
        }

        /// <summary>
        /// Deals the tiles left again through the field's generator.
        /// </summary>
        public void ScrambleTiles()
        {
            Field = _field.Generator.Scramble(_field);

            if (_field.Tiles.Count > 0 && _field.FindPair() == null)
            {
                deadEndReached = true;
                ShowMessage(Messages.DeadEnd);
            }
        }

        /// <summary>
        /// The tile that the pointer picked while the pointer placed the cursor, else the
        /// uppermost tile covering the cursor's cell, or null.
        /// </summary>
        Tile CursorTile()
        {
            if (pointedTile != null && _field.Tiles.ContainsValue(pointedTile))
                return pointedTile;

            Tile top = null;
            foreach (Tile tile in _field.Tiles.Values)
                if (cursorX - tile.X >= 0 && cursorX - tile.X <= 1 && cursorY - tile.Y >= 0 && cursorY - tile.Y <= 1 && (top == null || tile.Z > top.Z))
                    top = tile;
            return top;
        }

        /// <summary>
        /// The layer that a tile placed at a cell goes on: above every tile it would overlap.
        /// </summary>
        int PlacingLayer(int x, int y)
        {
            int layer = 0;
            foreach (Tile tile in _field.Tiles.Values)
                if (Math.Abs(tile.X - x) <= 1 && Math.Abs(tile.Y - y) <= 1)
                    layer = Math.Max(layer, tile.Z + 1);
            return layer;
        }

        /// <summary>
        /// Shows a message for a few seconds.
        /// </summary>
        void ShowMessage(Messages message)
        {
            WorldRules.currentMessageIndex = (int)message;
            shownMessage = -1;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Where a tile's face is drawn; higher layers are drawn up and to the left.
        /// </summary>
        Rectangle TileRectangle(Tile tile)
        {
            return new Rectangle(LeftEdge + tile.X * CELLWIDTH - tile.Z * TileZFactor,
                                 TopEdge + tile.Y * CELLHEIGHT - tile.Z * TileZFactor,
                                 (int)(115 * TileScale), (int)(150 * TileScale));
        }

        /// <summary>
        /// Draws inside the screen's open sprite batch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            string letters = Font.MAHJONGCHARACTERS;
            int edgeIndex = WorldRules.currentTileSet % 16 + (WorldRules.currentTileSet % 2 == 0 ? 0 : 18);
            Tile cursorTile = CursorTile();

            foreach (Tile tile in _field.GetSortedTiles())
            {
                Color color = Color.White;
                if (highlightOn && !tile.Free)
                    color = Color.Gray;
                if (hintTiles != null && Array.IndexOf(hintTiles, tile) >= 0)
                    color = Color.LightGreen;
                if (tile == cursorTile)
                    color = Color.LightSkyBlue;
                if (tile == selectedTile)
                    color = Color.Gold;

                Rectangle rect = TileRectangle(tile);
                Font.DrawSingleCharScaleXY(spriteBatch, FontStyle.MahjongEdges, rect.X, rect.Y, letters[edgeIndex], color, TileScale, TileScale, 3, 3, false, false);
                Font.DrawSingleCharScaleXY(spriteBatch, WorldRules.TileStyle[WorldRules.currentTileSet], rect.X, rect.Y, tile.Face, color, TileScale, TileScale, 3, 3, false, false);
            }

            // The cursor: in edit mode where the next tile goes, in play mode an empty cell.
            if (Mode == PanelMode.Edit || cursorTile == null)
            {
                Rectangle rect = TileRectangle(new Tile(cursorX, cursorY, Mode == PanelMode.Edit ? PlacingLayer(cursorX, cursorY) : 0));
                Font.DrawSingleCharScaleXY(spriteBatch, FontStyle.MahjongEdges, rect.X, rect.Y, letters[edgeIndex], Color.LightSkyBlue * 0.5f, TileScale, TileScale, 3, 3, true, false);
            }

            // Score, time and tiles left.
            int seconds = WorldRules.gameClockTime / 1000;
            Font.DrawSFScaled(spriteBatch, SFName.BBFont, 20, 120, "Score " + WorldRules.playerScore[WorldRules.currentActivePlayer], Color.Yellow, 0, 0.8f, 0.8f, 1, 1, false, false, 0);
            Font.DrawSFScaled(spriteBatch, SFName.BBFont, 20, 170, string.Format("Time {0}:{1:00}", seconds / 60, seconds % 60), Color.Yellow, 0, 0.8f, 0.8f, 1, 1, false, false, 0);
            Font.DrawSFScaled(spriteBatch, SFName.BBFont, 20, 220, "Tiles " + _field.Tiles.Count, Color.Yellow, 0, 0.8f, 0.8f, 1, 1, false, false, 0);
            if (Mode == PanelMode.Edit)
                Font.DrawSFScaled(spriteBatch, SFName.BBFont, 20, 270, "Slot " + WorldRules.currentSaveSlot, Color.Yellow, 0, 0.8f, 0.8f, 1, 1, false, false, 0);

            // The current message, for a few seconds after it is set.
            if (WorldRules.currentMessageIndex != shownMessage)
            {
                shownMessage = WorldRules.currentMessageIndex;
                messageTimeLeft = MessageSeconds;
                if (ParticleEffectManager != null)
                    ParticleEffectManager.SpawnEffect(ParticleEffectType.ShowMessage, new Vector2(640, 50));
            }
            if (messageTimeLeft > 0)
            {
                messageTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                Font.DrawSingleCharScaleXY(spriteBatch, FontStyle.MahjongMessages, 490, 0, letters[shownMessage], Color.White, 1, 1, 3, 3, false, false);
            }

            Font.DrawSingleCharScaleXY(spriteBatch, FontStyle.MousePointers, (int)pointer.X, (int)pointer.Y, letters[WorldRules.currentMousePointer], Color.White, 0.3f, 0.3f, 3, 3, false, false);
        }

        #endregion
    }
}
