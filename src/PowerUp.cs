/*
 * A power-up: a gameplay object that projectiles pass through.
 */
namespace MahjongMoves
{
    public class PowerUp : GameplayObject
    {
    }
}
