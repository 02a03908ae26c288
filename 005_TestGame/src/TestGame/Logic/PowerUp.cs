using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using BelveRio.Common;

namespace TestGame.Logic
{
    /// <summary>
    /// A sensor that applies a power up when the player touches it, then waits a short cooldown.
    /// </summary>
    public class PowerUp : NotificationBox
    {
        public PowerUp()
        {
        }

        public override void Init(
                                Vector2 size, 
                                Vector2 topLeftCornerposition,
                                FarseerPhysics.Dynamics.BodyType bodyType, 
                                float friction, 
                                float density)
        {
            base.Init(size, topLeftCornerposition, bodyType, friction, density);
            // Sets the category so other bodies can tell a power up apart in their collision
            // filters.
            this.Body.CollisionCategories = (FarseerPhysics.Dynamics.Category)BelveRio.Core.Global2dGame.PowerUpCollisionType;
        }

        public virtual bool ApplyPowerUp()
        {
            // No applying power up while timer is running
            if (delayTimer.enabled) return false;
                        
            // Reset timer
            delayTimer.ResetTimer();
            // Returning true tells overrides that the cooldown has just begun, so they apply their
            // effect once.
            delayTimer.Start();            
            return true;
        }

        /// <summary>
        /// Applies the power up when the player touches it.
        /// </summary>
        /// <param name="fixtureA">Fixture for other object.</param>
        /// <param name="fixtureB">Fixture for this object.</param>
        /// <param name="contact">Contact relating the the fixture.</param>
        /// <returns>True/False if you want to continue resolving collision [does not mean the power up won't apply].</returns>
        protected override bool Body_OnCollision(FarseerPhysics.Dynamics.Fixture fixtureA, FarseerPhysics.Dynamics.Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // During the cooldown the contact is not disabled, but returning false still stops the
            // physics engine from resolving it.
            if (delayTimer.enabled)
                return false;

            // Let the player only hit it
            if (fixtureB.Body.Equals(BelveRio.Core.Global2dGame.Player.Body))
            {
                ApplyPowerUp();
            }

            contact.Enabled = false;
            return false;
        }
    }

}
