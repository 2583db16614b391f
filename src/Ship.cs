/*
 * A player's ship: the gameplay object that owns the projectiles it fires.
 */
namespace MahjongMoves
{
    public class Ship : GameplayObject
    {
    }
}
