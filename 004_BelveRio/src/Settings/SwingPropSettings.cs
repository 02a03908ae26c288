/*
 * Holds the values for a swinging vine prop: its model, haldWidth, sideways slack, damping,
 * forward and backward hinge angles, pendulum mass, and the hinge axis and relative positions.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Content;

namespace BelveRio.Settings
{
    public class SwingPropSettings
    {
        public string swingingVineModel { get; set; }
        public float haldWidth { get; set; }
        public float sidewaysSlack { get; set; }
        public float damping { get; set; }
        public float hingeForwardAngle { get; set; }
        public float hingeBackwardAngle { get; set; }
        public float pendulumMass { get; set; }
        public Vector3 hingeAxis { get; set; }
        public Vector3 hingePosRel { get; set; }
        public Vector3 hingeMountRelativePosition { get; set; }
    }
}
