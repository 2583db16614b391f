/*
 * Names the particle effects: spawns, explosions, trails, pair-found bursts and a message effect.
 * Members are numbered 0 to 11 in declaration order.
 */
namespace MahjongMoves
{
    public enum ParticleEffectType
    {
        ShipSpawn,
        ShipExplosion,
        RocketTrail,
        RocketExplosion,
        MineExplosion,
        LaserExplosion,
        FireworkExplosion,
        FireworkExplosion2,
        FireworkExplosion3,
        PairFound1,
        PairFound2,
        ShowMessage
    }
}
