/*
 * Drives the game from the main menu into a game or the layout editor and checks its rules through
 * the keyboard, the mouse, a virtual gamepad or a hand-made InputState. BoardTest's Open or Choose
 * must run first: they store the gameplay screen and its private panelView, which MoveTo, Select,
 * StickTravel and Board then read or replace. Board swaps in a small hand-built Field, so a test
 * can set exact tile positions and faces. Each test then checks the board's fields, the scores and
 * messages in WorldRules, or which screens are on the stack.
 */
using System;
using System.IO;
using System.Linq;
using MahjongMoves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MahjongMoves.Tests
{
    /// <summary>
    /// A game or the editor opened from the main menu, played with the keyboard.
    /// </summary>
    public abstract class BoardTest : GameTest
    {
        /// <summary>
        /// Set by Choose; null until a game or the editor has been opened.
        /// </summary>
        protected LocalMahjongGameplayScreen screen;
        internal PanelView board;

        /// <summary>
        /// menuEntry is how many Down presses are made from where the main menu opens: 0 opens a
        /// game and 4 the editor.
        /// </summary>
        protected void Open(int menuEntry)
        {
            ToMainMenu();
            for (int i = 0; i < menuEntry; i++)
                game.Press(Keys.Down);
            Choose(Keys.Enter);
        }

        /// <summary>
        /// Presses the main menu's keys that open a game or the editor, and takes its board.
        /// </summary>
        protected void Choose(params Keys[] keys)
        {
            // Top takes the last gameplay screen on the stack, so if the keys open none, screen is
            // null and reading panelView from it throws.
            game.Press(keys);
            screen = game.Top<LocalMahjongGameplayScreen>();
            board = Private.Get<PanelView>(screen, "panelView");
            // Lets 25 frames of 0.1 s (2.5 s of game time) pass before the test presses anything
            // on the board.
            game.Step(0.1, 25);
        }

        /// <summary>
        /// Quits through the pause menu to a new main menu.
        /// </summary>
        protected void Quit()
        {
            // Escape opens the pause menu; its second entry, reached with Down, quits to a new
            // main menu.
            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            game.Press(Keys.Down, Keys.Enter);
            game.Step(0.1, 10);
        }

        /// <summary>
        /// Moves the cursor onto the cell with the arrow keys.
        /// </summary>
        protected void MoveTo(int x, int y)
        {
            // Capped at 60 presses, so a cell the cursor cannot reach fails the test instead of
            // looping forever.
            for (int presses = 0; presses < 60; presses++)
            {
                // The distance is read from the board again after every press. Columns are closed
                // first, then rows: from 0,0 to 2,1 this presses Right, Right, Down.
                int right = x - Private.Get<int>(board, "cursorX"), down = y - Private.Get<int>(board, "cursorY");
                if (right == 0 && down == 0)
                    return;
                game.Press(right != 0 ? (right > 0 ? Keys.Right : Keys.Left) : (down > 0 ? Keys.Down : Keys.Up));
            }
            Assert.Fail("the cursor did not reach " + x + "," + y);
        }

        internal void Select(Tile tile)
        {
            // Space acts on the cell under the cursor, so the tile is picked by its X and Y only.
            MoveTo(tile.X, tile.Y);
            game.Press(Keys.Space);
        }

        /// <summary>
        /// How far right the pointer goes while the stick is held half right for ten frames.
        /// </summary>
        protected float StickTravel()
        {
            float start = Private.Get<Vector2>(board, "pointer").X;
            // 0.5 becomes an axis value of (short)(0.5 * 32767) = 16383, held for ten frames of
            // 0.05 s and then set back to 0.
            game.HoldLeftStick(0.5f);
            game.Step(0.05, 10);
            game.HoldLeftStick(0);
            return Private.Get<Vector2>(board, "pointer").X - start;
        }

        /// <summary>
        /// Puts a field of the given tiles on the board.
        /// </summary>
        internal Field Board(params string[] tiles)
        {
            // Each string is "X Y Z Face", as read by Layout.
            board.Field = Layout(tiles);
            return board.Field;
        }
    }

    public class PlayTests : BoardTest
    {
        [Fact]
        public void TwoFreeMatchingTilesAreRemovedAndScore()
        {
            Open(0);
            Field field = board.Field;
            int count = field.Tiles.Count;
            // FindPair gives two free matching tiles of the dealt layout.
            Tile[] pair = field.FindPair();

            Select(pair[0]);
            Select(pair[1]);

            Assert.Equal(count - 2, field.Tiles.Count);
            Assert.DoesNotContain(pair[0], field.Tiles.Values);
            // With the move timer off, one pair scores 20.
            Assert.Equal(20, WorldRules.playerScore[0]);
            Assert.Equal(2, WorldRules.tilesRemoved);
        }

        [Fact]
        public void ACoveredTileCannotBeSelectedAndAMismatchTakesOverTheSelection()
        {
            Open(0);
            // C, at height 1, lies over B, and F, at height 1, lies over E.
            Field field = Board("0 0 0 A", "2 0 0 B", "3 0 1 C", "0 4 0 D", "10 4 0 E", "9 4 1 F");
            Select(field.Tiles[1]);
            // Selecting the covered B leaves nothing selected.
            Assert.Null(Private.Get<Tile>(board, "selectedTile"));

            Select(field.Tiles[0]);
            // A and D have different faces, so neither is removed and D becomes the selection.
            Select(field.Tiles[3]);
            Assert.Equal(6, field.Tiles.Count);
            Assert.Same(field.Tiles[3], Private.Get<Tile>(board, "selectedTile"));

            // The pointer picks the tile drawn under it: E, covered, then F.
            Mouse.SetPosition(510, 250);
            game.Press(Keys.Space);
            // The pointer is over the covered E, so the selection stays on D.
            Assert.Same(field.Tiles[3], Private.Get<Tile>(board, "selectedTile"));
            Mouse.SetPosition(460, 240);
            game.Press(Keys.Space);
            Assert.Same(field.Tiles[5], Private.Get<Tile>(board, "selectedTile"));
        }

        [Fact]
        public void HintShowsAFreePairAndHighlightDims()
        {
            Open(0);
            // B asks for a hint; hintTiles then holds its two tiles.
            game.Press(Keys.B);
            Tile[] hint = Private.Get<Tile[]>(board, "hintTiles");
            Assert.True(board.Field.IsFree(hint[0]) && board.Field.IsFree(hint[1]) && Field.Matches(hint[0], hint[1]));
            Assert.Equal((int)Messages.HintUsed, WorldRules.currentMessageIndex);

            // Y turns the highlight on.
            game.Press(Keys.Y);
            Assert.True(Private.Get<bool>(board, "highlightOn"));
            Assert.Equal((int)Messages.HilightUsed, WorldRules.currentMessageIndex);
        }

        [Fact]
        public void MoveTimerGivesABonusInTimeAndAPenaltyLate()
        {
            // Set before Open so the new game starts with the move timer running.
            WorldRules.moveTimerOn = true;
            Open(0);
            Field field = Board("0 0 0 A", "2 0 0 A", "0 4 0 B", "2 4 0 B", "0 8 0 C", "2 8 0 C");
            Select(field.Tiles[0]);
            Select(field.Tiles[1]);
            // A pair played in time scores 30, 10 more than the 20 it scores with the timer off.
            Assert.Equal(30, WorldRules.playerScore[0]);
            Assert.Equal((int)Messages.SpeedBonus, WorldRules.currentMessageIndex);

            // Pushes the game clock 31000 past the last move, so the next pair is late.
            WorldRules.gameClockTime += 31000;
            Select(field.Tiles[2]);
            Select(field.Tiles[3]);
            // The late pair adds only 10 (30 to 40).
            Assert.Equal(40, WorldRules.playerScore[0]);
            Assert.Equal((int)Messages.TimePenalty, WorldRules.currentMessageIndex);
        }

        /// <summary>
        /// Plays the pair A A, which leaves the row B C B C with only its ends free.
        /// </summary>
        void ReachADeadEnd()
        {
            Open(0);
            Field field = Board("0 0 0 B", "2 0 0 C", "4 0 0 B", "6 0 0 C", "0 4 0 A", "2 4 0 A");
            Select(field.Tiles[4]);
            Select(field.Tiles[5]);
            // Only the B at one end and the C at the other are free, and they do not match, so no
            // move is left.
            Assert.True(board.deadEndReached);
            // One more frame puts the dead-end message box on the stack.
            game.Step();
            Assert.NotNull(game.Top<MessageBoxScreen>());
        }

        [Fact]
        public void AReshuffleDealsTheFacesLeftAgainAndTakesAQuarterOffTheTotalScore()
        {
            ReachADeadEnd();
            // With 100, a quarter off gives exactly 75.
            WorldRules.playerTotalScore[0] = 100;
            Tile[] tiles = board.Field.Tiles.Values.ToArray();

            // Enter accepts the reshuffle.
            game.Press(Keys.Enter);
            Field field = board.Field;
            Assert.False(board.deadEndReached);
            Assert.Equal(75, WorldRules.playerTotalScore[0]);
            // The same tile objects stay on the board, and only the faces B, B, C, C are dealt
            // again.
            Assert.True(field.Tiles.Values.ToHashSet().SetEquals(tiles));
            Assert.Equal("BBCC", new string(field.Tiles.Values.Select(t => t.Face).OrderBy(f => f).ToArray()));
            // The new deal can be played out: tiles 0 and 1 match and are free, and taking tiles 2
            // and 3 then wins.
            Assert.Equal(PlayResult.ValidMove, field.Play(field.Tiles[0], field.Tiles[1]));
            Assert.Equal(PlayResult.ValidMove | PlayResult.Won, field.Play(field.Tiles[2], field.Tiles[3]));
        }

        [Fact]
        public void GivingUpAtADeadEndGoesToTheMainMenu()
        {
            ReachADeadEnd();
            // Escape at the dead-end message gives up.
            game.Press(Keys.Escape);
            Assert.Null(game.Top<LocalMahjongGameplayScreen>());
            Assert.NotNull(game.Top<MainMenuScreen>());
        }

        [Fact]
        public void PauseResumesAndQuits()
        {
            Open(0);
            game.Press(Keys.Escape);
            Assert.NotNull(game.Top<PauseMenuScreen>());
            game.Step(0.1, 15);
            // Enter picks the pause menu's first entry and resumes the same gameplay screen.
            game.Press(Keys.Enter);
            game.Step(0.1, 10);
            Assert.Null(game.Top<PauseMenuScreen>());
            Assert.Same(screen, game.Top<LocalMahjongGameplayScreen>());

            Quit();
            Assert.Null(game.Top<LocalMahjongGameplayScreen>());
            Assert.NotNull(game.Top<MainMenuScreen>());
        }
    }

    public class GameOverTests : BoardTest
    {
        /// <summary>
        /// Only player one's pad is set, holding just the given button; the state goes straight to
        /// HandleInput without reading any device.
        /// </summary>
        static InputState Pad(Buttons button)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button);
            return input;
        }

        GameOverScreen ClearTheBoard(int score = 0)
        {
            Open(0);
            // Set before the win, so the score decides whether the high scores open; 0 keeps them
            // closed and 1000 opens them.
            WorldRules.playerScore[0] = score;
            Field field = Board("0 0 0 A", "2 0 0 A");
            Select(field.Tiles[0]);
            Select(field.Tiles[1]);
            Assert.True(board.gameWon);
            // One frame after the win, the game-over screen takes the gameplay screen's place.
            game.Step();
            Assert.Null(game.Top<LocalMahjongGameplayScreen>());
            GameOverScreen over = game.Top<GameOverScreen>();
            // Ten seconds of game time before the test presses anything.
            game.Step(0.1, 100);
            return over;
        }

        [Fact]
        public void YPlaysANewDeal()
        {
            GameOverScreen over = ClearTheBoard();
            Assert.Null(game.Top<HighScoreScreen3>());
            // Y starts a new gameplay screen, a different instance from the one that was won.
            over.HandleInput(Pad(Buttons.Y));
            LocalMahjongGameplayScreen next = game.Top<LocalMahjongGameplayScreen>();
            Assert.NotNull(next);
            Assert.NotSame(screen, next);
            Assert.Null(game.Top<GameOverScreen>());
        }

        [Fact]
        public void XQuitsToTheMainMenu()
        {
            GameOverScreen over = ClearTheBoard();
            over.HandleInput(Pad(Buttons.X));
            Assert.Null(game.Top<GameOverScreen>());
            Assert.NotNull(game.Top<MainMenuScreen>());
        }

        [Fact]
        public void AnEffectBurstsInItsOwnBlendModeAndDiesAfterItsLife()
        {
            ParticleEffectManager particles = new ParticleEffectManager(game.Screens.Content);
            // Its particles are read from the XML file under the game's content.
            particles.RegisterParticleEffect(ParticleEffectType.FireworkExplosion, "Particles/fireworkExplosion.xml", 2);
            // Its sparks fly at most 260 pixels a second, so in 0.5 s none leaves this target.
            RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 320, 320);

            // Draws only the effects of the given blend mode into the cleared target and counts
            // the pixels that are no longer transparent.
            Func<SpriteBlendMode, int> lit = mode =>
            {
                game.GraphicsDevice.SetRenderTarget(target);
                // Clearing to transparent makes any lit pixel come from the particles.
                game.GraphicsDevice.Clear(Color.Transparent);
                game.Screens.SpriteBatch.Begin();
                particles.Draw(game.Screens.SpriteBatch, mode);
                game.Screens.SpriteBatch.End();
                // The back buffer is restored so the game's own frames draw to the screen again.
                game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixels = new Color[320 * 320];
                target.GetData(pixels);
                return pixels.Count(c => c != Color.Transparent);
            };

            Assert.Equal(0, lit(SpriteBlendMode.Additive));
            particles.SpawnEffect(ParticleEffectType.FireworkExplosion, new Vector2(160, 160));
            Assert.True(lit(SpriteBlendMode.Additive) > 0);
            // The firework is additive, so drawing the alpha-blended effects draws nothing.
            Assert.Equal(0, lit(SpriteBlendMode.AlphaBlend));

            particles.Update(0.5f);
            Assert.True(lit(SpriteBlendMode.Additive) > 0);
            // 0.5 s plus 1.2 s is 1.7 s, and after that no spark of the burst is left.
            particles.Update(1.2f);
            Assert.Equal(0, lit(SpriteBlendMode.Additive));
        }

        [Fact]
        public void AHighTotalOpensTheHighScores()
        {
            ClearTheBoard(1000);
            Assert.NotNull(game.Top<HighScoreScreen3>());
        }
    }

    public class EditTests : BoardTest
    {
        [Fact]
        public void PlaceRemoveSaveLoadAndPlayALayout()
        {
            // Main menu entry 4 opens the editor on an empty board.
            Open(4);
            Assert.Equal(PanelMode.Edit, board.Mode);
            Assert.Empty(board.Field.Tiles);

            MoveTo(4, 4);
            // The first Space places a tile; with an odd count, P is refused.
            game.Press(Keys.Space);
            game.Press(Keys.P);
            Assert.Equal((int)Messages.LayoutMustBeEven, WorldRules.currentMessageIndex);
            Assert.False(board.PlayEditedLevel);

            // A second Space on the same cell stacks a tile at height 1.
            game.Press(Keys.Space);
            Assert.Contains(board.Field.Tiles.Values, t => t.X == 4 && t.Y == 4 && t.Z == 1);
            MoveTo(6, 4);
            // Two more tiles at 6,4 make four.
            game.Press(Keys.Space, Keys.Space);
            Assert.Equal(4, board.Field.Tiles.Count);

            // Positions in the board's order, compared after loading to check the layout comes
            // back unchanged and in the same order.
            var placed = board.Field.Tiles.Values.Select(t => (t.X, t.Y, t.Z)).ToArray();
            // Y saves into slot 0, the file MyLayout0.sav.
            game.Press(Keys.Y);
            Assert.True(File.Exists(Path.Combine(SavedGames, "MyLayout0.sav")));
            // X takes one tile away, leaving three.
            game.Press(Keys.X);
            Assert.Equal(3, board.Field.Tiles.Count);

            // B loads slot 0, bringing back the four saved tiles.
            game.Press(Keys.B);
            Assert.Equal(placed, board.Field.Tiles.Values.Select(t => (t.X, t.Y, t.Z)));

            // PageUp moves to slot 1, which has no file, so B loads nothing.
            game.Press(Keys.PageUp, Keys.B);
            Assert.Equal(1, WorldRules.currentSaveSlot);
            Assert.Equal((int)Messages.NoFileFound, WorldRules.currentMessageIndex);

            // With four tiles, P switches the editor to play and deals faces onto the layout.
            game.Press(Keys.P);
            Assert.Equal(PanelMode.Play, board.Mode);
            Assert.True(board.Field.Tiles.Values.All(t => t.Face != 'r'));
        }
    }
}
