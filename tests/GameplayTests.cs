using System.IO;
using System.Linq;
using MahjongMoves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MahjongMoves.Tests
{
    /// <summary>
    /// A game or the editor opened from the main menu, played with the keyboard.
    /// </summary>
    public abstract class BoardTest : GameTest
    {
        protected LocalMahjongGameplayScreen screen;
        internal PanelView board;

        protected void Open(int menuEntry)
        {
            ToMainMenu();
            for (int i = 0; i < menuEntry; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
            screen = game.Top<LocalMahjongGameplayScreen>();
            board = Private.Get<PanelView>(screen, "panelView");
            game.Step(0.1, 25);
        }

        /// <summary>
        /// Moves the cursor onto the cell with the arrow keys.
        /// </summary>
        protected void MoveTo(int x, int y)
        {
            while (Private.Get<int>(board, "cursorX") != x)
                game.Press(Private.Get<int>(board, "cursorX") < x ? Keys.Right : Keys.Left);
            while (Private.Get<int>(board, "cursorY") != y)
                game.Press(Private.Get<int>(board, "cursorY") < y ? Keys.Down : Keys.Up);
        }

        internal void Select(Tile tile)
        {
            MoveTo(tile.X, tile.Y);
            game.Press(Keys.Space);
        }

        /// <summary>
        /// A board of the given tiles "X Y Z Face", dealt by the field's own generator.
        /// </summary>
        internal Field Board(params string[] tiles)
        {
            string layout = Path.Combine(saves, "test.lay");
            Directory.CreateDirectory(saves);
            File.WriteAllLines(layout, tiles.Select(t => t.Substring(0, t.LastIndexOf(' '))));
            Field field = new Field(new ReverseGenerator(layout, "content/textures/mahjong/oldtiles/mytilenames.txt", false));
            for (int i = 0; i < tiles.Length; i++)
                field.Tiles[i].Face = tiles[i][tiles[i].Length - 1];
            board.Field = field;
            return field;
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
            Tile[] pair = field.FindPair();

            Select(pair[0]);
            Select(pair[1]);

            Assert.Equal(count - 2, field.Tiles.Count);
            Assert.DoesNotContain(pair[0], field.Tiles.Values);
            Assert.Equal(20, WorldRules.playerScore[0]);
            Assert.Equal(2, WorldRules.tilesRemoved);
        }

        [Fact]
        public void ACoveredTileCannotBeSelectedAndAMismatchTakesOverTheSelection()
        {
            Open(0);
            Field field = Board("0 0 0 A", "2 0 0 B", "3 0 1 C", "0 4 0 D");
            Select(field.Tiles[1]);
            Assert.Null(Private.Get<Tile>(board, "selectedTile"));

            Select(field.Tiles[0]);
            Select(field.Tiles[3]);
            Assert.Equal(4, field.Tiles.Count);
            Assert.Same(field.Tiles[3], Private.Get<Tile>(board, "selectedTile"));
        }

        [Fact]
        public void HintShowsAFreePairAndHighlightDims()
        {
            Open(0);
            game.Press(Keys.B);
            Tile[] hint = Private.Get<Tile[]>(board, "hintTiles");
            Assert.True(board.Field.IsFree(hint[0]) && board.Field.IsFree(hint[1]) && Field.Matches(hint[0], hint[1]));
            Assert.Equal((int)Messages.HintUsed, WorldRules.currentMessageIndex);

            game.Press(Keys.Y);
            Assert.True(Private.Get<bool>(board, "highlightOn"));
            Assert.Equal((int)Messages.HilightUsed, WorldRules.currentMessageIndex);
        }

        [Fact]
        public void MoveTimerGivesABonusInTimeAndAPenaltyLate()
        {
            WorldRules.moveTimerOn = true;
            Open(0);
            Field field = Board("0 0 0 A", "2 0 0 A", "0 4 0 B", "2 4 0 B", "0 8 0 C", "2 8 0 C");
            Select(field.Tiles[0]);
            Select(field.Tiles[1]);
            Assert.Equal(30, WorldRules.playerScore[0]);
            Assert.Equal((int)Messages.SpeedBonus, WorldRules.currentMessageIndex);

            WorldRules.gameClockTime += 31000;
            Select(field.Tiles[2]);
            Select(field.Tiles[3]);
            Assert.Equal(40, WorldRules.playerScore[0]);
            Assert.Equal((int)Messages.TimePenalty, WorldRules.currentMessageIndex);
            WorldRules.moveTimerOn = false;
        }

        /// <summary>
        /// Plays the one pair of a row A B C A, which leaves B and C.
        /// </summary>
        void ReachADeadEnd()
        {
            Open(0);
            Field field = Board("0 0 0 A", "2 0 0 B", "4 0 0 C", "6 0 0 A");
            Select(field.Tiles[0]);
            Select(field.Tiles[3]);
            Assert.True(board.deadEndReached);
            game.Step();
            Assert.NotNull(game.Top<MessageBoxScreen>());
        }

        [Fact]
        public void ADeadEndOffersAReshuffleThatCostsAQuarter()
        {
            ReachADeadEnd();

            game.Press(Keys.Enter);
            Assert.False(board.deadEndReached);
            Assert.Equal(15, WorldRules.playerScore[0]);
            Assert.NotNull(board.Field.FindPair());
        }

        [Fact]
        public void GivingUpAtADeadEndGoesToTheMainMenu()
        {
            ReachADeadEnd();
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
            game.Press(Keys.Enter);
            game.Step(0.1, 10);
            Assert.Null(game.Top<PauseMenuScreen>());
            Assert.Same(screen, game.Top<LocalMahjongGameplayScreen>());

            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            game.Press(Keys.Down, Keys.Enter);
            game.Step(0.1, 10);
            Assert.Null(game.Top<LocalMahjongGameplayScreen>());
            Assert.NotNull(game.Top<MainMenuScreen>());
        }
    }

    public class GameOverTests : BoardTest
    {
        static InputState Pad(Buttons button)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button), new GamePadDPad());
            return input;
        }

        GameOverScreen ClearTheBoard()
        {
            Open(0);
            Field field = Board("0 0 0 A", "2 0 0 A");
            Select(field.Tiles[0]);
            Select(field.Tiles[1]);
            Assert.True(board.gameWon);
            game.Step();
            Assert.Null(game.Top<LocalMahjongGameplayScreen>());
            GameOverScreen over = game.Top<GameOverScreen>();
            game.Step(0.1, 100);
            return over;
        }

        [Fact]
        public void YPlaysANewDeal()
        {
            GameOverScreen over = ClearTheBoard();
            Assert.Null(game.Top<HighScoreScreen3>());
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
        public void AHighTotalOpensTheHighScores()
        {
            Open(0);
            WorldRules.playerScore[0] = 1000;
            Field field = Board("0 0 0 A", "2 0 0 A");
            Select(field.Tiles[0]);
            Select(field.Tiles[1]);
            game.Step(0.1, 100);
            Assert.NotNull(game.Top<HighScoreScreen3>());
        }
    }

    public class EditTests : BoardTest
    {
        [Fact]
        public void PlaceRemoveSaveLoadAndPlayALayout()
        {
            Open(4);
            Assert.Equal(PanelMode.Edit, board.Mode);
            Assert.Empty(board.Field.Tiles);

            MoveTo(4, 4);
            game.Press(Keys.Space);
            game.Press(Keys.P);
            Assert.Equal((int)Messages.LayoutMustBeEven, WorldRules.currentMessageIndex);
            Assert.False(board.PlayEditedLevel);

            game.Press(Keys.Space);
            Assert.Contains(board.Field.Tiles.Values, t => t.X == 4 && t.Y == 4 && t.Z == 1);
            MoveTo(6, 4);
            game.Press(Keys.Space, Keys.Space);
            Assert.Equal(4, board.Field.Tiles.Count);

            game.Press(Keys.Y);
            Assert.True(File.Exists(Path.Combine(saves, "MahjongMoves", "SavedGames", "MahjongMoves", "MyLayout0.sav")));
            game.Press(Keys.X);
            Assert.Equal(3, board.Field.Tiles.Count);

            game.Press(Keys.B);
            Assert.Equal(4, board.Field.Tiles.Count);

            game.Press(Keys.PageUp, Keys.B);
            Assert.Equal(1, WorldRules.currentSaveSlot);
            Assert.Equal((int)Messages.NoFileFound, WorldRules.currentMessageIndex);

            game.Press(Keys.P);
            Assert.Equal(PanelMode.Play, board.Mode);
            Assert.True(board.Field.Tiles.Values.All(t => t.Face != 'r'));
        }
    }
}
