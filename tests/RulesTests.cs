/*
 * Checks core rules on small hand-built fields and on every shipped layout: which tiles are free,
 * which faces pair up, which plays Field.Play refuses, and that each layout file deals a game that
 * can be cleared.
 */
using System.IO;
using System.Linq;
using MahjongMoves;
using Xunit;

namespace MahjongMoves.Tests
{
    public class RulesTests : GameTest
    {
        [Fact]
        public void AFreeTileHasNothingOnTopAndOneSideOpen()
        {
            // B between A and C (half a row lower), and apart from them E lying half over D.
            Field field = Layout("0 0 0 A", "2 1 0 B", "4 0 0 C", "10 0 0 D", "11 1 1 E");
            // B has neighbours on both sides, so it is blocked, while A has its left side open.
            Assert.False(field.IsFree(field.Tiles[1]));
            Assert.True(field.IsFree(field.Tiles[0]));
            // D is covered by E, which lies one level up across half of it.
            Assert.False(field.IsFree(field.Tiles[3]));
            Assert.True(field.IsFree(field.Tiles[4]));
        }

        [Fact]
        public void TilesMatchByFaceOrAsSeasonsOrFlowers()
        {
            Field field = Layout("0 0 0 A", "2 0 0 A", "4 0 0 b", "6 0 0 e", "8 0 0 k", "10 0 0 n", "12 0 0 B");
            Tile[] t = field.Tiles.Values.ToArray();
            Assert.True(Field.Matches(t[0], t[1]));
            // b pairs with e and k pairs with n even though their letters differ, but b with k
            // does not, and neither does A with B.
            Assert.True(Field.Matches(t[2], t[3]));
            Assert.True(Field.Matches(t[4], t[5]));
            Assert.False(Field.Matches(t[2], t[4]));
            Assert.False(Field.Matches(t[0], t[6]));
        }

        [Fact]
        public void PlayRefusesTheSameTileAndACoveredOne()
        {
            Field field = Layout("0 0 0 A", "2 0 0 A", "2 0 1 B");
            Assert.Equal(PlayResult.InvalidMove, field.Play(field.Tiles[0], field.Tiles[0]));
            Assert.Equal(PlayResult.CanNotMoveTile, field.Play(field.Tiles[0], field.Tiles[1]));
            // Neither refused play removes a tile.
            Assert.Equal(3, field.Tiles.Count);
        }

        [Fact]
        public void EveryShippedLayoutDealsAClearableGame()
        {
            Assert.True(WorldRules.LayoutPaths.Length >= 4);
            foreach (string path in WorldRules.LayoutPaths)
            {
                int tiles = File.ReadAllLines(path).Count(l => l.Trim().Length > 0);
                Assert.True(tiles % 2 == 0 && tiles <= 144, path);

                // The test passes only if the generator, with its last argument true, numbers the
                // tiles so that keys 2k and 2k+1 form the k-th pair of a clearing order.
                Field field = new Field(new ReverseGenerator(path, TileNames, true));
                Assert.Equal(tiles, field.Tiles.Count);
                for (int k = 0; k < tiles / 2; k++)
                {
                    PlayResult result = field.Play(field.Tiles[2 * k], field.Tiles[2 * k + 1]);
                    // PlayResult is a flag set, so any result carrying ValidMove counts.
                    Assert.True((result & PlayResult.ValidMove) != 0, path + " pair " + k + ": " + result);
                }
                Assert.Empty(field.Tiles);
            }
        }
    }
}
