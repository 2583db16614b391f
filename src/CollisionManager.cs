/*
 * Keeps the gameplay objects that take part in collisions. Objects join when they are initialized
 * and are queued for removal when they die. Explode damages every object within the radius of an
 * explosion.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MahjongMoves
{
    public static class CollisionManager
    {
        public class GameplayObjectCollection : List<GameplayObject>
        {
            List<GameplayObject> pendingRemovals = new List<GameplayObject>();

            public void QueuePendingRemoval(GameplayObject gameplayObject)
            {
                pendingRemovals.Add(gameplayObject);
            }
        }

        public static GameplayObjectCollection Collection = new GameplayObjectCollection();

        /// <summary>
        /// Damages the live objects within the radius, other than the source and the target that
        /// it hit directly, and other than the source's owner unless damageOwner is set.
        /// </summary>
        public static void Explode(GameplayObject source, GameplayObject target, float damageAmount,
                                   Vector2 position, float damageRadius, bool damageOwner)
        {
            Projectile projectile = source as Projectile;

            foreach (GameplayObject gameplayObject in Collection.ToArray())
            {
                if (!gameplayObject.Active || gameplayObject == source || gameplayObject == target)
                    continue;
                if (!damageOwner && projectile != null && gameplayObject == projectile.Owner)
                    continue;
                if (Vector2.Distance(gameplayObject.Position, position) <= damageRadius + gameplayObject.Radius)
                    gameplayObject.Damage(source, damageAmount);
            }
        }
    }
}
