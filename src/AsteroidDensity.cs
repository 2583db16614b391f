/*
 * Ranks asteroid density from None (0) up to High (3), numbered in declaration order.
 */
namespace MahjongMoves
{
    public enum AsteroidDensity
    {
        None,
        Low,
        Medium,
        High
    }
}
