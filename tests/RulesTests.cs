using System.IO;
using System.Linq;
using MahjongMoves;
using Xunit;

namespace MahjongMoves.Tests
{
    public class RulesTests : GameTest
    {
        const string TileNames = "content/textures/mahjong/oldtiles/mytilenames.txt";

        Field Layout(params string[] tiles)
        {
            Directory.CreateDirectory(saves);
            string file = Path.Combine(saves, "rules.lay");
            File.WriteAllLines(file, tiles.Select(t => t.Substring(0, t.LastIndexOf(' '))));
            Field field = new Field(new ReverseGenerator(file, TileNames, false));
            for (int i = 0; i < tiles.Length; i++)
                field.Tiles[i].Face = tiles[i][tiles[i].Length - 1];
            return field;
        }

        [Fact]
        public void AFreeTileHasNothingOnTopAndOneSideOpen()
        {
            Field field = Layout("0 0 0 A", "2 0 0 B", "4 0 0 C", "3 1 1 D", "10 0 0 E", "12 1 0 F");
            Assert.True(field.IsFree(field.Tiles[0]));
            Assert.False(field.IsFree(field.Tiles[1]));
            Assert.False(field.IsFree(field.Tiles[2]));
            Assert.True(field.IsFree(field.Tiles[3]));

            Field row = Layout("0 0 0 A", "2 0 0 B", "4 0 0 C");
            Assert.False(row.IsFree(row.Tiles[1]));
            Assert.True(row.IsFree(row.Tiles[2]));
            Assert.True(field.IsFree(field.Tiles[4]) && field.IsFree(field.Tiles[5]));
        }

        [Fact]
        public void TilesMatchByFaceOrAsSeasonsOrFlowers()
        {
            Field field = Layout("0 0 0 A", "2 0 0 A", "4 0 0 b", "6 0 0 e", "8 0 0 k", "10 0 0 n", "12 0 0 B");
            Tile[] t = field.Tiles.Values.ToArray();
            Assert.True(Field.Matches(t[0], t[1]));
            Assert.True(Field.Matches(t[2], t[3]));
            Assert.True(Field.Matches(t[4], t[5]));
            Assert.False(Field.Matches(t[2], t[4]));
            Assert.False(Field.Matches(t[0], t[6]));
        }

        [Fact]
        public void PlayReportsEachOutcome()
        {
            Field field = Layout("0 0 0 A", "2 0 0 B", "4 0 0 A", "2 0 1 A", "0 4 0 C", "2 4 0 C");
            Tile[] t = field.Tiles.Values.ToArray();
            Assert.Equal(PlayResult.InvalidMove, field.Play(t[0], t[0]));
            Assert.Equal(PlayResult.CanNotMoveTile, field.Play(t[0], t[1]));
            Assert.Equal(PlayResult.DifferentTypes, field.Play(t[0], t[4]));
            Assert.Equal(PlayResult.ValidMove, field.Play(t[0], t[3]));
            Assert.Equal(PlayResult.ValidMove | PlayResult.NoFurtherMoves, field.Play(t[4], t[5]));

            Field last = Layout("0 0 0 A", "2 0 0 A");
            Assert.Equal(PlayResult.ValidMove | PlayResult.Won, last.Play(last.Tiles[0], last.Tiles[1]));
        }

        static void ClearInDealtOrder(Field field)
        {
            int pairs = field.Tiles.Count / 2;
            for (int k = 0; k < pairs; k++)
            {
                PlayResult result = field.Play(field.Tiles[2 * k], field.Tiles[2 * k + 1]);
                Assert.True((result & PlayResult.ValidMove) != 0, "pair " + k + ": " + result);
            }
            Assert.Empty(field.Tiles);
        }

        [Fact]
        public void EveryShippedLayoutDealsAClearableGame()
        {
            Assert.True(WorldRules.LayoutPaths.Length >= 4);
            foreach (string path in WorldRules.LayoutPaths)
            {
                int tiles = File.ReadAllLines(path).Count(l => l.Trim().Length > 0);
                Assert.True(tiles % 2 == 0 && tiles <= 144, path);

                Field field = new Field(new ReverseGenerator(path, TileNames, true));
                Assert.Equal(tiles, field.Tiles.Count);
                ClearInDealtOrder(field);
            }
        }

        [Fact]
        public void ScrambleKeepsThePositionsAndCanBeCleared()
        {
            Field field = new Field(new ReverseGenerator(WorldRules.LayoutPaths[0], TileNames, true));
            field.Play(field.Tiles[0], field.Tiles[1]);
            var positions = field.Tiles.Values.Select(t => (t.X, t.Y, t.Z)).OrderBy(p => p).ToArray();

            field = field.Generator.Scramble(field);
            Assert.Equal(positions, field.Tiles.Values.Select(t => (t.X, t.Y, t.Z)).OrderBy(p => p));
            ClearInDealtOrder(field);
        }

        [Fact]
        public void TheSavedLayoutIsReadSkippingUnusedEntries()
        {
            WorldRules.tileLayout = new WorldRules.TileLayoutData(400);
            for (int i = 0; i < 400; i++)
                WorldRules.tileLayout.tileX[i] = -1;
            (int, int, int)[] tiles = { (4, 4, 0), (6, 4, 0), (5, 4, 1) };
            for (int i = 0; i < tiles.Length; i++)
                (WorldRules.tileLayout.tileX[i], WorldRules.tileLayout.tileY[i], WorldRules.tileLayout.tileZ[i]) = tiles[i];

            Field field = new Field(new ReverseGenerator());
            Assert.Equal(tiles, field.Tiles.Values.Select(t => (t.X, t.Y, t.Z)));
        }
    }
}
