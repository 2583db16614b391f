/*
 * One tile of a layout. X and Y are cells of the 34 x 20 grid that WorldRules.DrawOrderGrid2
 * numbers; a tile covers X..X+1 and Y..Y+1, and Z is its layer. Its face is a glyph of
 * Font.MAHJONGCHARACTERS, drawn from the tile fonts.
 */
namespace MahjongMoves
{
    class Tile
    {
        #region Properties

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Z { get; private set; }

        /// <summary>
        /// 'r' is the blank face of a tile that has not been dealt.
        /// </summary>
        public char Face { get; set; }

        /// <summary>
        /// Worked out by the field: no tile lies on it and one side is open.
        /// </summary>
        public bool Free { get; set; }

        #endregion

        public Tile(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
            Face = 'r';
        }
    }
}
