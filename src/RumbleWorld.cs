/*
 * The world of the gameplay objects; the gameplay screen only declares one.
 */
namespace MahjongMoves
{
    public class RumbleWorld
    {
    }
}
