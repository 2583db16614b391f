/*
 * Gives fired shots their shared behaviour. Each shot starts at its owner's position, moving along
 * the given direction. It counts down an optional lifetime every frame and dies when that runs out
 * or when it touches something. On a hit it damages the target directly, then Die asks
 * CollisionManager for an explosion at its position using the same damage and radius. Subclasses
 * set the damage, radius, lifetime and owner rule, and supply their own drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace MahjongMoves
{
    public abstract class Projectile : GameplayObject
    {
        /// <summary>
        /// Kept for the whole flight so that collisions can skip the launcher and the other shots
        /// it fired.
        /// </summary>
        protected Ship owner;
        /// <summary>
        /// Get the entity which launched this projectile
        /// </summary>
        public Ship Owner { get { return owner; } }

        /// <summary>
        /// Damage caused by the projectile
        /// </summary>
        protected float damageAmount = 0;

        /// <summary>
        /// Range of the explosion that occurs when the projectile hits something.
        /// </summary>
        protected float damageRadius = 0;

        /// <summary>
        /// Whether the projectile can damage the ship that launched it.
        /// </summary>
        protected bool damageOwner = true;

        /// <summary>
        /// Duration of the projectile in seconds.
        /// </summary>
        protected float duration = 0;

        /// <summary>
        /// Create a new projectile
        /// </summary>
        /// <param name="owner">Entity that owns the projectile</param>
        /// <param name="direction">Velocity of the projectile, also used for its rotation</param>
        protected Projectile(Ship owner, Vector2 direction)
        {
            // The owner's position is read below, so a null owner has to be rejected before that
            // line.
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.velocity = direction;
            this.position = owner.Position;

            // The dot product with UnitY is the cosine of the angle from the +Y axis, and Acos
            // returns it in 0 to π with no side. For example, direction (1, 0) gives π/2 and the X
            // check below turns it into -π/2, while (-1, 0) keeps π/2.
            this.rotation = (float)Math.Acos(Vector2.Dot(Vector2.UnitY, direction));

            if (direction.X > 0)
                rotation = -rotation;
        }

        /// <summary>
        /// Called every frame while the projectile is alive.
        /// </summary>
        /// <param name="elapsedTime">Seconds elapsed since the last call</param>
        public override void Update(float elapsedTime)
        {
            // A duration of zero means there is no time limit. Once the duration drops below zero
            // the shot dies and is no longer counted down. For example, 0.05 left with 0.1 elapsed
            // gives -0.05 and a death.
            if (duration > 0)
            {
                duration -= elapsedTime;
                if (duration < 0)
                    Die(null, false);
            }

            base.Update(elapsedTime);
        }

        /// <summary>
        /// Called when the projectile collides with an entity.
        /// </summary>
        /// <param name="target">The entity with which the projectile collided.</param>
        /// <returns>Whether the collision should be resolved.</returns>
        public override bool Touch(GameplayObject target)
        {
            if (target != null)
            {
                if (target is PowerUp)
                    return false; // power-ups are not hit by projectiles

                if (!damageOwner && target == owner)
                    return false; // never resolve a collision with the owner

                Projectile p = target as Projectile;
                if (p != null && p.Owner == Owner)
                    return false; // never resolve a collision with another projectile fired by the same entity

                // Filtered targets return early, so they take no damage and do not end the shot.
                // Any other target takes this direct hit before the explosion that Die triggers.
                target.Damage(this, damageAmount);
            }

            // kill ourself on impact
            Die(target, false);

            return base.Touch(target);
        }

        /// <summary>
        /// Called when the projectile intersects a target or its duration has expired.
        /// </summary>
        /// <param name="source">The entity that killed the projectile if any.</param>
        /// <param name="cleanupOnly">True if this is not an actual death but just the removal of a projectile that is out-of-bounds.</param>
        public override void Die(GameplayObject source, bool cleanupOnly)
        {
            // produce a cool explosion effect
            if (active)
            {
                // Out-of-bounds removal makes no explosion, and there is no explosion unless the
                // shot is still active. base.Die runs in every case.
                if (!cleanupOnly)
                    CollisionManager.Explode(this, source, damageAmount, Position, damageRadius, damageOwner);
            }

            base.Die(source, cleanupOnly);
        }

        /// <summary>
        /// Overridden in subclass so that projectiles can draw themselves appropriately.
        /// </summary>
        /// <param name="elapsedTime">Seconds elapsed since last frame.</param>
        /// <param name="spriteBatch">Sprite batch to use when drawing.</param>
        public abstract void Draw(float elapsedTime, SpriteBatch spriteBatch);
    }
}
