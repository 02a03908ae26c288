using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using BelveRio.Common;

namespace TestGame.Logic
{
    /// <summary>
    /// Used to activated after a collision of a specific body.
    /// </summary>
    public class NotificationBox : PhysicsBox, IUpdateable
    {
        /// <summary>
        /// Raised by Body_OnCollision on every contact in the base class, and by FireOnCollided
        /// once a DelayedNotification delay runs out.
        /// </summary>
        public event EventHandler OnCollision;

        /// <summary>
        /// Copies nothing, so the null check and the call read the field twice; a handler removed
        /// between them on another thread would make the call throw.
        /// </summary>
        protected void FireOnCollided()
        {
            if (OnCollision == null) return;
            OnCollision(this, EventArgs.Empty);
        }

        /// <summary>
        /// Timer that the notification goes off when it is done.
        /// </summary>
        protected ActionTimer delayTimer;

        public NotificationBox()
        {
            // The callback stops the timer itself, so after one second the timer is disabled again
            // and any cooldown that depends on it ends.
            delayTimer = new ActionTimer(1f, () => { delayTimer.Stop(); });
            // Starts stopped, so Enabled is false and a new box is ready until a subclass starts
            // the timer.
            delayTimer.Stop();
        }

        #region IUpdateable Members

        /// <summary>
        /// Only the timer needs ticking; a stopped timer is skipped.
        /// </summary>
        public virtual void Update(Microsoft.Xna.Framework.GameTime gametime)
        {
            if (delayTimer.enabled)
                delayTimer.Update(gametime);
        }

        #endregion

        #region PhysicsBox Overrides

        public override void Init(
                                        Vector2 size, 
                                        Vector2 topLeftCornerposition, 
            FarseerPhysics.Dynamics.BodyType bodyType, 
                                        float friction, 
                                        float density)
        {
            base.Init(size, topLeftCornerposition, bodyType, friction, density);

            // We always want to fire it off no matter what so dont allow collider
            Body.OnCollision += this.Body_OnCollision;
            // A sensor that is never meant to move must not fall under gravity.
            Body.IgnoreGravity = true;

            // Make it a sensor so there is no physics resolution from the game's standpoint
            Body.IsSensor = true;
        }

        /// <summary>
        /// Called when you have collided with a specified body you wished to be notified about.
        /// As this is a nonblocking collision you call fire the notification.
        /// </summary>
        /// <param name="fixtureA">Fixture of what do not care about being notified about.</param>
        /// <param name="fixtureB">Fixture of what do care about being notified about.</param>
        /// <param name="contact">Contract information.</param>
        /// <returns>True/False if you want to continue resolving collision [does not mean notification won't fire].</returns>
        protected virtual bool Body_OnCollision(FarseerPhysics.Dynamics.Fixture fixtureA, FarseerPhysics.Dynamics.Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Turning off the contact keeps the solver from pushing bodies apart, so touching
            // objects pass through.
            contact.Enabled = false;
            if (OnCollision != null)
                OnCollision(this, EventArgs.Empty);
            // False also asks the physics engine not to resolve this contact; the event has
            // already fired by then.
            return false;
        }

        #endregion
                
        #region IUpdateable Members

        /// <summary>
        /// True while the one second timer runs, which is the cooldown in PowerUp, not whether the
        /// box is active.
        /// </summary>
        public bool Enabled
        {
            get { return delayTimer.enabled; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// Fixed value; UpdateOrderChanged and EnabledChanged are never raised here.
        /// </summary>
        public int UpdateOrder
        {
            get { return 1; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion
    }

    /// <summary>
    /// Used to activated after a specified time has passed with the device colliding the first time,
    /// (We cant just say 'to activate after a delay since it will trigger it incorrectly.)
    /// </summary>
    public class DelayedNotification : NotificationBox 
    {        
        /// <summary>
        /// Timer that the notification goes off when it is done.
        /// </summary>
        private ActionTimer delay;

        #region Properties
        /// <summary>
        /// Raised when the delay is first started by a collision.
        /// </summary>
        public event EventHandler InitialCollision;

        /// <summary>
        /// The time in seconds before the notification happens.
        /// </summary>
        public double DelayTime { get; set; }
        #endregion

        #region Constructors
        public DelayedNotification()
        {
        }
        #endregion

        #region IUpdateable Members
        public override void Update(Microsoft.Xna.Framework.GameTime gametime)
        {
            base.Update(gametime);

            // delay is created on first contact, so it is null until something touches the box.
            if (delay != null && delay.enabled)
                delay.Update(gametime);
        }
        #endregion

        #region Logic Overrides
        /// <summary>
        /// Starts notification delay timer.
        /// </summary>
        /// <param name="fixtureA">Fixture for other object.</param>
        /// <param name="fixtureB">Fixture for this object.</param>
        /// <param name="contact">Contact relating the the fixture.</param>
        /// <returns>True/False if you want to continue resolving collision [does not mean notification won't fire].</returns>
        protected override bool Body_OnCollision(FarseerPhysics.Dynamics.Fixture fixtureA, FarseerPhysics.Dynamics.Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // DelayTime is read only here, so changing it after the first contact has no effect.
            if (delay == null)
            {
                delay = new ActionTimer(DelayTime, () => { FireOnCollided(); });
                delay.Stop();
            }

            // Contacts while the delay runs are ignored, so one notification is given per delay
            // and touching again does not restart the count.
            if (delay.enabled)
            {
                // Unlike the base class, this leaves contact.Enabled untouched; returning false is
                // what keeps the contact unresolved.
                return false;
            }

            // Reset timer
            delay.ResetTimer();
            // Restarting from zero means each new run waits the full DelayTime after the first
            // touch.
            delay.Start();

            // Only call initial collision when the delay is first started
            if (InitialCollision != null)
                InitialCollision(this, EventArgs.Empty);

            return false;
        }
        #endregion
    }
}
