/*
 * Provides a base for game objects that occupy a circle in 2D space, holding centre position,
 * velocity, facing angle, radius, mass and a per-frame collision flag. Initialize marks the object
 * active and adds it to CollisionManager.Collection; Die clears the flag and queues the object for
 * removal from that collection, and the active flag keeps each of those steps from running twice.
 * Each frame, Update clears the collision flag, and Draw renders a supplied sprite centred on the
 * position, rotated and scaled so its shorter side matches the diameter. Touch and Damage give
 * default answers that subclasses override.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    /// <summary>
    /// A class for any object that is to exist in physical space. Place these into
    /// the collection, and the CollisionManager will handle it from there.
    /// </summary>
    public abstract class GameplayObject
    {
        #region Protected Fields

        /// <summary>
        /// Set only by Initialize and cleared only by Die; it is what stops the object from being
        /// added to the collection, or queued for removal from it, more than once.
        /// </summary>
        protected bool active = false;

        // A vector to indicate the location of the center of the object
        protected Vector2 position = Vector2.Zero;

        // A vector indicating the direction where the object is going
        protected Vector2 velocity = Vector2.Zero;

        // An angle indicating that direction where the object is facing, in radians
        protected float rotation = 0;

        // A scalar value, half the width of the circle that defines this object
        protected float radius = 1f;

        // Every object has a mass, indicating how hard is it to move it
        // - the larger the mass, the larger the inertia
        // - a mass of 0 means "immovable"
        protected float mass = 1f;

        // Flag to see if this object has collided this frame
        protected bool collidedThisFrame = false;

        #endregion


        #region Public Fields
        /// <summary>
        /// Read-only to callers, so only Initialize, Die or a subclass can change whether the
        /// object is registered.
        /// </summary>
        public bool Active
        {
            get { return active; }
        }

        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public Vector2 Velocity
        {
            get
            {
                return velocity;
            }
            set
            {
                // Only NaN is rejected, in either component; infinite values still pass and are
                // stored.
                if (float.IsNaN(value.X) || float.IsNaN(value.Y))
                {
                    throw new ArgumentException("Velocity was NaN");
                }

                velocity = value;
            }
        }

        public float Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }

        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
            }
        }

        /// <summary>
        /// There is no setter, so the starting mass of 1 can only be changed by a subclass writing
        /// the field.
        /// </summary>
        public float Mass
        {
            get
            {
                return mass;
            }
        }

        // We are adding these collision flags to prevent rapid-fire
        // collisions between two objects that have been moved apart only a small distance.
        public bool CollidedThisFrame
        {
            get
            {
                return collidedThisFrame;
            }
            set
            {
                collidedThisFrame = value;
            }
        }

        #endregion


        protected GameplayObject()
        {
        }


        /// <summary>
        /// Activates this object and adds it to the CollisionManager collection,
        /// which will handle collisions from here.
        /// </summary>
        public virtual void Initialize()
        {
            // A second call while active does nothing, so the object appears in the collection at
            // most once per activation; after Die it can be initialized and added again.
            if (!active)
            {
                active = true;

                CollisionManager.Collection.Add(this);
            }
        }


        /// <summary>
        /// For now use this for all collidable objects; the
        /// collision engine will just handle everything.
        /// It updates the collisionOcurredThisFrame flag, used in collision detection.
        /// </summary>
        /// <param name="elapsedTime">A float containing the number of seconds elapsed since the last Update</param>
        public virtual void Update(float elapsedTime)
        {
            // We are adding these collision flags to prevent rapid-fire
            // collisions between two objects that have been moved apart only a small distance.
            CollidedThisFrame = false;
        }


        /// <summary>
        /// This method should be called once from the subclass's Draw method, 
        /// with any desired modifications.  If it isn't called, the object will
        /// be invisible.
        /// I am putting it here to avoid the need to copy it in all the derived classes.
        /// </summary>
        /// <param name="elapsedTime">A float containing the number of seconds elapsed since the last Update</param>
        public virtual void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite, Rectangle? sourceRectangle, Color color)
        {
            // Nothing is drawn if either the batch or the sprite is null. For example, radius 32
            // with a 128 by 64 sprite gives a scale of 2 * 32 / 64 = 1.0. The 64-pixel side then
            // spans the 64-pixel diameter and the 128-pixel side extends past the circle. The
            // origin at half width and height makes position the sprite's centre and the pivot for
            // rotation.
            if ((spriteBatch != null) && (sprite != null))
            {
                // D: Place the sprite on the screen at its current position , with any desired modifications.
                spriteBatch.Draw(sprite, position, sourceRectangle, color, rotation, 
                    new Vector2(sprite.Width / 2.0f, sprite.Height / 2.0f),      // the origin of the sprite is its center, not its upper-left corner
                      2.0f * radius / MathHelper.Min(sprite.Width, sprite.Height),  // scale sprite to represent approximately a circle of the object's radius
                      SpriteEffects.None,
                      0);  // a layerDepth
            }
        }

        /// <summary>
        /// This is called from the collision manager, if two objects are close enough to possibly
        /// collide.  Default method to indicate that a "good enough" collision has occurred.
        /// </summary>
        /// <param name="target">A GameplayObject object with which we will be touching</param>
        public virtual bool Touch(GameplayObject target)
        {
            // Returning true means every pair the collision manager passes in counts as a
            // collision unless a subclass overrides this with a closer test.
            return true;
        }


        /// <summary>
        /// This is called when the object has been damaged.
        /// </summary>
        /// <param name="source">A reference to whoever damaged this object.</param>
        /// <param name="damageAmount">A damage value</param>
        /// <returns>true on success, false on error (unused)</returns>
        public virtual bool Damage(GameplayObject source, float damageAmount)
        {
            // The base object ignores damage and reports false; subclasses that can be hurt
            // override this.
            return false;
        }


        /// <summary>
        /// This is called whenever an object is killed.
        /// </summary>
        /// <param name="source">A GameplayObject to identify the source which killed this object</param>
        /// <param name="cleanupOnly">A boolean to indicate cleanup versus a "complete and total destruction".</param>
        public virtual void Die(GameplayObject source, bool cleanupOnly)
        {
            // Only an active object is queued, so repeated Die calls queue it once; clearing
            // active also lets a later Initialize add it back.
            if (active)
            {
                active = false;
                CollisionManager.Collection.QueuePendingRemoval(this);
            }
        }


    }
}
