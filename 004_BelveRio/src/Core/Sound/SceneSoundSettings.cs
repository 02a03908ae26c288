/*
 * Holds a scene's XACT project path, its cue names and its default background music.
 */
using System.Collections.Generic;

namespace BelveRio.Core.Sound
{
    public class SceneSoundSettings
    {
        public string XactPath = string.Empty;
        public List<string> Cues = new List<string>();

        public string DefaultBackgroundMusic = string.Empty;
    }
}
