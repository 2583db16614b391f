/*
 * Names three fonts, numbered 0 to 2 in declaration order.
 */
namespace MahjongMoves
{
    public enum SFName
    {
        BBTinyFont,
        BBFont,
        BBLrgFont,
    }
}
