/*
 * Describes how to place a model: asset path, scale, rotation in radians, position and offset.
 * Animations is marked ContentSerializerIgnore, so the XNA content serializer skips it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BelveRio.Settings
{
    public class ModelSettings
    {
        public string ModelAssetPath { get; set; }
        public float ModelScale { get; set; }
        public float RotationRadians { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 PositionOffset { get; set; }

        [ContentSerializerIgnore]
        public List<AnimationDefinition> Animations { get; set; }
    }
}
