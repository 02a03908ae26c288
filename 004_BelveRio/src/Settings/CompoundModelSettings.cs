using System;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Content;

namespace BelveRio.Settings
{
    /// <summary>
    /// Groups the three relative paths a compound model loads from; none is checked here, so any
    /// may be null.
    /// </summary>
    public class CompoundModelSettings
    {
        /// <summary>
        /// The relative path to the model.
        /// </summary>
        public String ModelPath { get; set; }

        /// <summary>
        /// A relative path to the animation definitions (usually to .xml)
        /// </summary>
        public String AnimationDefinitionsPath { get; set; }

        /// <summary>
        /// A relative path to the animation's keyframe collections (usually to .fbx)
        /// </summary>
        public String AnimationKeyFramesPath { get; set; }
    }
}
