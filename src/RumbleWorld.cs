/*
 * The world that the gameplay objects live in.
 */
namespace MahjongMoves
{
    public class RumbleWorld
    {
    }
}
