using Microsoft.Xna.Framework;
using Happy.Logic;
using BelveRio.Core;

namespace TestGame.Logic
{
    /// <summary>
    /// Boosts your horizontal speed.
    /// </summary>
    public class PowerUpSpeed : PowerUp
    {
        /// <summary>
        /// How much your horizontal speed is multiplied.
        /// </summary>
        public float LaunchStrength { get; set; }

        public PowerUpSpeed(float strength)
        {
            LaunchStrength = strength;
        }

        public override bool ApplyPowerUp()
        {
            // Speed and sound change only when the cooldown has just started.
            if (base.ApplyPowerUp())
            {
                // Play audio for it
                Global3dGame.GameSounds.PlaySound(HappySounds.Chili);

                // Multiply the horizontal velocity, limited to the boost speed
                PhysicsEntity player = Global2dGame.Player;
                // Sign is kept and the size capped, e.g. 6 * 2 = 12 with BoostSpeed 10 gives 10,
                // and -6 gives -10.
                player.Body.LinearVelocity = new Vector2(
                    MathHelper.Clamp(player.Body.LinearVelocity.X * LaunchStrength, -PhysicsPlayerConstraints.BoostSpeed, PhysicsPlayerConstraints.BoostSpeed),
                    player.Body.LinearVelocity.Y);
                return true;
            }
            return false;
        }
    }
}
