/*
 * Names the fonts for tiles, messages, edges, mouse pointers and general text. Members take
 * implicit values in declaration order.
 */
namespace MahjongMoves
{
    public enum FontStyle
    {
        grade_Tiles,
        MahjongMessages,
        MahjongEdges,
        /// <summary>
        /// Mahjong1 through Mahjong19 hold the consecutive values 3 to 21, so inserting a member
        /// above them renumbers every later font.
        /// </summary>
        Mahjong1,
        Mahjong2,
        Mahjong3,
        Mahjong4,
        Mahjong5,
        Mahjong6,
        Mahjong7,
        Mahjong8,
        Mahjong9,
        Mahjong10,
        Mahjong11,
        Mahjong12,
        Mahjong13,
        Mahjong14,
        Mahjong15,
        Mahjong16,
        Mahjong17,
        Mahjong18,
        Mahjong19,
        MousePointers,
        Small,
        Large,
        RoundsFont,
        Font01
    }
}
