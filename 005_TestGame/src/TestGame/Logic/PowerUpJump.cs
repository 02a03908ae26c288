using System;
using Microsoft.Xna.Framework;
using Happy.Logic;
using BelveRio.Core;

namespace TestGame.Logic
{
    /// <summary>
    /// Launches you upwards.
    /// </summary>
    public class PowerUpJump : PowerUp
    {
        /// <summary>
        /// The direction of the bounce.
        /// </summary>
        public Vector2 LaunchDirection { get; set; }

        /// <summary>
        /// How hard you bounce.
        /// </summary>
        public float LaunchStrength { get; set; }

        public PowerUpJump(Vector2 direction, float strength)
        {
            LaunchDirection = direction;
            LaunchStrength = strength;
        }

        public override bool ApplyPowerUp()
        {
            if (base.ApplyPowerUp())
            {
                // Apply the bounce to the oppisite velocity change
                PhysicsEntity player = Global2dGame.Player;
                // Only the vertical speed is replaced, not added to; horizontal speed stays, and
                // LaunchDirection.X is unused.
                player.Body.LinearVelocity = new Vector2(
                    player.Body.LinearVelocity.X,
                    LaunchDirection.Y * LaunchStrength);

                // Play audio for it
                try
                { 
                    // A sound failure is caught so it cannot undo the launch that has already been
                    // applied.
                    Global3dGame.GameSounds.PlaySound(HappySounds.Bounce);
                }
                catch(Exception)
                {
                }
                return true;
            }
            return false;
        }
    }
}
