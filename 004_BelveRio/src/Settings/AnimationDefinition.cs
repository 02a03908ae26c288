/*
 * Names a frame range of an animation, from StartFrame to EndFrame, and whether it loops; the
 * parameterless constructor lets an instance be created empty and filled through its setters.
 */
using System;

namespace BelveRio.Settings
{
    public class AnimationDefinition
    {
        public AnimationDefinition()
        {
        }

        public AnimationDefinition(String name, int startFrame, int endFrame, bool loop)
        {
            this.Name = name;
            this.StartFrame = startFrame;
            this.EndFrame = endFrame;
            this.Loop = loop;
        }

        public string Name { get; set; }
        public int StartFrame { get; set; }
        public int EndFrame { get; set; }
        public bool Loop { get; set; }

    }
}
