/*
 * Lists wall styles from None to Three, each member's value matching its count, 0 to 3.
 */
namespace MahjongMoves
{
    public enum WallStyle
    {
        None,
        One,
        Two,
        Three,
    }
}
