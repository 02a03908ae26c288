/*
 * Holds the tuning values for a playable character: model and animation definition paths,
 * movement, turning and jump values, placement offsets, scale, and the collision sphere radius,
 * mass and material id.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Content;

namespace BelveRio.Settings
{
    public class PlayableCharacterSettings
    {
        public string ModelAssetPath { get; set; }
        public string AnimationDefinitionsPath { get; set; }
        public float MoveSpeed { get; set; }
        public float TurnSpeed { get; set; }
        public float JumpHeight { get; set; }
        public Vector3 RotationOffset { get; set; }
        public Vector3 PositionOffset { get; set; }
        public float Scale { get; set; }
        public float CollisionSphereRadius { get; set; }
        public float Mass { get; set; }
        public float MaterialId { get; set; }
    }
}
